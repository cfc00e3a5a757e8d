using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// This simple component is being used by BelviriaUnitInfo only. (see line:BelviriaUnitInfo.cs)
/// </summary>
public class BelviriaAttributeDisplay : MonoBehaviour 
{
	/// <summary>
	/// Describe the attribute this display will handle
	/// </summary>
	public HGC.UnitAttributes attribute;
	
	// Properties
	public TextMeshProUGUI attLabel;
	/// <summary>
	/// Every field is assigned in the inspector, and this component holds no logic of its own.
	/// </summary>
	public TextMeshProUGUI attValue;
	public TextMeshProUGUI attAddValue;
	public Image attValBar;
	public Image icon;
	
}
