/*
 * Shows the remainder of a 24-hour window that started at the UnLimitLife_* time stored in
 * PlayerPrefs, refreshes it once per second, and turns the object off once more than 24 hours have
 * passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowUnlimitedTime : MonoBehaviour {
    public Text time;
    void OnEnable()
    {
        InvokeRepeating("ShowTimer", 0f, 1f);
    }
    void ShowTimer()
    {
        // Elapsed seconds since the stored start are built from the differences in day of year,
        // hour, minute and second, so a stored hour below zero still yields the right difference.
        int second = (System.DateTime.Now.DayOfYear - PlayerPrefs.GetInt("UnLimitLife_Day")) * 24 * 60 * 60 +
                (System.DateTime.Now.Hour - PlayerPrefs.GetInt("UnLimitLife_Hour")) * 60 * 60 +
                (System.DateTime.Now.Minute - PlayerPrefs.GetInt("UnLimitLife_Minute")) * 60 +
                (System.DateTime.Now.Second - PlayerPrefs.GetInt("UnLimitLife_Second"));
       
        if (second > 24 * 60 * 60)
        {
            CancelInvoke("ShowTimer");
            this.gameObject.SetActive(false);
        }
       
        // Remaining time is 86400 minus elapsed; 3600 elapsed seconds leave 82800, which is shown
        // as "23:00:00".
        second = 24 * 60 * 60 - second;
        int hour = second / (60 * 60);
        int minute = second % (60 * 60) / 60;
        int newSecond = second % 60;
        string hourString = string.Format("{0:D2}", hour);
        string minuteString = string.Format("{0:D2}", minute);
        string newSecondString = string.Format("{0:D2}", newSecond);
        time.text = hourString + ":" + minuteString + ":" + newSecondString;
    }
}
