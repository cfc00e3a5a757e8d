/*
 * Drives a tabbed options menu. Opening it selects the first tab. Each later tab selection hides
 * the sub-panel shown before and activates the panel matching the tab's index (0 general, 1 info,
 * 2 social, 3 credits). The static core points at the open instance between Activate and
 * Deactivate. The Open methods each play a select sound, open a leaderboard, achievement, quest or
 * saved-games view, and log an analytics event when the analytics service exists.
 */
using UnityEngine;
public class BelviriaGameOptionsMenu : BelviriaMenu {
    /// <summary>
    /// These are the tab index values compared against BelviriaTabListGameOption.index, and
    /// allTabs[0] serves as the default tab.
    /// </summary>
    public const int GENERAL = 0;
    public const int INFO = 1;
    public const int SOCIAL = 2;
    public const int CREDITS = 3;
    public BelviriaTabListGameOption[] allTabs;
    BelviriaTabListGameOption currentSelectedTab;
    BelviriaTabListGameOption defaultTab;
    public BelviriaGameOptionSubGeneral generalOption;
    public BelviriaGameOptionSubCredits creditsOption;
    public BelviriaGameOptionSubInfo infoOption;
    public BelviriaGameOptionSubSocial socialOption;
    public GameObject currentActiveOption;
    /// <summary>
    /// Activate sets this to false so the automatic selection of the default tab makes no sound.
    /// That first selection flips it to true, so later tab clicks play the item-select sound.
    /// </summary>
    bool playTabClickSound;

    public static BelviriaGameOptionsMenu core;

    public BelviriaSavedGamesDialog savedGamesDialog;

    public override void Init() {
        base.Init();
    }

    public void Activate( GameObject lastActiveGO ) {
        base.Activate( lastActiveGO , true );
        core = this;
        playTabClickSound = false;
        defaultTab = allTabs[0];
        defaultTab.Selected();
        OnGameOptionTabSelected( defaultTab );
    }

    public override void Deactivate() {
        base.Deactivate();
        // Deselecting the tab and clearing the reference means the next Activate starts with no
        // selection, so the default tab is not rejected as already selected.
        if ( currentSelectedTab != null ) {
            currentSelectedTab.Deselected();
        }
        currentSelectedTab = null;
        core = null;
    }

    public void OnGameOptionTabSelected( BelviriaTabListGameOption selectedTab ) {
        if ( currentSelectedTab != null ) {
            // Clicking the current tab again returns early, with no panel swap and no sound.
            if ( currentSelectedTab == selectedTab ) {
                return;
            }
            else {
                currentSelectedTab.Deselected();
            }
        }
        currentSelectedTab = selectedTab;
        currentSelectedTab.Selected();

        // Hides whichever sub-panel was shown before, then activates the new one.
        if ( currentActiveOption != null ) {
            currentActiveOption.SetActive( false );
        }
        if ( selectedTab.index == GENERAL ) {
            currentActiveOption = generalOption.gameObject;
            generalOption.Activate();
        }
        else if ( selectedTab.index == INFO ) {
            currentActiveOption = infoOption.gameObject;
            infoOption.Activate();
        }

        else if ( selectedTab.index == SOCIAL ) {
            currentActiveOption = socialOption.gameObject;
            socialOption.Activate();
        }
        else if ( selectedTab.index == CREDITS ) {
            currentActiveOption = creditsOption.gameObject;
            creditsOption.Activate();
        }
        currentActiveOption.SetActive( true );

        if ( playTabClickSound ) {
            if ( BelviriaResource.core != null ) {
                BelviriaResource.core.PlayItemSelectSFX();
            }
        }
        else {
            playTabClickSound = true;
        }
    }

    public void OpenLeaderboard() {
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
        BelviriaServiceCenter.core.ShowLeaderBoard();
        if ( BelviriaServiceAnalytics.core != null ) {
            // This and the other Open methods log their events under the "Debug" category.
            BelviriaServiceAnalytics.core.Log("Debug_OpenLeaderboard", "Debug");
        }
    }

    public void OpenAchievement() {
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
        BelviriaServiceCenter.core.ShowAchievement();
        if ( BelviriaServiceAnalytics.core != null ) {
            BelviriaServiceAnalytics.core.Log("Debug_OpenAchievement", "Debug");
        }
    }

    public void OpenQuest() {
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
        BelviriaServiceQuestsAndEvents.core.ShowAllQuests();
        if ( BelviriaServiceAnalytics.core != null ) {
            BelviriaServiceAnalytics.core.Log("Debug_OpenQuest", "Debug");
        }
    }

    public void OpenSavedGames() {
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
        savedGamesDialog.Activate();
        if (BelviriaServiceAnalytics.core != null) {
            BelviriaServiceAnalytics.core.Log("Debug_OpenSavedGames", "Debug");
        }
    }
}
