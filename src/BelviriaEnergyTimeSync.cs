/*
 * Shows the selected player's energy count and a countdown to the next energy point, driving a
 * BelviriaTimeSync through callbacks. Initialize resets the timer, reloads energy, refreshes the
 * count, and starts the timer only while energy is below capacity. The timer then calls
 * TickCallback to refresh the countdown text and FinishCallback to grant one energy.
 * DisableCallback saves the elapsed time and registers Initialize to run again when the timer is
 * re-enabled.
 */
using UnityEngine;
using TMPro;
using HGC;

public class BelviriaEnergyTimeSync : MonoBehaviour
{

    public static BelviriaEnergyTimeSync core;

    [HideInInspector]
    public BelviriaTimeSync timeSync;

    public TextMeshProUGUI energyTimeText;
    public TextMeshProUGUI energyValueText;

    private void Awake()
    {
        core = this;
    }

    private void Start()
    {
        Initialize();
    }

    public void Initialize()
    {
        // Any earlier timer setup is cleared first, because Initialize is also handed to the timer
        // as a callback and can run again on the same timer.
        timeSync.DeInitialized();

        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        player.LoadEnergy();
        UpdateEnergyDisplay();

        // Energy is truncated before the comparison, so with capacity 5 a stored energy of 4.7
        // counts as 4 and the recharge timer starts.
        if ((int)player.energy < player.energyMaxCapacity)
        {
            timeSync.Initialize(player.energyRechargeElapsed, player.energyEncryptedDate, false, Initialize, DisableCallback, TickCallback, FinishCallback);

            float elapsed = timeSync.CalculateElapsedBasedOnLastTimeDate();

            energyTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(elapsed, true);

            // A value of zero or less means the recharge is already due, so FinishCallback runs at
            // once instead of waiting for a tick.
            if (elapsed <= 0)
            {
                FinishCallback();
            }
        }
        else
        {
            energyTimeText.text = string.Empty;
        }
    }

    public void UpdateEnergyDisplay()
    {
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();

        int intEnergy = (int)player.energy;
        string energyText = string.Empty;

        // Colour bands: 0 or 1 is red, 2–3 yellow, up to capacity plain, above capacity green;
        // with capacity 10, energy 12 shows a green "12/10".
        if (intEnergy <= 1)
        {
            energyText = "<color=#FF0000FF>" + intEnergy + "</color>" + "/" + player.energyMaxCapacity;
        }
        else if (intEnergy > 1 && intEnergy < 4)
        {
            energyText = "<color=#FFFF00FF>" + intEnergy + "</color>" + "/" + player.energyMaxCapacity;
        }
        else if (intEnergy <= player.energyMaxCapacity)
        {
            energyText = intEnergy + "/" + player.energyMaxCapacity;
        }
        else if (intEnergy > player.energyMaxCapacity)
        {
            energyText = "<color=#00FF00FF>" + intEnergy + "</color>" + "/" + player.energyMaxCapacity;
        }

        energyValueText.text = energyText;
    }

    public void DisableCallback()
    {
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        player.SaveEnergy(timeSync.timeElapsed);
        timeSync.DeInitialized();
        timeSync.SetEnableCallback(Initialize);
    }

    public void TickCallback()
    {
        energyTimeText.text = BelviriaMath.GetSmartElapsedWithTimeFormat(timeSync.timeElapsed, true);

        // If the timer's finish callback has been cleared, it is set back here so FinishCallback
        // still runs when the countdown ends.
        if (timeSync.finishCallback == null)
        {
            timeSync.SetFinishCallback(FinishCallback);
        }
    }

    public void FinishCallback()
    {
        timeSync.DeInitialized();
        BelviriaSavePlayer player = BelviriaUserData.GetSelectedPlayerData();
        // Stored recharge progress is cleared before 1 is passed to GetEnergy, so the next
        // countdown starts from zero.
        player.energyRechargeElapsed = 0;
        player.GetEnergy(1);
    }

}
