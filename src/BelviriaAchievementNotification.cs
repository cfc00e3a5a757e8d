/*
 * Empty component: Start and Update exist but contain no code.
 */
using UnityEngine;

public class BelviriaAchievementNotification : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
    }
}
