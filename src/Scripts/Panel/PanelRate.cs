/*
 * Rating prompt: both star choices log an event, close the panel, set RateIcon to 1 and raise the
 * static OnRate. Only Star5 also sets Rate to 1 and calls SystemPorting.Open5Star. Exit closes
 * without writing any key.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PanelRate : PanelBase
{
    public GameObject exitButton;
    public static Action OnRate;

    public override void OnEnter()
    {
        SystemPorting.SendStatisticsToAndroid("rate_dialog_open");
        base.OnEnter();
        // The close button is hidden when DataManager.stage is 54, leaving only the star choices.
        exitButton.SetActive(DataManager.stage != 54);
    }
    public void Exit()
    {
        SystemPorting.SendStatisticsToAndroid("rate_close_taped");
        PanelManager.instance.ExitPanel();
    }
    public void Star1_4()
    {
        SystemPorting.SendStatisticsToAndroid("rate_1_4star_taped");
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.ExitPanel();
        PlayerPrefs.SetInt("RateIcon", 1);
        // OnRate is static and is null while nothing is subscribed.
        if (OnRate != null) OnRate();
    }
    public void Star5()
    {
        SystemPorting.SendStatisticsToAndroid("rate_5star_taped");
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PlayerPrefs.SetInt("Rate", 1);
        SystemPorting.Open5Star();
        PanelManager.instance.ExitPanel();
        PlayerPrefs.SetInt("RateIcon", 1);
        if (OnRate != null) OnRate();
    }
}
