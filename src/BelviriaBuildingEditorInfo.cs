/*
 * Holds a follow target and two text labels for building editor info.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBuildingEditorInfo : MonoBehaviour {
   public BelviriaObjectFollowTarget followTarget;
   public TextMeshProUGUI buildingInfo;
   public TextMeshProUGUI levelInfo;
}
