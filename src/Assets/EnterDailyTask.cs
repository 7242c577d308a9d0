/*
 * Highlights the daily-task button when any task has reached its target but its bonus is still
 * unclaimed, by showing tipPoint and pulsing the scale. Pressing the button clears the highlight
 * and opens the daily-task panel.
 */
using UnityEngine;
using DG.Tweening;

public class EnterDailyTask : MonoBehaviour {
    public GameObject tipPoint;
    private void OnEnable()
    {
        ShowTip();
    }
    void ShowTip()
    {
        tipPoint.SetActive(false);
        bool canComplete = false;
        // Targets line up by index with the counters below; for example, CompleteCombo at 15 with
        // DailyTaskBonus1 still 0 makes canComplete true.
        int[] needValue = new int[] { 10, 15, 4 };
        int[] currentValue = new int[] { PlayerPrefs.GetInt("ThougthNewLevel"), PlayerPrefs.GetInt("CompleteCombo"), PlayerPrefs.GetInt("FeedFish") };
        for (int i = 0; i < currentValue.Length; i++)
        {
            if (currentValue[i] >= needValue[i] && PlayerPrefs.GetInt("DailyTaskBonus" + i) == 0)
            {
                canComplete = true;
            }
        }
        if (canComplete)
        {
            // Killing tweens and resetting the scale first stops a repeat enable from stacking a
            // second endless pulse.
            transform.DOKill();
            transform.localScale = Vector3.one;
            tipPoint.SetActive(true);
            transform.DOScale(Vector3.one * 0.95f, 0.5f).Play().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.OutQuad);
        }

    }
    public void EnterButton()
    {
        transform.DOKill();
        transform.localScale = Vector3.one;
        tipPoint.SetActive(false);
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.DailyTask);
    }
}
