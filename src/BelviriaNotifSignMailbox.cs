/*
 * Mailbox badge: visibility comes from IsAnyMailThatHasUnclaimedReward and the number from
 * TotalMailThatHasUnclaimedReward. The static core holds the last awakened instance so other code
 * can refresh it.
 */
using UnityEngine;
using TMPro;
using HGC;

public class BelviriaNotifSignMailbox : BelviriaNotifSign
{
    public static BelviriaNotifSignMailbox core;
    public TextMeshProUGUI quantityText;

    void Awake()
    {
        core = this;
    }

    public override void CheckNotification()
    {
        base.CheckNotification();
        BelviriaSavePlayer save = BelviriaUserData.GetSelectedPlayerData();
        target.gameObject.SetActive(save.IsAnyMailThatHasUnclaimedReward());
        quantityText.text = save.TotalMailThatHasUnclaimedReward().ToString();

    }
}
