/*
 * Fills in the player profile screen each time it is activated: level and experience progress, the
 * chosen character's card art, completion totals, VIP status and a display name, then the owned
 * hero list. Values come from the selected player's save and the game database. Init and
 * Deactivate only defer to the base menu.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SA.Common.Pattern;
public class BelviriaPlayerProfileMenu : BelviriaMenu {
    public BelviriaMenuProfileOwnedHeroScrollView ownedHeroScrollView;
    public Image levelBar;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI expText;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI totalCompletedLevelText;
    public TextMeshProUGUI furthestLevelText;
    public TextMeshProUGUI totalScoreText;
    public TextMeshProUGUI totalStarsText;
    public Image unitCharacterGraphics;
    public GameObject vipCont;
    public Image vipBG;
    public TextMeshProUGUI vipText;
    public Color vipImgColor = Color.white;
    public Color nonVIPImgColor = Color.white;

    public override void Init()
    {
        base.Init();
    }

    public void Activate(GameObject lastActiveGO)
    {
        base.Activate(lastActiveGO, true);

        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();

        var villageUpgradesDatabases = SOGameDatabase.core.villageData.upgradeData;

        int maxLv = villageUpgradesDatabases.Count;

        levelText.text = saveData.level.ToString();
        // The bar fills with current experience over the amount needed for the next level; for
        // example, 50 of 200 gives 0.25.
        levelBar.fillAmount = (float) saveData.exp / (float)BelviriaGameData.GetEXPToLevelPlayer( saveData.level + 1 );
        expText.text = "Exp : " + saveData.exp + "/" + BelviriaGameData.GetEXPToLevelPlayer(saveData.level + 1);

        SOUnitData unitData = SOGameDatabase.core.GetUnitData(saveData.usedCharacterID);
        unitCharacterGraphics.sprite = unitData.cardSprite;
        unitCharacterGraphics.SetNativeSize();


        totalCompletedLevelText.text = saveData.GetTotalCompletedLevel().ToString();
        furthestLevelText.text = saveData.GetFurthesChapterLevelProgress( true );
        totalScoreText.text = saveData.GetTotalScoresInWorld().ToString();
        // The score is first written as plain digits and then reformatted in place by
        // ConvertToMoneyFormat.
        totalScoreText.ConvertToMoneyFormat();
        totalStarsText.text = saveData.GetTotalStarInWorld().ToString();


        // Any positive vipUser value counts as VIP.
        if (saveData.vipUser > 0) {
            vipBG.color = vipImgColor;
            vipText.text = "VIP";
        } else {
            vipBG.color = nonVIPImgColor;
            vipText.text = "Not VIP";
        }

        // If the save has no name, the signed-in Google Play player's name is used, and No Name
        // when that is unavailable too.
        if (!string.IsNullOrEmpty( saveData.playerName )) {
            nameText.text = saveData.playerName;
        } else {
            if(GooglePlayManager.Instance != null)
            {
                if (GooglePlayManager.Instance.player != null)
                {
                    nameText.text = GooglePlayManager.Instance.player.name;
                }
                else
                    nameText.text = "No Name";
            }
            else
                nameText.text = "No Name";
        }

        // The hero list is reloaded and scrolled back to the start on every activation.
        ownedHeroScrollView.LoadData();
        ownedHeroScrollView.NormalizePosition();
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public void OnClickHeroItem(BelviriaMenuProfileOwnedHeroCellView cellView)
    {
        if(BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();
    }
}
