using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using HGC;

/// <summary>
/// Script that handles the spining process on the roulette menu.
/// </summary>
public class BelviriaRouletteSpiningWheel : MonoBehaviour
{
    public Image bg;
    public Rigidbody2D rotator;
    public BelviriaRouletteItem[] items;
    public float pieAngle;
    public float radius;
    public float curForce;
    public float force = 200;
    public float decrementForce = 1;
    public int indexOffset = 2;
    public bool IsSpinning;
    public bool useRigidbodyRotator = false;
    
    private Action<BelviriaRouletteItem> SpinCompleteCallback;    
    private float lastWheelIndex;
    public AudioClip rouletteItemSfx;

    /// <summary>
    /// Initialize items
    /// </summary>
    [ContextMenu("Initialize")]
    void Start()
    {
        // Places and fills every item once at start. Item i sits at i * pieAngle clockwise.
        int itemCount = items.Length;
        for (int i = 0; i < itemCount; i++)
        {
            items[i].InitPosition(bg.GetComponent<RectTransform>().anchoredPosition, radius, pieAngle, i);
            items[i].InitRewards();
        }        
    }

    /// <summary>
    /// Spin the machine
    /// </summary>
    public void Spin(Action<BelviriaRouletteItem> callback)
    {
        // A spin already in progress keeps its callback. Calls made while spinning are dropped.
        if (IsSpinning)
        {
            return;
        }
        SpinCompleteCallback = callback;

        IsSpinning = true;
        if (!useRigidbodyRotator)
        {
            // Tween mode: the speed starts at force and drops by decrementForce each second. With
            // the defaults 200 and 1, it slows for about 200 seconds.
            curForce = force;
            StartCoroutine(IERotate());
        }
        else
        {
            // Physics mode: the torque is random, between force and 5.3 times force.
            rotator.AddTorque(UnityEngine.Random.Range(force, force * 5.30f));              
            StartCoroutine(IECheckRotation());
        }

        // sfx
        if (BelviriaResource.core != null) BelviriaResource.core.PlaySelectSFX();
    }

    /// <summary>
    /// Play the item sound whenever the wheel passes an item
    /// </summary>
    private void Update()
    {
        // Works out which slot is under the pointer and plays a tick each time that slot changes.
        // It runs whether or not the wheel is spinning.
        int rewardIndexPos = Mathf.RoundToInt(bg.transform.eulerAngles.z / pieAngle);

        if(lastWheelIndex != rewardIndexPos)
        {
            lastWheelIndex = rewardIndexPos;
            // item sound
            if (BelviriaResource.core != null) BelviriaResource.core.PlaySE(rouletteItemSfx);            
        }
    }

    /// <summary>
    /// Rotate the machine
    /// </summary>
    private IEnumerator IERotate()
    {      
        while(curForce > 0)
        {
            Vector3 angle = bg.transform.eulerAngles;
            // Rotates clockwise by the current speed, which is in degrees per second.
            angle.z -= curForce * Time.deltaTime;
            curForce -= decrementForce * Time.deltaTime;
            bg.transform.eulerAngles = angle;
            yield return null;
        }

        FinishRotation();
    }

    /// <summary>
    /// Check the machine rotation (this is used for rigidbody and gradually stop the machine)
    /// </summary>
    private IEnumerator IECheckRotation()
    {
        // The wait gives the torque time to build speed, so the check does not see zero velocity
        // before the wheel has moved.
        yield return new WaitForSeconds(.5f); // Initial Rotation delay for the machine
        while(rotator.angularVelocity != 0)
        {            
            // Once the wheel turns slower than 15 degrees per second in either direction, it is
            // stopped outright.
            if (Mathf.Abs(rotator.angularVelocity) <= 15) rotator.angularVelocity = 0;
            yield return null;
        }
        
        FinishRotation();
    }

    /// <summary>
    /// Called when the machine is finished spining
    /// </summary>
    private void FinishRotation()
    {
        // Rounds to the nearest slot, applies indexOffset, and wraps into 0 to Length-1. For
        // example, with 8 items, pieAngle 45, z 300 and offset 2: 7+2 is 9, which wraps to 1.
        int rewardIndexPos = Mathf.RoundToInt(bg.transform.eulerAngles.z / pieAngle);
        rewardIndexPos += indexOffset;
        if (rewardIndexPos >= items.Length) rewardIndexPos -= items.Length;
        if (rewardIndexPos <= -1) rewardIndexPos += items.Length;
        // Snaps the wheel to the chosen slot over 1 second. In the example, finalPos is (1-2)*45,
        // which is -45 degrees.
        float finalPos = (rewardIndexPos - indexOffset) * pieAngle;
        bg.transform.DORotate(new Vector3(0, 0, finalPos), 1).OnComplete(() =>
        {
            // The index is captured, so the callback receives the item the wheel snapped to.
            SpinningComplete(items[rewardIndexPos]);
        });
    }
    
    /// <summary>
    /// Called when the spinning is complete
    /// </summary>
    private void SpinningComplete(BelviriaRouletteItem item)
    {
        if (BelviriaGameData.showLogs) Debug.Log("Spinning Complete");
        // IsSpinning is cleared before the callback, so the callback may start a new spin.
        IsSpinning = false;
        if (SpinCompleteCallback != null) SpinCompleteCallback(item);
    }
}
