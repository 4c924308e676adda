/*
 * Drives the in-race HUD: the running timer text, the power-up count, the cooldown panel, hiding
 * the HUD and starting the countdown. While the timer runs, Update adds elapsed milliseconds to a
 * counter and rewrites one of two fixed-size string builders, then assigns that builder's text to
 * the timer text. StopTimer, ContinueTimer, ResetTimer and SetTimeCounter let the
 * game pause, resume or restore the count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// Control every element in the hud.
/// </summary>
public class HudManager : MonoBehaviour {

    public GameObject specialSkillIcon;
    public GameObject coolDownPanel;

    public GameObject joystickObj;
    public Text powerupCount;
    public Text timer;
    public Image powerupCooldown;
    public Image powerupButton;

    public GameObject hudObj;

    public GameObject loadingScreen;

    public Image powerupCountIcon;

    private bool timerStopped = true;
    private float timeCounter;
    private int trackTime;

    /// <summary>
    /// Each builder has a capacity and maximum of 8 characters, which is enough for mm:ss.cc.
    /// </summary>
    private StringBuilder string_builder = new StringBuilder(8, 8);
    private StringBuilder string_builder2 = new StringBuilder(8, 8);

    private bool toggleString;

    private StrippedDownConcat sdc = new StrippedDownConcat();

    public CountDown countDown;

    // Use this for initialization
    void Start ()
    {
        StopTimer();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (timerStopped == false)
        {
            // timeCounter holds milliseconds, and trackTime is its floor; for example, 1234.7
            // becomes 1234.
            timeCounter += Time.deltaTime * 1000.0f;
            trackTime = Mathf.FloorToInt(timeCounter);
            TimeFormat(toggleString ? string_builder : string_builder2, trackTime);
            timer.text = (toggleString ? string_builder : string_builder2).ToString();
            toggleString = !toggleString;
        }
    }

    private void TimeFormat(StringBuilder sb, int time)
    {
        
        // Clears the builder, then writes the same layout that FormatTrackTime produces.
        sb.Length = 0;

        int minutes = time / 60000;
        int seconds = (time % 60000) / 1000;
        int hundredths = ((time % 60000) % 1000)/10;


        if (minutes > 0)
        {
            if (minutes < 10)
            {
                sdc.Format(sb, "0{0}:", minutes);
            } else {
                sdc.Format(sb, "{0}:", minutes);
            }
        }

        if (seconds < 10)
        {
            sdc.Format(sb, "0{0}.", seconds);
        } else
        {
            sdc.Format(sb, "{0}.", seconds);
        }

        if (hundredths < 10)
        {
            sdc.Format(sb, "0{0}", hundredths);
        }
        else
        {
            sdc.Format(sb, "{0}",hundredths);
        }

    }

    //To format the Time from the DB
    public static string FormatTrackTime(int time)
    {
        // Turns milliseconds into mm:ss.cc, leaving out minutes under one minute and keeping
        // hundredths: 75430 gives 01:15.43, and 9050 gives 09.05.
        int minutes = time / 60000;
        int seconds = (time % 60000) / 1000;
        int hundredths = ((time % 60000) % 1000) / 10;


        string sb = string.Empty;

        if (minutes > 0)
        {
            if (minutes < 10)
            {
                sb += "0";
            }
            sb += minutes + ":";
        }

        if (seconds < 10)
        {
            sb += "0";
        }
        sb += seconds + ".";

        if (hundredths < 10)
        {
            sb += "0";
        }

        sb += hundredths;

        return sb;
    }

    public void SetPowerupSprite(Sprite newSprite)
    {
        powerupCooldown.sprite = newSprite;
        powerupButton.sprite = newSprite;
    }

    /// <summary>
    /// Returns whole milliseconds as of the last running frame; the value does not change while the
    /// timer is stopped.
    /// </summary>
    public int GetTime()
    {
        return trackTime;
    }

    /// <summary>
    /// Expects milliseconds, the same unit that Update adds.
    /// </summary>
    public void SetTimeCounter(float time)
    {
        timeCounter = time;
    }

    public float GetTimeCounter()
    {
        return timeCounter;
    }

    public void StopTimer()
    {
        timerStopped = true;
    }

    public void ContinueTimer()
    {
        timerStopped = false;
    }

    public void ResetTimer()
    {
        timeCounter = 0;
        // Shows 0 until the timer runs again.
        timer.text = string.Empty + timeCounter;
    }

    public void UpdateSpecialSkillText(string value)
    {
        powerupCount.text = string.Empty + value;
    }
    
    public void ShowCoolDown()
    {
        coolDownPanel.SetActive(true);
    }

    public void HideCoolDown()
    {
        coolDownPanel.SetActive(false);
    }

    public void HideHud()
    {
        hudObj.SetActive(false);
    }

    public void StartCountdown()
    {
        countDown.StartCountDown(false);
    }

}
