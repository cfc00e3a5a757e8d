// The start: the title screen and logging in, from the host's console.
using BelviriaHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Belviria.Tests
{
    public class TitleTests
    {
        [Fact]
        public void StartShowsTheVersionThenFadesInTheLoginButtons()
        {
            using (var s = new Session())
            {
                // "show" prints each UI text as "[name] text". The version label is built from the
                // game's version constant, so this holds across versions.
                Assert.Contains("[versionText] Ver. " + BelviriaGameData.GAME_VERSION_CODE, s.Run("show"));
                var title = s.Find<BelviriaTitleScreenController>();
                Assert.False(title.buttonCG.gameObject.activeSelf);
                // The login buttons' group is still inactive here, so "call" refuses the press
                // instead of running it.
                Assert.StartsWith("refused", s.Run("call BelviriaTitleScreenController RegulerLogin"));   // not faded in yet

                // By ten game seconds the fade has finished: the group is active and its alpha is
                // exactly 1.
                s.Run("wait 10");
                Assert.True(title.buttonCG.gameObject.activeSelf);
                Assert.Equal(1f, title.buttonCG.alpha);
            }
        }

        [Fact]
        public void LoginLoadsTheVillageAfterItsDelay()
        {
            using (var s = new Session())
            {
                // Login is pressed at game time 5 and checked one second later, when the scene is
                // still the title. After a further 1.5 s it has switched. The delay therefore ends
                // between 1 and 2.5 game seconds after the press.
                s.Run("wait 5\ncall BelviriaTitleScreenController RegulerLogin\nwait 1");
                Assert.Equal("Title", SceneManager.GetActiveScene().name);
                s.Run("wait 1.5");
                Assert.Equal("Gameplay", SceneManager.GetActiveScene().name);
                // The title controller is gone once the village scene replaces the title scene.
                Assert.Null(Object.FindObjectOfType<BelviriaTitleScreenController>());
                Assert.NotNull(BelviriaRootController.instance);
                Assert.True(s.Find<BelviriaMainController>().isActiveAndEnabled);
                Assert.Contains("[tutorialInfoText] Welcome to your village!", s.Run("show"));   // the tutorial's text, not its id
            }
        }
    }
}
