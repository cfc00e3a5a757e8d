/*
 * Renders one daily reward slot. SetData fills in the name, icon and amount from the reward's item
 * entry. One of four state methods (Obtained, Enabled, EnabledWithDelay, Disabled) then restyles
 * the slot, using sprites held by the BelviriaGameDailyRewards singleton. Only Enabled leaves the
 * claim button pressable, and the tooltip follows pointer down and up.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaDailyRewardsItem : MonoBehaviour {
    public Image bg;

    public Button claimBtn;
    public TextMeshProUGUI claimText;

    public TextMeshProUGUI nameText;
    public Image icon;

    public TextMeshProUGUI dayInfo;
    public TextMeshProUGUI valueInfo;

    public Image claimedIcon;

    public Transform lockTransform;

    public HGC.RewardType rewardType;
    public int rewardValue;
    public int indexInArray;
    public bool IsCompleted;
    public SODailyRewardData rewardData;
    public GameObject toolTip;

	public void SetData (SODailyRewardData rewardData) {
        this.rewardData = rewardData;
        this.rewardType = rewardData.rewardType;

        // The reward must carry an item entry, because the name, icon and value are all read from
        // it.
        nameText.text = rewardData.itemReward.item.itemName;
        icon.sprite = rewardData.itemReward.item.icon;
        rewardValue = rewardData.itemReward.quantity;
        valueInfo.text = rewardValue.ToString();
        icon.SetNativeSize();
    }

    public void Obtained ()
    {
        bg.sprite = BelviriaGameDailyRewards.core.bgClaimedSprite;
        claimBtn.image.sprite = BelviriaGameDailyRewards.core.textBoxNormalSprite;

        claimedIcon.gameObject.SetActive(true);
        claimBtn.interactable = false;
        icon.color = Color.white;

        claimText.text = "Claimed";
        lockTransform.gameObject.SetActive(false);

        // Native size is reapplied in every state so the icon keeps its sprite's own dimensions.
        icon.SetNativeSize();
    }

    public void Enabled ()
    {
        bg.sprite = BelviriaGameDailyRewards.core.bgEnabledSprite;

        claimedIcon.gameObject.SetActive(false);
        claimBtn.interactable = true;
        icon.color = Color.white;

        claimText.text = "Claim";
        lockTransform.gameObject.SetActive(false);

        icon.SetNativeSize();
    }

    public void EnabledWithDelay ()
    {
        bg.sprite = BelviriaGameDailyRewards.core.bgDisabledSprite;
        BelviriaSavePlayer saveData = BelviriaUserData.GetSelectedPlayerData();

        claimedIcon.gameObject.SetActive(false);
        claimBtn.interactable = false;
        icon.color = Color.gray;
		// The label counts from 86398 minus the seconds in the player's next-reward time span. For
		// example, a span of 3600 seconds yields 82798. A negative result, which happens when the
		// span exceeds 86398 seconds, is replaced by 86398.
		float time = 86398f - (float)saveData.GetNextRewardTimeSpan().TotalSeconds;
		if (time < 0)
			time = 86398;
        claimText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(time, true) ;

        lockTransform.gameObject.SetActive(false);

        icon.SetNativeSize();
    }

    public void Disabled() {
        bg.sprite = BelviriaGameDailyRewards.core.bgDisabledSprite;

        claimedIcon.gameObject.SetActive(false);
        claimBtn.interactable = false;
        icon.color = Color.gray;

        // Unlike the delayed state, a disabled slot shows the lock overlay and an empty label.
        lockTransform.gameObject.SetActive(true);

        claimText.text = string.Empty;

        icon.SetNativeSize();
    }

    void OnEnable()
    {
        toolTip.SetActive(false);
    }

    void OnDisable ()
    {
        toolTip.SetActive(false);
    }

    public void OnItemClicked ()
    {

    }

    public void OnPointerDown ()
    {
        toolTip.SetActive(true);
    }

    public void OnPointerUp()
    {
        toolTip.SetActive(false);
    }
}
