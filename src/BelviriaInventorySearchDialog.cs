/*
 * Shows one inventory entry in a dialog: the item name prefixed by its translated grade name in
 * the grade's colour, the grade background, the item icon, and a scroll view loaded with that
 * entry's data.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaInventorySearchDialog : BelviriaCustomDialog {
    public BelviriaInventoryItemInfoMenu infoMenu;
    public Image itemBG;
    public Image icon;
    public TMPro.TextMeshProUGUI itemNameText;
    public BelviriaSearchItemScrollView scrollView;
    private BelviriaSavePlayer.InventorySaveData curDisplayedInventorySavData;
    private SpawnPool uiPool;

    public void Activate(BelviriaSavePlayer.InventorySaveData invSavData) {
        base.Activate();

        uiPool = PoolManager.Pools["UI"];
        curDisplayedInventorySavData = invSavData;
        SOItemData itemData = curDisplayedInventorySavData.item;

        SOGradeData gradeData = SOGameDatabase.core.GetGradeData(itemData.grade);
        // The rich-text colour tag wraps only the bracketed grade label, so the item name that
        // follows is left uncoloured.
        itemNameText.text = "<color=" + BelviriaMath.ColorToRGBHex(gradeData.color) + ">[" + HinolanguageMgr.core.GetTranslateFromID(gradeData.id.ToString(), "GRADES", false) + "]</color> " + itemData.itemName;

        itemBG.sprite = gradeData.icon;
        icon.sprite = itemData.icon;
        // Resizes the image to the new sprite's native pixel size.
        icon.SetNativeSize();
        scrollView.LoadData(curDisplayedInventorySavData);
    }

    public override void Deactivate() {
        base.Deactivate();
        if ( BelviriaResource.core != null ) {
            BelviriaResource.core.PlaySelectSFX();
        }
    }
}
