/*
 * Base badge: CheckNotification runs once on Start, and subclasses override it.
 */
using UnityEngine;
using TMPro;
using HGC;

public class BelviriaNotifSign : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        CheckNotification();
    }

    public virtual void CheckNotification()
    {        

    }
}
