/*
 * Achievement tab button: Selected swaps in the shared enabled tab sprite and sets the height to
 * 98.1, and Deselected uses the disabled sprite and a height of 89. It also holds a season and a
 * notification object for other code to read.
 */
using UnityEngine;
using TMPro;
using HGC;
using UnityEngine.UI;

public class BelviriaTabListAchievement : MonoBehaviour, BelviriaMenuList
{
    public Button button;
    public AchievementSeason achievementSeason;
    public GameObject notification;

    public virtual void Selected()
    {
        button.image.sprite = BelviriaMenuReferences.core.tab_enableSprite;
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
