/*
 * Bonus popup that shows one of two layouts, chosen by the static isFirstGo flag. For the gift
 * layout, it fills every tool count and the gold count from DataManager tables. The table index is
 * the int stored under "IsBigGiftBought", which is 0 when that key was never saved. Exit clears
 * the flag, so the next opening shows the gift layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelBigGiftBonusGet : PanelBase {
	
	public Text[] giftToolCountText;
	
	public Text giftGoldText;
	
	public static bool isFirstGo;
	
	public GameObject giftGo;
	public GameObject firstGo;
	
	public override void OnEnter ()
	{
		// The base entry runs first, so the panel is already active and animating when its texts
		// are filled.
		base.OnEnter ();
		ShowBonus ();
		AudioManager.instance.PlaySound (SoundName.BonusGet);
	}
	
	public void ShowBonus ()
	{
		giftGo.SetActive (!isFirstGo);
		firstGo.SetActive (isFirstGo);
		
		if (!isFirstGo) {
			for (int i = 0; i < giftToolCountText.Length; i++) {
				giftToolCountText [i].text = "x" + DataManager.giftToolValue [PlayerPrefs.GetInt ("IsBigGiftBought")].ToString ();
			}
		
			giftGoldText.text = "x" + DataManager.giftGoldValue [PlayerPrefs.GetInt ("IsBigGiftBought")].ToString ();
		}
	}
	
	public void Exit ()
	{
		isFirstGo = false;
		PanelManager.instance.ExitPanel ();
	}
}
