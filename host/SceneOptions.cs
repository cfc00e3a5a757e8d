// The host's table: the prefabs and references of the options, help, news, coupon, friends, saved games and rate
// menus and dialogs (the village's options and social menus). Their scroll views get their scroller, rows and menu
// from the generic keys of SceneMenus.cs; here is what those menus hold beyond them.
using UnityEngine;
using UnityEngine.UI;

namespace BelviriaHost
{
    public static partial class Scenes
    {
        static void AddOptions()
        {
            prefabs["Menus/Canvas_MenuOptions"] = () =>
            {
                GameObject p = MakePrefab("Canvas_MenuOptions", "RectTransform", "Canvas", "BelviriaGameOptionsMenu");
                var menu = p.GetComponent<BelviriaGameOptionsMenu>();
                menu.allTabs = new BelviriaTabListGameOption[4];
                for (int i = 0; i < 4; i++)
                {
                    menu.allTabs[i] = Part<BelviriaTabListGameOption>(p, "Tab" + i);
                    menu.allTabs[i].index = i;
                    menu.allTabs[i].button = menu.allTabs[i].gameObject.AddComponent<Button>();
                }
                menu.generalOption = Part<BelviriaGameOptionSubGeneral>(p, "General");
                menu.infoOption = Part<BelviriaGameOptionSubInfo>(p, "Info", false);
                menu.socialOption = Part<BelviriaGameOptionSubSocial>(p, "Social", false);
                menu.creditsOption = Part<BelviriaGameOptionSubCredits>(p, "Credits", false);
                menu.currentActiveOption = menu.generalOption.gameObject;
                menu.savedGamesDialog = Part<BelviriaSavedGamesDialog>(p, "SavedGamesDialog", false);
                // The sliders start at full volume and the toggles on, until the player's choice is kept.
                menu.generalOption.bgmSlider = Part<Slider>(menu.generalOption.gameObject, "bgmSlider");
                menu.generalOption.sfxSlider = Part<Slider>(menu.generalOption.gameObject, "sfxSlider");
                menu.generalOption.bgmSlider.value = menu.generalOption.sfxSlider.value = 1f;
                menu.generalOption.vibrationToggle = Part<Toggle>(menu.generalOption.gameObject, "vibrationToggle");
                menu.generalOption.gameTutorialToggle = Part<Toggle>(menu.generalOption.gameObject, "gameTutorialToggle");
                menu.generalOption.vibrationToggle.isOn = menu.generalOption.gameTutorialToggle.isOn = true;
                return Done(p);
            };

            given["BelviriaGameOptionSubInfo.updateBtn"] = Wired("updateBtn", "OnUpdateGame");

            prefabs["Menus/Canvas_MenuHelp"] = () =>
            {
                GameObject p = MakePrefab("Canvas_MenuHelp", "RectTransform", "Canvas", "BelviriaHelpMenu");
                var menu = p.GetComponent<BelviriaHelpMenu>();
                // The category list and the pages of a category are two panels; a page's texts, image, buttons
                // and dots are inside the page panel.
                menu.categoryViewTF = Child(p, "CategoryView").transform;
                menu.scrollView = Part<BelviriaHelpCategoryScrollView>(menu.categoryViewTF.gameObject, "CategoryScrollView");
                GameObject page = Child(p, "CategoryContent");
                menu.categoryContentTF = page.transform;
                menu.contentName = Part<TMPro.TextMeshProUGUI>(page, "contentName");
                menu.numLabel = Part<TMPro.TextMeshProUGUI>(page, "numLabel");
                menu.contentDesc = Part<TMPro.TextMeshProUGUI>(page, "contentDesc");
                menu.contentImg = Part<Image>(page, "contentImg");
                menu.noImgCont = Child(page, "noImgCont");
                menu.prevButton = WiredButton(page, "prevButton", menu, "OnPreviousContent");
                menu.nextButton = WiredButton(page, "nextButton", menu, "OnNextContent");
                menu.indContainer = Child(page, "indContainer").transform;
                menu.backToCategoryButton = WiredButton(page, "backToCategoryButton", menu, "OnBackToCategoryTriggered");
                page.SetActive(false);
                menu.indNumRoot = Made("given:IndItem", () => Done(MakePrefab("IndItem", "BelviriaIndItem"))).transform;
                return Done(p);
            };

            prefabs["Menus/Canvas_MenuNews"] = () =>
            {
                GameObject p = MakePrefab("Canvas_MenuNews", "RectTransform", "Canvas", "BelviriaMenuNews");
                var menu = p.GetComponent<BelviriaMenuNews>();
                menu.newsScrollView = Part<BelviriaNewsScrollView>(p, "NewsScrollView");
                return Done(p);
            };

            prefabs["Menus/Canvas_MenuFriend"] = () =>
            {
                GameObject p = MakePrefab("Canvas_MenuFriend", "RectTransform", "Canvas", "BelviriaFriendMenu");
                var menu = p.GetComponent<BelviriaFriendMenu>();
                var tab = Part<BelviriaTabListFriend>(p, "TabFriends");
                tab.button = tab.gameObject.AddComponent<Button>();
                menu.allTabs = new[] { tab };
                // The player's name and picture and the friend rows show while connected; connecting and leaving are
                // each on the panel of its state.
                menu.connectedPanel = Child(p, "connectedPanel");
                menu.disconnectedPanel = Child(p, "disconnectedPanel");
                menu.profileName = Part<TMPro.TextMeshProUGUI>(menu.connectedPanel, "profileName");
                menu.profilePict = Part<RawImage>(menu.connectedPanel, "profilePict");
                menu.loadingFriendInfo = Part<TMPro.TextMeshProUGUI>(menu.connectedPanel, "loadingFriendInfo");
                menu.friendScrollView = Part<BelviriaFriendScrollView>(menu.connectedPanel, "FriendScrollView");
                WiredButton(menu.connectedPanel, "disconnectBtn", menu, "DisconnectFromFBTriggered");
                WiredButton(menu.connectedPanel, "inviteBtn", menu, "InviteFriendButtonTriggered");
                WiredButton(menu.disconnectedPanel, "connectBtn", menu, "ConnectWithFBTriggered");
                return Done(p);
            };
        }

        /// <summary>A child object inside a prefab with one component, shown or hidden as the prefab file has it.</summary>
        static T Part<T>(GameObject parent, string name, bool active = true) where T : Component
        {
            GameObject go = Child(parent, name);
            T t = go.GetComponent<T>() ?? go.AddComponent<T>();
            go.SetActive(active);
            return t;
        }
    }
}
