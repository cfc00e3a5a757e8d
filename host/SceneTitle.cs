// The host's table, scene "Title": the persistent root with the managers every scene reaches, and the title screen.
using UnityEngine;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        static void AddTitle()
        {
            // Every object marked true is kept across scene loads by Build; TitleScreen alone is
            // false, so it goes when the next scene loads. Component names that the game lacks are
            // skipped, and all roots exist before any field is filled.
            scenes["Title"] = new[]
            {
                new Obj("BelviriaRoot", true, "BelviriaRootController", "HinolanguageMgr", "BelviriaResource",
                    "BelviriaMenuResourcesRef", "BelviriaMenuReferences", "BelviriaMysqlConnector",
                    "BelviriaServiceAnalytics", "BelviriaServiceCenter", "BelviriaServiceQuestsAndEvents", "BelviriaServiceSavedGames",
                    "BelviriaServiceVideoAds", "BelviriaServiceBilling", "BelviriaServiceFB", "BelviriaAutoSavePlayerDataToServer",
                    "BelviriaSpinWheelTimeSync", "BelviriaNativeBackBtnMgr"),
                new Obj("XmlAsset", true, "BelviriaXmlAsset"),
                new Obj("DialogController", true, "BelviriaDialogController"),
                new Obj("MenuEvents", true, "BelviriaMenuEvents"),
                new Obj("NotificationBroadcast", true, "BelviriaNotificationBroadcastMgr"),
                new Obj("AchievementBroadcast", true, "BelviriaAchievementBroadcastMgr"),
                new Obj("RewardsMenu", true, "BelviriaRewardsMenu"),
                new Obj("SceneCover", true, "BelviriaSceneCover"),
                new Obj("SPTransition", true, "BelviriaSPTransition"),
                new Obj("TitleScreen", false, "BelviriaTitleScreenController"),
            };

            // Each data reference loads its text asset from Resources when the XmlAsset
            // component's fields are filled.
            given["BelviriaXmlAsset.gameLevelXML"] = Data<TextAsset>("Levels/GameLevel_Easy");
            given["BelviriaXmlAsset.gameLevelXML_Medium"] = Data<TextAsset>("Levels/GameLevel_Medium");
            given["BelviriaXmlAsset.gameLevelXML_Hard"] = Data<TextAsset>("Levels/GameLevel_Hard");
            given["BelviriaXmlAsset.gameRandomTalkXML"] = Data<TextAsset>("Data/RandomTalk");
            // The two login buttons, hidden until loading has finished and they fade in.
            given["BelviriaTitleScreenController.buttonCG"] = c =>
            {
                // The scene object is made at once under the controller: a child "buttons" whose
                // CanvasGroup starts fully transparent and inactive, so the buttons inside it stay
                // hidden until the controller shows them.
                var cg = (CanvasGroup)SceneObj<CanvasGroup>("buttons", false, g => g.alpha = 0)(c);
                // Both buttons sit inside the group and call their login method on the title
                // screen controller itself.
                WiredButton(cg.gameObject, "regulerLoginBtn", c, "RegulerLogin");
                WiredButton(cg.gameObject, "facebookLoginBtn", c, "FacebookLogin");
                return cg;
            };
        }
    }
}
