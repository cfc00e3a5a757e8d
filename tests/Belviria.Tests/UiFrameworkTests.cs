// The menu framework's rules: dialogs, menus loaded through BelviriaMenuResourcesRef.
using System.Linq;
using UnityEngine;
using Xunit;
using MenuName = BelviriaMenuResourcesRef.MenuName;

namespace Belviria.Tests
{
    public class UiFrameworkTests
    {
        /// <summary>
        /// Waits 8 s so the title's buttons are usable, logs in, then waits 8 s for the village to
        /// load. It asserts the main controller exists so that later failures point at the test
        /// step, not the login.
        /// </summary>
        static void Login(Session s)
        {
            s.Run("wait 8\ncall BelviriaTitleScreenController RegulerLogin\nwait 8");
            Assert.NotNull(BelviriaMainController.core);
        }

        [Fact]
        public void DialogButtonsRunTheirOwnCallbackOnceAndCloseTheDialog()
        {
            using (var s = new Session())
            {
                s.Run("wait 1");
                int ok1 = 0, cancel1 = 0, ok2 = 0, cancel2 = 0;
                BelviriaDialogController dialogs = BelviriaDialogController.core;
                // Two dialogs are queued, the first added by a plain number and the second by the
                // enum. Only the first is on screen, so dialogs show one at a time in the order
                // they were added.
                dialogs.AddDialog(1, "", "First question", BelviriaDialog.OK_CANCEL, () => ok1++, () => cancel1++);
                dialogs.AddDialog(BelviriaDialogController.DialogType.Confirmation, "", "Second question", BelviriaDialog.OK_CANCEL, () => ok2++, () => cancel2++);
                BelviriaDialog first = dialogs.GetCurrentActiveDialog();
                string screen = s.Run("show");
                Assert.Contains("First question", screen);
                Assert.DoesNotContain("Second question", screen);

                // The left button is the OK side, so only ok1 moves. The dialog then closes and
                // the next queued one takes the screen.
                s.Run("call BelviriaDialog CallLeftCallback\nwait 1");
                // Pressing directly on the closed dialog object must not run its OK callback a
                // second time.
                first.CallLeftCallback(); // a second press on the closed dialog runs nothing
                Assert.Equal((1, 0), (ok1, cancel1));
                // The == comparison uses Unity's overloaded equality, which reports a destroyed
                // object as equal to null even though the C# reference is still set.
                Assert.True(first == null);
                Assert.Equal(1, dialogs.GetDialogLength());
                Assert.Contains("Second question", s.Run("show"));

                // The back key answers a two-button dialog with its other (Cancel) button.
                s.Run("key Escape\nwait 1");
                Assert.Equal((0, 1), (ok2, cancel2));
                Assert.Equal(0, dialogs.GetDialogLength());
                Assert.DoesNotContain("Second question", s.Run("show"));
            }
        }

        [Fact]
        public void AMenuOpenedFromAnotherIsActiveUntilClosedThenTheFirstShowsAgain()
        {
            using (var s = new Session())
            {
                Login(s);
                BelviriaMenuResourcesRef menus = BelviriaMenuResourcesRef.core;
                s.Run("call BelviriaMainController OnHeroesBtnTriggered\nwait 1");
                var heroes = menus.GetActiveMenu(MenuName.Canvas_MenuHeroes).GetComponent<BelviriaHeroesMenu>();
                Assert.True(menus.IsMenuActive(MenuName.Canvas_MenuHeroes));
                // activeMenus lists open menus in the order they were opened, so its contents show
                // which menu sits on top.
                Assert.Equal(new BelviriaMenu[] { heroes }, BelviriaMenu.activeMenus);

                // A hero of the list opens its info menu over the heroes menu, which hides once it has popped in.
                heroes.heroesScrollview.GetComponentsInChildren<BelviriaHeroItem>().First().OnItemClicked();
                s.Run("wait 1");
                var info = menus.GetActiveMenu(MenuName.Canvas_MenuHeroInfo).GetComponent<BelviriaHeroInfoMenu>();
                // Both menus stay in the list while only the top one is shown.
                Assert.Equal(new BelviriaMenu[] { heroes, info }, BelviriaMenu.activeMenus);
                Assert.False(heroes.gameObject.activeSelf);

                // Its close button: it leaves the list, the heroes menu shows again, and it is unloaded.
                s.Run("call BelviriaHeroInfoMenu Deactivate\nwait 1");
                Assert.Equal(new BelviriaMenu[] { heroes }, BelviriaMenu.activeMenus);
                Assert.True(heroes.gameObject.activeSelf);
                // Unity's null comparison again: the info menu's object has been destroyed, not
                // just hidden.
                Assert.True(info == null);
                Assert.Null(menus.GetActiveMenu(MenuName.Canvas_MenuHeroInfo));
                Assert.True(menus.IsMenuActive(MenuName.Canvas_MenuHeroes));
            }
        }
    }
}
