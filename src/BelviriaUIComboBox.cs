/*
 * Runs a drop-down selector. The main button toggles between a collapsed and an expanded panel and
 * flips the arrow image. Picking an item stores it as the current selection, notifies the
 * OnComboBoxItemTriggered listener and toggles the panels again. Each toggle copies the selected
 * item's text into the displayed item, and uses the first entry when nothing is selected.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Belviria UI combo box.
/// </summary>
public class BelviriaUIComboBox : MonoBehaviour
{
    public delegate void OnComboBoxItemTriggeredDelegate(BelviriaUIComboBoxItem comboBoxItem);

    public Transform collapsedPanel, expandedPanel;
    public Button comboMainBtn;
    public Image comboMainArrowImg;

    public BelviriaUIComboBoxItem[] items;
    public BelviriaUIComboBoxItem currentSelectedComboBoxItem;
    public BelviriaUIComboBoxItem displayedComboBoxItem;
    public OnComboBoxItemTriggeredDelegate OnComboBoxItemTriggered;

    public void UpdateDisplayedComboBoxItem()
    {
        // With nothing selected yet this reads items[0], so items needs at least one element
        // before the first toggle or direct call.
        if(currentSelectedComboBoxItem == null)
            currentSelectedComboBoxItem = items[0];

        displayedComboBoxItem.buttonText.text = currentSelectedComboBoxItem.buttonText.text;
    }

    public void OnComboMainBtnTriggered()
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();

        UpdateDisplay();
    }

    private void UpdateDisplay()
    {
        // The collapsed panel's active state alone decides the branch, and the two panels are
        // always set opposite to each other; the arrow turns 180 degrees while expanded.
        if (collapsedPanel.gameObject.activeSelf)
        {
            collapsedPanel.gameObject.SetActive(false);
            expandedPanel.gameObject.SetActive(true);

            comboMainArrowImg.transform.localEulerAngles = new Vector3(0, 0, 180);
        }
        else
        {
            collapsedPanel.gameObject.SetActive(true);
            expandedPanel.gameObject.SetActive(false);

            comboMainArrowImg.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        
        UpdateDisplayedComboBoxItem();
    }

    public void OnClickComboBoxItem(BelviriaUIComboBoxItem comboBoxItem)
    {
        if (BelviriaResource.core != null)
            BelviriaResource.core.PlaySelectSFX();

        // The selection is stored before the listener runs and before the display refresh, so both
        // see the clicked item.
        currentSelectedComboBoxItem = comboBoxItem;

        if (OnComboBoxItemTriggered != null)
            OnComboBoxItemTriggered(comboBoxItem);

        UpdateDisplay();
    }
}
