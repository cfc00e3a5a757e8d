/*
 * Holds the follow behaviour, labels and progress image of a building-upgrade info panel, with no
 * logic of its own.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using PathologicalGames;

public class BelviriaBuildingUpgradeInfo : MonoBehaviour {
    public BelviriaObjectFollowTarget followTarget;
    public TextMeshProUGUI headLabel;
    public TextMeshProUGUI upgradeLabel;
    public TextMeshProUGUI timeLabel;
    public Image timeBar;
}
