/*
 * Defines the reward for one day as an asset: the day number, an icon, a reward type with its
 * value, and an item reward given as material data; it has no methods.
 */
using UnityEngine;

/// <summary>
/// Daily Reward Scriptable Object data.
/// </summary>
[CreateAssetMenu(menuName = "Custom Assets/DailyReward Asset")]
public class SODailyRewardData : ScriptableObject
{
    [EasyEditor.Inspector(group = "Basic Settings")]
    public int day;
    [EasyEditor.Sprite]
    public Sprite icon;
    public HGC.RewardType rewardType;
    public int rewardValue;
    [Space(20)]
    public BelviriaMaterialData itemReward;

    [EasyEditor.Image(alignement = EasyEditor.ImageAlignement.Center, size = 60)]
    public string positionImage = "Assets/GameAssets/Icons/Belviria_Framework_Logo.png";
}
