using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Belviria UI combo box item.
/// </summary>
public class BelviriaUIComboBoxItem : MonoBehaviour
{
    public Button button;
    public TextMeshProUGUI buttonText;
}

/// <summary>
/// Belviria UI combo box item for sorting inventory.
/// </summary>
public class BelviriaUIComboBoxItemSortInventory : BelviriaUIComboBoxItem
{
    public HGC.InventorySort sortType;
}
