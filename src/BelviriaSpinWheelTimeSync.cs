using UnityEngine;

/// <summary>
/// Runs the spin wheel's recharge countdown through timeSync, from the remaining time and the
/// encoded date in the save, and keeps the save up to date. Each spin starts it again.
/// </summary>
public class BelviriaSpinWheelTimeSync : MonoBehaviour
{

    public static BelviriaSpinWheelTimeSync core;

    [HideInInspector]
    public BelviriaTimeSync timeSync;

    /// <summary>
    /// Seconds from a spin until the wheel is recharged.
    /// </summary>
    public float rechargeTime = 86400f;

    private void Awake()
    {
        core = this;
    }

    private void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Time that passed while the game was closed counts; a countdown that ran out meanwhile
    /// finishes at once.
    /// </summary>
    public void Initialize()
    {
        timeSync.DeInitialized();

        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        player.LoadSpinWheelData();

        if (player.spinWheelRechargeElapsed > 0)
        {
            timeSync.Initialize(player.spinWheelRechargeElapsed, player.spinWheelEncryptedDate, false, Initialize, DisableCallback, null, FinishCallback);

            if (timeSync.CalculateElapsedBasedOnLastTimeDate() <= 0)
            {
                FinishCallback();
            }
        }
    }

    public void ResetTimer()
    {
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        player.SaveSpinWheelData(rechargeTime);
        Initialize();
    }

    /// <summary>
    /// Saves the remaining time, then has Initialize restart the countdown when re-enabled.
    /// </summary>
    public void DisableCallback()
    {
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        player.SaveSpinWheelData(timeSync.timeElapsed);
        timeSync.DeInitialized();
        timeSync.SetEnableCallback(Initialize);
    }

    public void FinishCallback()
    {
        timeSync.DeInitialized();
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        player.SaveSpinWheelData(0);
    }

}
