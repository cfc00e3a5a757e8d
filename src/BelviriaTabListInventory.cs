using UnityEngine;
using TMPro;
using HGC;
using UnityEngine.UI;

/// <summary>
/// Inventory tab. It does not implement BelviriaMenuList and shows selection by changing the image
/// tint only, with no sprite or size change.
/// </summary>
public class BelviriaTabListInventory : MonoBehaviour
{
    public Button button;
    public Text tabText;
    public ItemCategory category;

    /// <summary>
    /// Both colors default to white, so the selected and deselected looks match until they are set
    /// in the inspector.
    /// </summary>
    public Color enableColor = Color.white;
    public Color disableColor = Color.white;

    public void Selected()
    {
        button.image.color = enableColor;
    }

    public void Deselected()
    {
        button.image.color = disableColor;
    }
}
