using UnityEngine;
using UnityEngine.UI;
using TMPro;
using HGC;

/// <summary>
/// The world map's level panel: the chosen level's name, goal, moves and saved stars. Its play
/// button starts the level through the map's energy check.
/// </summary>
public class BelviriaMapLevelSelectMenu : BelviriaCustomDialog
{
    public TextMeshProUGUI levelNameText;
    public TextMeshProUGUI missionDescriptionText;
    public TextMeshProUGUI moveText;
    public Image[] stars;

    /// <summary>
    /// Shown by the energy check once a level starts, so nothing on the panel is pressed again
    /// before the battle loads.
    /// </summary>
    public GameObject coverOverlay;

    public override void Activate()
    {
        base.Activate();
        coverOverlay.SetActive(false);
    }

    public void SetData(LevelDifficulty levelDifficulty, BelviriaChapterData chapterData, BelviriaLevelData levelData)
    {
        levelNameText.text = BelviriaGameData.GetOptimizedChapterIDDisplay(chapterData.chapterID) + "-" + levelData.levelID;
        moveText.text = levelData.totalMove.ToString();

        BelviriaLevelData.GoalData goal = levelData.goalData;
        if (goal.goalType == GoalType.Score2048)
        {
            missionDescriptionText.text = "Collect " + goal.tileValue + "-Tile " + goal.count + " time(s)";
        }
        else if (goal.goalType == GoalType.CollectDiamonds)
        {
            missionDescriptionText.text = "Collect Any Diamond Tiles " + goal.count + " time(s)";
        }
        else if (goal.goalType == GoalType.GatherResource)
        {
            missionDescriptionText.text = "Gather Resource " + goal.tileValue + " " + goal.count + " time(s)";
        }
        else if (goal.goalType == GoalType.DefeatBoss)
        {
            missionDescriptionText.text = "Defeat the Boss!";
        }
        else if (goal.goalType == GoalType.Obstacles)
        {
            missionDescriptionText.text = "Destroy " + goal.obstacleType.ToString() + " " + goal.count + " time(s)";
        }

        BelviriaSavePlayer savePlayer = BelviriaUserData.GetSelectedPlayerData();
        BelviriaSavePlayer.LevelSaveData levelSaveData = savePlayer.GetLevelSaveData(levelDifficulty, chapterData.chapterID, levelData.levelID);
        for (int i = 0, len = stars.Length; i < len; i++)
        {
            stars[i].sprite = (i + 1 <= levelSaveData.star) ? BelviriaMenuReferences.core.star_enable : BelviriaMenuReferences.core.star_disable;
        }
    }

    public void OnPlayTriggered()
    {
        BelviriaMapLevelSelectionController.core.CheckEnergy();
    }
}
