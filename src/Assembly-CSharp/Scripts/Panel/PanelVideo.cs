/*
 * Offers a video ad: WatchVideo opens the ad, logs the tap and closes the panel, and in test mode
 * credits gold through the SystemNotify object found by name.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelVideo : PanelBase {
	#region implemented abstract members of PanelBase
	public override void OnEnter ()
	{
		base.OnEnter ();
		SystemPorting.SendStatisticsToAndroid ("watch_video_dialog_open");
	}
	#endregion
	
	public void WatchVideo()
	{
		AudioManager.instance.PlaySound (SoundName.ButtonClick);
		SystemPorting.OpenVideoAd ();
		SystemPorting.SendStatisticsToAndroid ("watch_video_watch_taped");
		Exit ();
		if (DataManager.isTest) {
			GameObject.Find("SystemNotify").GetComponent<SystemNotify>().addGold("1");
		}
	}
	public void Exit()
	{
		PanelManager.instance.ExitPanel ();
	}
}
