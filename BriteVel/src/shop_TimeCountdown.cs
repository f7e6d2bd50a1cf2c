/*
 * GameTime is an hours, minutes and seconds clock advanced by frame time. shop_TimeCountdown keeps
 * the current time, set from outside through SetTimeNow, and a target time parsed from the shop's
 * end-time string. In scene 2 it advances the clock each frame, writes the remaining time as text
 * while ShowTime is set, and calls CallShop once when the remaining time reaches zero while in the
 * menu.
 */
using UnityEngine;
using System;

/// <summary>
/// The fields are floats so fractional frame times add up in the seconds field.
/// </summary>
public class GameTime
{
    float currentHour;
    float currentMinute;
    float currentSecond;

    public GameTime(int valuehour, int valueminute, int valuesecond)
    {
        currentHour = valuehour;
        currentMinute = valueminute;
        currentSecond = valuesecond;
    }

    // Add time
    public void AddTime(float timetoadd)
    {
        // Carries run before the new time is added, so a value such as 61.01 seconds is what the
        // getters see until the next call rolls it to 1.
        if (currentSecond >= 61)
        {
            currentSecond = 1;
            currentMinute++;
        }

        if (currentMinute >= 60)
        {
            currentMinute = 0;
            currentHour++;
        }

        // After hour 23 the clock wraps to 0.
        if (currentHour >= 24)
        {
            currentHour = 0;
        }

        currentSecond += timetoadd;
    }

    // Get Hour
    public int GetHour()
    {
        // The getters truncate, so 59.7 seconds reads as 59.
        return (int)currentHour;
    }

    // Get Minute
    public int GetMinute()
    {
        return (int)currentMinute;
    }

    // Get Second
    public int GetSeconds()
    {
        return (int)currentSecond;
    }
}


public class shop_TimeCountdown : MonoBehaviour
{
    /// <summary>
    /// Awake keeps the first instance and destroys any later GameObject carrying this component.
    /// </summary>
    public static shop_TimeCountdown TimeCountdown { get; private set; }

    /// <summary>
    /// Starting values, used until SetTimeNow and SaveEndTime replace them.
    /// </summary>
    private GameTime CurrentTimeNow = new GameTime(10, 50, 00);
    private GameTime TargetTime = new GameTime(00, 50, 0);

    private bool InMenu;
    private bool ShowTime;
    private bool Shopcalled;

    void Awake()
    {
        if (TimeCountdown != null && TimeCountdown != this)
        {
            Destroy(gameObject);
            return;
        }
        TimeCountdown = this;
    }

    // Use this for initialization
    void Start()
    {
        // Outside the expo build the current time is requested from the connection controller;
        // otherwise the defaults above stay.
        if (!all_ConnectionController.Connectioncontroller.animeExpo)
        {
            all_ConnectionController.Connectioncontroller.GetCurrentTime();
        }
    }

    // Wenn das Countdown im Menu platziert werden soll und angezeigt wenn im Menu.
    public void NowInMenu(bool value)
    {
        InMenu = value;
        ShowTime = value;

        checkTime();
    }

    public void SetTimeNow(int valuehour, int valueminute, int valuesecond)
    {
        CurrentTimeNow = new GameTime(valuehour, valueminute, valuesecond);
    }

    // Set Target Time
    public void SetTarget(int valuehour, int valueminute, int valuesecond)
    {
        TargetTime = new GameTime(valuehour, valueminute, valuesecond);
    }

    // Get current Time
    public GameTime GetTimeNow()
    {
        return CurrentTimeNow;
    }

    // Get Target Time
    public GameTime GetTargetTime()
    {
        return TargetTime;
    }


    void Update()
    {
        // The clock advances only while the scene with build index 2 is loaded.
        if (Application.loadedLevel == 2)
        {
            // Artifical:
            // - add time by deltatime each frame

            CurrentTimeNow.AddTime(Time.deltaTime);

            // Anpassung ausgabeformat
            if (ShowTime)
            {
                menu_UiController.UIController.SetText(MenuText.timeLeft, AdjustTime());

            }

            if (InMenu)
            {
                checkTime();
            }
        }
    }

    // Get temaining seconds from current time to target time
    public int GetSecondsBetweenTNowandTargetT()
    {
        // Example: target 8:59:60 and current 8:58:30 give 0 + 60 + 30 = 90 seconds; the result
        // goes negative once the target has passed or when the target hour is below the current
        // one.
        return (TargetTime.GetHour() - CurrentTimeNow.GetHour()) * 60 * 60 + (TargetTime.GetMinute() - CurrentTimeNow.GetMinute()) * 60 + (TargetTime.GetSeconds() - CurrentTimeNow.GetSeconds());
    }

    // Setup the ui
    public void Setup(bool nothing = false)
    {
        // Clearing Shopcalled lets checkTime call the shop once more for the new end time.
        this.ShowTime = true;
        this.Shopcalled = false;
        // The countdown runs to the end time of the shop's current items.
        SaveEndTime(Shop_ShopManager.ShopManager.GetCurrentEndTime());

        // A failure to load the rarest card's icon is only logged, so the countdown still runs.
        try
        {
            // Set the rarest card icon to the the preview window
            menu_UiController.UIController.cardIcon.sprite = all_SpriteLoader.SpriteLoader.GetSprite("cardpictures", Shop_ShopManager.ShopManager.GetRarestCardID());
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }
    }

    public void CallShop()
    {
    }

    public void checkTime()
    {
        // Shopcalled keeps this to one call per Setup even though Update checks every frame.
        if (GetSecondsBetweenTNowandTargetT() <= 0 && !Shopcalled)
        {
            CallShop();
            Shopcalled = true;
        }
    }

    /// <summary>
    /// Example: 3725 remaining seconds give 1 hour, 2 minutes and 5 seconds, shown as "残り
    /// 01:02:05".
    /// </summary>
    private string AdjustTime()
    {
        string output = string.Empty;
        int remaining = GetSecondsBetweenTNowandTargetT();
        int leftHour = remaining / 3600;
        int leftMinute = remaining % 3600 / 60;
        int leftSecond = remaining % 60;

        if (leftHour < 10)
        {
            output += "残り " + "0" + leftHour.ToString() + ":";
        }
        else
        {
            output += "残り " + leftHour.ToString() + ":";
        }

        if (leftMinute < 10)
        {
            output += "0" + leftMinute.ToString() + ":";
        }
        else
        {
            output += leftMinute.ToString() + ":";
        }

        if (leftSecond < 10)
        {
            output += "0" + leftSecond.ToString();
        }
        else
        {
            output += leftSecond.ToString();
        }

        return output;
    }

    /// <summary>
    /// Only the second space-separated token is read, as H:M:S; fewer than two tokens fall back to
    /// 8:00:00. Zero fields borrow from the field above: "x 9:00:00" becomes 8:59:60, the same
    /// 32400 seconds, and "x 0:00:00" becomes 23:59:60, the end of the day. A non-number or fewer
    /// than three parts throws.
    /// </summary>
    public void SaveEndTime(string value)
    {
        int hour = 0;
        int minute = 0;
        int seconds = 0;
        string[] aftertaster;

        string[] split = value.Split(' ');

        if (split.Length < 2)
        {
            value = "1 8:00:00";
            split = value.Split(' ');
        }

        aftertaster = split[1].Split(':');

        hour = Convert.ToInt32(aftertaster[0]);
        minute = Convert.ToInt32(aftertaster[1]);
        seconds = Convert.ToInt32(aftertaster[2]);

        if (Convert.ToInt32(aftertaster[0]) == 0)
        {
            hour = 24;
        }

        if (Convert.ToInt32(aftertaster[1]) == 0)
        {
            hour--;
            minute = 60;
        }

        if (Convert.ToInt32(aftertaster[2]) == 0)
        {
            minute--;
            seconds = 60;
        }

        // Setting Target time
        TargetTime = new GameTime(hour, minute, seconds);

        SetTarget(hour, minute, seconds);
    }
}
