/*
 * Game option tab carrying an index: selection sets the shared enabled sprite and a height of
 * 98.1, and deselection sets the disabled sprite and a height of 89.
 */
using UnityEngine;
using TMPro;
using HGC;
using UnityEngine.UI;

public class BelviriaTabListGameOption : MonoBehaviour, BelviriaMenuList
{
    public int index;
    public Button button;

    public virtual void Selected()
    {
        button.image.sprite = BelviriaMenuReferences.core.tab_enableSprite;
        // sizeDelta is a struct copy, so the new height is set on the local variable and assigned
        // back.
        Vector2 size = button.GetComponent<RectTransform>().sizeDelta;
        size.y = 98.1f;
        button.GetComponent<RectTransform>().sizeDelta = size;
    }

    public virtual void Deselected()
    {
        button.image.sprite = BelviriaMenuReferences.core.tab_disableSprite;
        Vector2 size = button.GetComponent<RectTransform>().sizeDelta;
        size.y = 89f;
        button.GetComponent<RectTransform>().sizeDelta = size;
    }
}
