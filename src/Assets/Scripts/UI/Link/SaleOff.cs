/*
 * Runs a sale countdown stored in PlayerPrefs as separate hour, minute and second keys, so the
 * remaining time survives the object being disabled or the game restarting. OnEnable decides
 * whether the sale visuals show and starts a once-per-second Timer invoke. Timer decrements the
 * stored total and rewrites the labels until the total reaches zero, then hides everything and
 * sets the "SaleOff" flag to 1. When the countdown is already spent, OnEnable can restart it for
 * two hours, at most once each for the stage-30 and stage-50 checks, and only while no gold
 * purchase is recorded.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class SaleOff : MonoBehaviour {
    public Text[] timer;
    public Image[] image;
    public Text[] text;
    public GameObject effect;
    void OnEnable()
    {
        // Cancelling first keeps repeated enables from stacking several Timer invokes, each of
        // which would subtract another second per tick.
        CancelInvoke("Timer");
        if (PlayerPrefs.GetInt("SaleOff") == 0)
        {
            InvokeRepeating("Timer", 0f, 1f);
            Show(true);
        }
        else
        {
            Show(false);
        }
        // This is the total remaining seconds; for example, 1 h 2 min 5 s gives 3600 + 120 + 5 =
        // 3725.
        int saleOffTimer = PlayerPrefs.GetInt("SaleTimerHour") * 3600 + PlayerPrefs.GetInt("SaleTimerMinute") * 60 + PlayerPrefs.GetInt("SaleTimerSecond");
        if (saleOffTimer <= 0)
        {
            // Each reset flag is set to 1 at once, so each restart happens at most once, and the
            // stage-30 branch is tried before the stage-50 branch.
            if (!DataManager.GetStageStatus(30) && PlayerPrefs.GetInt("ResetSaleOffInLevel30") == 0 && PlayerPrefs.GetInt("HaveBoughtGold") == 0)
            {
                PlayerPrefs.SetInt("ResetSaleOffInLevel30", 1);
                PlayerPrefs.SetInt("SaleTimerHour", 2);
                PlayerPrefs.SetInt("SaleTimerMinute", 0);
                PlayerPrefs.SetInt("SaleTimerSecond", 0);
                PlayerPrefs.SetInt("SaleOff", 0);
                Show(true);
                InvokeRepeating("Timer", 0f, 1f);
            }
            else if (!DataManager.GetStageStatus(50) && PlayerPrefs.GetInt("ResetSaleOffInLevel50") == 0 && PlayerPrefs.GetInt("HaveBoughtGold") == 0)
            {
                PlayerPrefs.SetInt("ResetSaleOffInLevel50", 1);
                PlayerPrefs.SetInt("SaleTimerHour", 2);
                PlayerPrefs.SetInt("SaleTimerMinute", 0);
                PlayerPrefs.SetInt("SaleTimerSecond", 0);
                PlayerPrefs.SetInt("SaleOff", 0);
                Show(true);
                InvokeRepeating("Timer", 0f, 1f);
            }
        }
    }
    public void Show(bool show)
    {
        effect.SetActive(show);
        for (int i = 0; i < image.Length; i++)
        {
            image[i].enabled = show;
        }
        for (int i = 0; i < text.Length; i++)
        {
            text[i].enabled = show;
        }
    }
    void Timer()
    {
        // Only the stored keys count, so the countdown advances on Timer ticks and not with
        // wall-clock time.
        int saleOffTimer = PlayerPrefs.GetInt("SaleTimerHour") * 3600 + PlayerPrefs.GetInt("SaleTimerMinute") * 60 + PlayerPrefs.GetInt("SaleTimerSecond");
        if (saleOffTimer <= 0)
        {
            Show(false);
            PlayerPrefs.SetInt("SaleOff", 1);
            CancelInvoke("Timer");
        }
        else if (PlayerPrefs.GetInt("SaleOff") == 0)
        {
            saleOffTimer--;
            // The decremented total is split back into parts, so 3724 becomes 1 h, 2 min, 4 s.
            PlayerPrefs.SetInt("SaleTimerHour", saleOffTimer / 3600);
            PlayerPrefs.SetInt("SaleTimerMinute", (saleOffTimer % 3600) / 60);
            PlayerPrefs.SetInt("SaleTimerSecond", saleOffTimer % 60);
            for (int i = 0; i < timer.Length; i++)
            {
                // Each part is padded to two digits, so 1, 2 and 4 render as "01:02:04".
                timer[i].text = (PlayerPrefs.GetInt("SaleTimerHour").ToString().Length == 1 ? "0" + PlayerPrefs.GetInt("SaleTimerHour").ToString() : PlayerPrefs.GetInt("SaleTimerHour").ToString()) + ":" + (PlayerPrefs.GetInt("SaleTimerMinute").ToString().Length == 1 ? "0" + PlayerPrefs.GetInt("SaleTimerMinute").ToString() : PlayerPrefs.GetInt("SaleTimerMinute").ToString()) + ":" + (PlayerPrefs.GetInt("SaleTimerSecond").ToString().Length == 1 ? "0" + PlayerPrefs.GetInt("SaleTimerSecond").ToString() : PlayerPrefs.GetInt("SaleTimerSecond").ToString()); 
            }
        }
        else
        {
            Show(false);
            PlayerPrefs.SetInt("SaleOff", 1);
            CancelInvoke("Timer");
        }
    }
}
