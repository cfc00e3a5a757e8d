/*
 * Runs a once-per-second countdown that keeps counting while the object is disabled or the app is
 * paused: it records the wall-clock time on disable and subtracts the seconds passed on the next
 * enable. Initialize sets the remaining time and restores a stored timestamp in the form produced
 * by GetEncodedCurrentTime. When autoRun is set, OnEnable then deducts the gap and starts
 * IETimerRunning, which fires tickCallback each second and finishCallback at zero. DeInitialized
 * stops the coroutine and clears the state, so Initialize can be called again.
 */
using System.Collections;
using System;
using UnityEngine;

public class BelviriaTimeSync : MonoBehaviour
{
    public int lastDay;
    public int lastMonth;
    public int lastYear;
    public int lastHour, lastMinute, lastSecond;
    //time configs
    public float timeElapsed;
    public float totalTime;
    WaitForSeconds timerWait;
    public bool autoRun;
    Action enableCallback;
    Action disableCallback;
    public Action finishCallback;
    Action tickCallback;
    public bool Initialized;
    /// <summary>
    /// These two flags make OnEnable and OnDisable act only on a change of state, so a pause
    /// callback arriving after Unity's own enable does not deduct the gap twice.
    /// </summary>
    bool isJustEnabled;
    bool isJustDisabled;
    Coroutine timeCoroutine;

    void Awake()
    {
        autoRun = false;
        Initialized = false;
        isJustEnabled = false;
        isJustDisabled = false;
        // Sets the reference time to now, and it stays in force if Initialize gets a string
        // without ':'.
        RecordLastTimeDate();

        timerWait = new WaitForSeconds(1);
    }

    public void Initialize(float totalTime
                           , string encryptedLastData
                           , bool autoRun = true
                           , Action enableCallback = null
                           , Action disableCallback = null
                           , Action tickCallback = null
                           , Action finishCallback = null)
    {
        // A second call is ignored until DeInitialized runs.
        if (Initialized)
        {
            return;
        }
        this.autoRun = autoRun;
        this.totalTime = totalTime;
        this.timeElapsed = totalTime;
        this.DecodeTimeFromString(encryptedLastData);
        SetEnableCallback(enableCallback);
        SetDisableCallback(disableCallback);
        SetTickCallback(tickCallback);
        SetFinishCallback(finishCallback);
        this.Initialized = true;
    }

    public void DeInitialized()
    {
        if (!Initialized)
        {
            return;
        }
        autoRun = false;
        totalTime = 0;
        timeElapsed = 0;
        enableCallback = null;
        disableCallback = null;
        tickCallback = null;
        finishCallback = null;
        Initialized = false;
        if (timeCoroutine != null)
        {
            StopCoroutine(timeCoroutine);
            timeCoroutine = null;
        }
    }

    public void SetEnableCallback(Action _callback)
    {
        this.enableCallback = _callback;
    }

    public void SetDisableCallback(Action _callback)
    {
        this.disableCallback = _callback;
    }

    public void SetFinishCallback(Action _callback)
    {
        this.finishCallback = _callback;
    }

    public void SetTickCallback(Action _callback)
    {
        this.tickCallback = _callback;
    }

    public void OnEnable()
    {
        if (isJustEnabled)
        {
            return;
        }
        isJustEnabled = true;
        isJustDisabled = false;
        if (autoRun)
        {
            CalculateElapsedBasedOnLastTimeDate();
        }
        if (enableCallback != null)
        {
            enableCallback();
        }
    }

    public void OnDisable()
    {
        if (isJustDisabled)
        {
            return;
        }
        isJustDisabled = true;
        isJustEnabled = false;
        RecordLastTimeDate();
        if (disableCallback != null)
        {
            disableCallback();
        }
    }

    public void OnApplicationPause(bool pause)
    {
        // Pause events are ignored while the object is inactive, because deactivating it has
        // already run OnDisable and recorded the time.
        if (!gameObject.activeSelf)
        {
            return;
        }
        if (pause)
        {
            OnDisable();
        }
        else
        {
            OnEnable();
        }
    }

    public void RecordLastTimeDate()
    {
        InitializeLastDateTimeWithCurrentTime();
    }

    //Count time left. After finish, trigger finishCallback
    public float CalculateElapsedBasedOnLastTimeDate()
    {
        // Example: with 60 seconds left and 25 seconds since the last record, 35 remain and the
        // coroutine restarts. After 90 seconds the value clamps to 0 and the method returns 0
        // without starting it, so finishCallback is not called on this path.
        float timeSpent = GetTotalSecondsFromLastDateTime();
        timeElapsed -= timeSpent;
        if (timeElapsed < 0)
        {
            timeElapsed = 0;
        }
        if (timeElapsed > 0)
        {
            // The old coroutine is stopped first, so two loops never decrement timeElapsed at the
            // same time.
            if (timeCoroutine != null)
            {
                StopCoroutine(timeCoroutine);
                timeCoroutine = null;
            }
            timeCoroutine = StartCoroutine(IETimerRunning());
        }
        else
        {
            return 0;
        }
        return timeElapsed;
    }

    IEnumerator IETimerRunning()
    {
        // Ticks before each wait: with 2.5 left it ticks at 2.5, 1.5 and 0.5. The value then drops
        // to -0.5 and is set to 0, and a final tick and finishCallback fire.
        while (timeElapsed > 0)
        {
            if (tickCallback != null)
            {
                tickCallback();
            }
            yield return timerWait;
            timeElapsed -= 1;
        }
        timeElapsed = 0;
        // The final tick and finish callbacks are cleared after firing, so each fires once until
        // it is set again.
        if (tickCallback != null)
        {
            tickCallback();
            tickCallback = null;
        }
        if (finishCallback != null)
        {
            finishCallback();
            finishCallback = null;
        }
    }

    public void InitializeLastDateTimeWithCurrentTime()
    {
        lastYear = DateTime.Now.Year;
        lastMonth = DateTime.Now.Month;
        lastDay = DateTime.Now.Day;
        lastHour = DateTime.Now.Hour;
        lastMinute = DateTime.Now.Minute;
        lastSecond = DateTime.Now.Second;
    }

    /// <summary>
    /// Ends the countdown at once and fires the same one-shot final tick and finish callbacks as a
    /// natural finish.
    /// </summary>
    public void ForceFinish()
    {
        if (timeCoroutine != null)
        {
            StopCoroutine(timeCoroutine);
            timeCoroutine = null;
        }
        timeElapsed = 0;
        if (tickCallback != null)
        {
            tickCallback();
            tickCallback = null;
        }
        if (finishCallback != null)
        {
            finishCallback();
            finishCallback = null;
        }
    }

    public DateTime GetLastDateTime()
    {
        // The DateTime constructor throws if the stored fields do not form a valid date and time.
        return new DateTime(this.lastYear, this.lastMonth, this.lastDay, this.lastHour, this.lastMinute, this.lastSecond);
    }

    public float GetTotalSecondsFromLastDateTime()
    {
        // Uses local time. The stored fields are whole seconds, so the result includes the current
        // fraction of a second.
        return (float)DateTime.Now.Subtract(GetLastDateTime()).TotalSeconds;
    }

    public string GetEncodedCurrentTime()
    {
        // Produces "year:month:day:hour:minute:second" with no zero padding, which is the form
        // DecodeTimeFromString reads back.
        return DateTime.Now.Year + ":" +
                DateTime.Now.Month + ":" +
                DateTime.Now.Day + ":" +
                DateTime.Now.Hour + ":" +
                DateTime.Now.Minute + ":" +
                DateTime.Now.Second;
    }

    public void DecodeTimeFromString(string val)
    {
        // int.Parse throws if a part is not a number, and fewer than six parts throws on indexing.
        // A string without ':' leaves the previous reference time unchanged.
        if (val.Contains(":"))
        {
            string[] parts = val.Split(':');
            this.lastYear = int.Parse(parts[0]);
            this.lastMonth = int.Parse(parts[1]);
            this.lastDay = int.Parse(parts[2]);
            this.lastHour = int.Parse(parts[3]);
            this.lastMinute = int.Parse(parts[4]);
            this.lastSecond = int.Parse(parts[5]);
        }
        else
        {
            Debug.LogWarning("The Value has not a valid format!");
        }
    }
}
