/*
 * Places one reward icon on the roulette ring and fills its sprite and quantity from the assigned
 * spin-wheel data.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BelviriaRouletteItem : MonoBehaviour
{
    public Image rewardImg;
    public TextMeshProUGUI rewardAmount;
    public SOSpinWheelData spinWheelData;
    
    /// <summary>
    /// Initialize position of the roulette icon (item)
    /// </summary>
    public void InitPosition(Vector2 centerPosition, float radius, float pieAngle, int index)
    {
        Vector2 pos = Vector2.zero;
        // Item i sits i times pieAngle degrees clockwise, because subtracting from 2π negates the
        // angle. For example, pieAngle 45, index 2 and radius 100 give an offset of (0, -100) from
        // the center.
        float ang = pieAngle * index * Mathf.Deg2Rad;

        pos.x = centerPosition.x + (Mathf.Cos(Mathf.PI * 2 - ang)) * radius;
        pos.y = centerPosition.y + (Mathf.Sin(Mathf.PI * 2 - ang)) * radius;
        GetComponent<RectTransform>().anchoredPosition = pos;

        // The angle toward the center plus 90 degrees turns the icon so its up axis points
        // outward, away from the center.
        float angle = Mathf.Atan2(centerPosition.y - pos.y, centerPosition.x - pos.x) * Mathf.Rad2Deg;
        angle += 90;

        transform.eulerAngles = new Vector3(0, 0, angle);
    }

    /// <summary>
    /// Initialize game rewards -> items,quantity
    /// </summary>
    public void InitRewards()
    {
        // spinWheelData and its item must be assigned. SetNativeSize then resizes the image to the
        // sprite.
        rewardImg.sprite = spinWheelData.itemReward.item.icon;
        rewardImg.SetNativeSize();
        rewardAmount.text = spinWheelData.itemReward.quantity.ToString();
    }
}
