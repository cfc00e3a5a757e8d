/*
 * Daily reward badge: visibility comes from IsThereAnyUnclaimedRewards and the number from
 * TotalThereAnyUnclaimedRewards, two separate save queries. The static core holds the last
 * awakened instance.
 */
using UnityEngine;
using TMPro;
using HGC;

public class BelviriaNotifSignDailyReward : BelviriaNotifSign
{
    public static BelviriaNotifSignDailyReward core;
    public TextMeshProUGUI quantityText;

    void Awake()
    {
        core = this;
    }

    public override void CheckNotification()
    {
        base.CheckNotification();
        BelviriaSavePlayer save = BelviriaUserData.GetSelectedPlayerData();
        target.gameObject.SetActive(save.IsThereAnyUnclaimedRewards());
        quantityText.text = save.TotalThereAnyUnclaimedRewards().ToString();

    }
}
