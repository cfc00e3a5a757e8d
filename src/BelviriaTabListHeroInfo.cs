/*
 * Styles one tab of the hero info menu and toggles its submenu. The selected tab gets the enabled
 * sprite, activates the submenu with the unit data and grows to 60.64 units tall. A deselected tab
 * reverts the sprite, deactivates the submenu and shrinks back to 53.2.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BelviriaTabListHeroInfo : MonoBehaviour {
    public Button button;
    public TextMeshProUGUI tabText;
    public HGC.HeroMenuInfo category;
    public BelviriaSubMenu subMenu;

    //called by BelviriaHeroInfoMenu when its tab is selected
    public void Selected(SOUnitData data)
    {
        button.image.sprite = BelviriaMenuReferences.core.tab_enableSprite;
        subMenu.Activate(data);
        Vector2 _s = button.GetComponent<RectTransform>().sizeDelta;
        _s.y = 60.64f;
        button.GetComponent<RectTransform>().sizeDelta = _s;
    }

    //called by BelviriaHeroInfoMenu when another tab is selected
    public void Deselected()
    {
        button.image.sprite = BelviriaMenuReferences.core.tab_disableSprite;
        subMenu.Deactivate();
        Vector2 _s = button.GetComponent<RectTransform>().sizeDelta;
        _s.y = 53.2f;
        button.GetComponent<RectTransform>().sizeDelta = _s;
    }
}
