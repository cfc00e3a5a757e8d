/*
 * Achievement badge: shows target only when the selected player has completed achievements with
 * unclaimed rewards across all seasons, and writes that count. The static core refers to the most
 * recently awakened instance.
 */
using UnityEngine;
using TMPro;
using HGC;

public class BelviriaNotifSignAchievement : BelviriaNotifSign
{
    public static BelviriaNotifSignAchievement core;
    public TextMeshProUGUI quantityText;

    void Awake()
    {
        core = this;
    }

    public override void CheckNotification()
    {
        base.CheckNotification();
        BelviriaSavePlayer save = BelviriaUserData.GetSelectedPlayerData();
        int count = save.TotalAchievementThatHasCompletedWithUnclaimedReward(AchievementSeason.All);
        target.gameObject.SetActive(count > 0);
        quantityText.text = count.ToString();

    }
}
