/*
 * Shows the life ("strength") count and a countdown to the next regenerated life, and recovers
 * lives for time spent away. Timer compares now with the last saved time in the Strength* keys and
 * grants one life per full DataManager.strengthRecover minutes. It grants one more life if the
 * saved partial countdown has also been covered. It then saves the new reference time and
 * remaining countdown, waits a second and starts itself again. ShowStrength refreshes the count
 * and the unlimited-life icon, and it also runs on DataManager.OnStrengthChange. OnTimer listeners
 * receive each label update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Strength : MonoBehaviour {
    public static Strength instance;
    public Text strengthText;
    public GameObject[] icon;
    public Text timerText;
    public GameObject fullText;
    public System.Action<string> OnTimer;
    void Awake()
    {
        // The static instance points at the most recent object to run Awake. Subscribing here and
        // unsubscribing in OnDestroy keeps ShowStrength attached while the object is disabled.
        instance = this;
        DataManager.OnStrengthChange += ShowStrength;
    }
    void OnDestroy()
    {
        DataManager.OnStrengthChange -= ShowStrength;
    }
    void OnEnable()
    {
        ShowStrength();
        StartCoroutine(Timer());
    }
    void ShowStrength()
    {
        int second = (System.DateTime.Now.DayOfYear - PlayerPrefs.GetInt("UnLimitLife_Day")) * 24 * 60 * 60 +
            (System.DateTime.Now.Hour - PlayerPrefs.GetInt("UnLimitLife_Hour")) * 60 * 60 +
            (System.DateTime.Now.Minute - PlayerPrefs.GetInt("UnLimitLife_Minute")) * 60 +
            (System.DateTime.Now.Second - PlayerPrefs.GetInt("UnLimitLife_Second"));
        // The icon shows while less than 24 hours have passed since the stored unlimited-life
        // start.
        icon[0].SetActive(second < 24 * 60 * 60);
        strengthText.text = DataManager.GetStrengthCount().ToString();
    }
    IEnumerator Timer()
    {
        int passedSecond = DataManager.GetPassDay(PlayerPrefs.GetInt("StrengthDay")) * 24 * 60 * 60 +
            (System.DateTime.Now.Hour - PlayerPrefs.GetInt("StrengthHour")) * 60 * 60 +
            (System.DateTime.Now.Minute - PlayerPrefs.GetInt("StrengthMinute")) * 60 +
            (System.DateTime.Now.Second - PlayerPrefs.GetInt("StrengthSecond"));
        // Each whole recovery period since the last save adds a life; with strengthRecover 20,
        // 2700 seconds give 2700 / 1200 = 2 lives and leave 300.
        DataManager.ChangeStrengthCount(passedSecond / (DataManager.strengthRecover * 60));
        passedSecond %= DataManager.strengthRecover * 60;
        int nowSecond = PlayerPrefs.GetInt("StrengthTimerMinute") * 60 + PlayerPrefs.GetInt("StrengthTimerSecond");
        // If the leftover covers the saved countdown, one more life is earned and the next
        // countdown starts at a full period minus the excess. For example, a leftover of 300
        // against a saved 200 gives one life and 1200 - 100 = 1100 seconds.
        if (passedSecond - nowSecond >= 0)
        {
            DataManager.ChangeStrengthCount(1);
            passedSecond -= nowSecond;
            nowSecond = DataManager.strengthRecover * 60 - passedSecond;
        }
        else
        {
            nowSecond -= passedSecond;
        }
        // Saving now as the new reference means the next tick counts only the time since this one.
        PlayerPrefs.SetInt("StrengthDay", System.DateTime.Now.DayOfYear);
        PlayerPrefs.SetInt("StrengthHour", System.DateTime.Now.Hour);
        PlayerPrefs.SetInt("StrengthMinute", System.DateTime.Now.Minute);
        PlayerPrefs.SetInt("StrengthSecond", System.DateTime.Now.Second);
        if (DataManager.GetStrengthCount() < DataManager.GetSteengthMax())
        {
            PlayerPrefs.SetInt("StrengthTimerMinute", nowSecond / 60);
            PlayerPrefs.SetInt("StrengthTimerSecond", nowSecond % 60);
            string minuteString = PlayerPrefs.GetInt("StrengthTimerMinute").ToString().Length == 1 ? "0" + PlayerPrefs.GetInt("StrengthTimerMinute").ToString() : PlayerPrefs.GetInt("StrengthTimerMinute").ToString();
            string secondString = PlayerPrefs.GetInt("StrengthTimerSecond").ToString().Length == 1 ? "0" + PlayerPrefs.GetInt("StrengthTimerSecond").ToString() : PlayerPrefs.GetInt("StrengthTimerSecond").ToString();
            timerText.text = minuteString + ":" + secondString;
            timerText.gameObject.SetActive(true);
            fullText.gameObject.SetActive(false);
            if (OnTimer != null)
            {
                // Listeners get two calls per tick, first with the "Next life in" prefix and then
                // with the bare time.
                OnTimer("Next life in " + timerText.text);
                OnTimer(timerText.text);
            }
            yield return new WaitForSeconds(1);
            StartCoroutine(Timer());
        }
        else
        {
            // While lives are full, the stored countdown is parked at strengthRecover - 1 minutes
            // plus 60 seconds, which totals exactly one period, so regeneration starts from a full
            // period once a life is spent.
            PlayerPrefs.SetInt("StrengthTimerMinute", DataManager.strengthRecover - 1);
            PlayerPrefs.SetInt("StrengthTimerSecond", 60);
            ShowStrength();
            timerText.text = "Full";
            timerText.gameObject.SetActive(false);
            // The full label stays hidden while the unlimited-life icon is active.
            fullText.gameObject.SetActive(true && !icon[0].activeSelf);
            if (OnTimer != null)
            {
                OnTimer("Full");
            }
            yield return new WaitForSeconds(1);
            StartCoroutine(Timer());
        }
    }
    
    public void ButtonAdd()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.LivesShop);
    }
}
