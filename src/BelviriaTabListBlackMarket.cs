/*
 * Black market tab: on selection it takes the shared enabled sprite and a taller height, and on
 * deselection the disabled sprite and a shorter height.
 */
using UnityEngine;
using TMPro;
using HGC;
using UnityEngine.UI;

public class BelviriaTabListBlackMarket : MonoBehaviour, BelviriaMenuList
{
    public Button button;

    public virtual void Selected()
    {
        button.image.sprite = BelviriaMenuReferences.core.tab_enableSprite;
        // sizeDelta returns a Vector2 copy, so y is changed locally and then assigned back.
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
