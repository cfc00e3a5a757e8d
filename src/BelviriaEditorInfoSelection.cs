/*
 * Controls a building editor's button bar, showing it and turning the OK button's interactable
 * state on or off; the sell button appears only for decor or door buildings in editor mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaEditorInfoSelection : MonoBehaviour
{

    public Button okBtn;
    public Button cancelBtn;
    public Button sellBtn;
    public Button rotateBtn;

    public void Activate(bool editorMode = false,
        HGC.ShopSubCategory buildingSubCategory = HGC.ShopSubCategory.Shops,
        HGC.BuildingType buildingType = HGC.BuildingType.Others)
    {
        // Both conditions need editorMode; without it the sell button is always hidden.
        if (editorMode && (buildingSubCategory == HGC.ShopSubCategory.Decor || buildingType == HGC.BuildingType.Door))
        {
            sellBtn.gameObject.SetActive(true);
        }
        else
        {
            sellBtn.gameObject.SetActive(false);
        }
        
        base.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        base.gameObject.SetActive(false);
    }

    public void ActivateOKButton()
    {
        this.okBtn.interactable = true;
    }

    public void DeactivateOKButton()
    {
        this.okBtn.interactable = false;
    }
}
