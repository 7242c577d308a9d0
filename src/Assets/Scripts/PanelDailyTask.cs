/*
 * Shows three daily tasks as progress bars, reading PlayerPrefs counters against fixed goals, and
 * pays 4 gold once for each completed task. ShowTask runs again after every collection, so claimed
 * tasks drop out and the remaining slots close up.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelDailyTask : PanelBase {

    public Text[] sliderText;

    public Image[] sliderImage;

    public Button[] collectButton;

    public Sprite[] buttonSprite;

    public GameObject[] slot;

    public override void OnEnter()
    {
        base.OnEnter();
        SystemPorting.SendStatisticsToAndroid("daily_task_dialog_open");
        ShowTask();
    }

    private void ShowTask()
    {
        // The goals 10, 15 and 4 match the three counters in nowCount; sliderText, sliderImage,
        // collectButton and slot must follow the same order. Unity clamps fill amounts above 1
        // when a counter passes its goal.
        int[] taskCount = { 10, 15, 4 };
        int[] nowCount = { PlayerPrefs.GetInt("ThougthNewLevel"), PlayerPrefs.GetInt("CompleteCombo"), PlayerPrefs.GetInt("FeedFish") };
        for (int i = 0; i < sliderText.Length; i++)
        {
            sliderText[i].text = nowCount[i] + "/" + taskCount[i];
        }

        for (int i = 0; i < sliderImage.Length; i++)
        {
            sliderImage[i].fillAmount = nowCount[i] * 1f / taskCount[i];
        }
        List<GameObject> shownSlots = new List<GameObject>();
        // A completed, unclaimed task gets an enabled button with sprite 1. A completed, claimed
        // task is hidden. An unfinished task stays visible with a disabled button.
        for (int i = 0; i < collectButton.Length; i++)
        {
            if (nowCount[i] >= taskCount[i])
            {
                if (PlayerPrefs.GetInt("DailyTaskBonus" + i) == 0)
                {
                    collectButton[i].enabled = true;
                    collectButton[i].GetComponent<Image>().sprite = buttonSprite[1];
                    shownSlots.Add(slot[i]);
                    slot[i].SetActive(true);
                }
                else
                {
                    collectButton[i].enabled = false;
                    collectButton[i].GetComponent<Image>().sprite = buttonSprite[0];
                    slot[i].SetActive(false);
                }
            }
            else
            {
                collectButton[i].enabled = false;
                collectButton[i].GetComponent<Image>().sprite = buttonSprite[0];
                shownSlots.Add(slot[i]);
                slot[i].SetActive(true);
            }
        }
        // Visible slots stack down from y=160 in 180-unit steps; with task 0 claimed, for example,
        // the other two sit at 160 and -20.
        for (int i = 0; i < shownSlots.Count; i++)
        {
            shownSlots[i].transform.localPosition = new Vector3(0, 160 - i * 180, 0);
        }
    }

    /// <summary>
    /// Grants 4 gold, shows the gold popup and sets DailyTaskBonus+index, so the redraw hides that
    /// task. The statistics event numbers tasks from 1.
    /// </summary>
    public void Collect(int index)
    {
        SystemPorting.SendStatisticsToAndroid("daily_task_collect" + (index + 1)+"_taped");
        AudioManager.instance.PlaySound(SoundName.GoldCollcet);
        DataManager.ChangeGoldCount(4);
        PanelGoldGet.goldValue = 4;
        PanelManager.instance.EnterPanel(PanelType.GoldGet);
        PlayerPrefs.SetInt("DailyTaskBonus" + index, 1);
        ShowTask();
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
}
