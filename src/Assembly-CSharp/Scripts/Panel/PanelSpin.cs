/*
 * Runs a prize wheel panel. On entry the panel slides in and the wheel idles at one turn per
 * second. The first tap on the stop button either uses a free spin or charges
 * DataManager.spinPrice gold. It then eases the wheel over six seconds onto one of eight 45-degree
 * slots picked at random, and Bonus grants that slot's tool. The static isSpining flag decides
 * what each tap does: true starts a spin, and false (set when the wheel stops) resets the panel to
 * idle. The PlayerPrefs keys CanSpin and FreeSpin decide free or paid, and the Version key decides
 * how a free spin is used up.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelSpin : PanelBase {
	/// <summary>
	/// Static, so it is shared by every PanelSpin and kept across openings. It starts true so the
	/// first tap spins.
	/// </summary>
	public static bool isSpining = true;
	public GameObject spinBg;
	public GameObject light;
	public Text textPrice;
	public GameObject clickMask;
	public GameObject textStop;
	public GameObject textStopGold;
	public GameObject textPlayOn;
	public GameObject stopButton;
	public Image exitButton;
	public GameObject mask;
	public Image toolImage;
	/// <summary>
	/// Indexed by the wheel slot 0 to 7 in Bonus, so it needs at least eight sprites.
	/// </summary>
	public Sprite[] toolSprite;
	public override void GetData()
	{
		base.GetData();
	}
	
	#region implemented abstract members of PanelBase
	public override void OnEnter ()
	{
		SystemPorting.SendStatisticsToAndroid("win_booster_dialog_open");
		SystemPorting.OpenSmall(true);
		if (!isGetData) {
		
			GetData();
		}
		if (canvas == null) {
			
			canvas = GetComponent<CanvasGroup>();
		}
		// Finishes any tween still running on the panel before it is placed at y 1500 and slid to
		// the centre in 0.5 seconds.
		panel.DOComplete();
		panel.transform.localPosition = new Vector3(0, 1500, 0);
		panel.transform.DOLocalMove(Vector3.zero, 0.5f).Play();
		gameObject.SetActive(true);
		light.SetActive(false);
		// Kills the wheel's old tween and zeroes its angle so a second idle loop never stacks on
		// the first. LocalAxisAdd with Incremental loops adds -360 degrees each second, turning
		// clockwise without end.
		spinBg.transform.DOKill(false);
		spinBg.transform.localEulerAngles = Vector3.zero;
		spinBg.transform.DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).Play();
		ShowButton();
		ShowPrice();
	}

	public void ShowPrice()
	{
		textPrice.text = DataManager.spinPrice.ToString ();
	}

	public void Exit()
	{
		PanelManager.instance.ExitPanel();
	}

	public void Spin()
	{
		SystemPorting.SendStatisticsToAndroid ("win_booster_stop_taped");
		AudioManager.instance.PlaySound (SoundName.ButtonClick);
		// The integer overload of Random.Range excludes the upper bound, so bonusIndex is 0 to 7:
		// one value per 45-degree slot and one per case in Bonus.
		int bonusIndex = Random.Range (0, 8);
		light.SetActive (false);
		// A free spin applies only when CanSpin is 1 and FreeSpin is 0. Every other state goes to
		// the paid branch.
		if (PlayerPrefs.GetInt("CanSpin") == 1 && PlayerPrefs.GetInt("FreeSpin") == 0)
		{
			if(isSpining)
			{
				clickMask.SetActive(true);
				PanelManager.canExitPanel = false;
				exitButton.color = new Color(0.5f,0.5f,0.5f,1f);
				// Stops the idle loop so the localEulerAngles.z read below is where the wheel
				// really stands.
				spinBg.transform.DOKill(false);

				// The true argument includes inactive children, so hidden labels are greyed too.
				// The same arrays are reused in the completion callback to restore white.
				Image[] image = stopButton.GetComponentsInChildren<Image>(true);
				
				Text[] text = stopButton.GetComponentsInChildren<Text>(true);
				
				for(int i = 0; i<image.Length; i++)
				{
					image[i].color = new Color(0.5f,0.5f,0.5f,1f);
				}
				for(int j = 0; j<text.Length; j++)
				{
					text[j].color = new Color(0.5f,0.5f,0.5f,1f);
				}
				StartCoroutine(SotpPointer());
				// The added angle cancels the current z and adds three full turns plus bonusIndex
				// slots, so the wheel always lands at -1080 - 45*bonusIndex whatever its start.
				// Example: z = 100 and bonusIndex = 3 add -1080 - 100 - 135 = -1315, ending at
				// -1215, which is 225 degrees. OutQuad slows it to a stop over six seconds.
				spinBg.transform.DOLocalRotate(new Vector3(0,0,-1080-spinBg.transform.localEulerAngles.z - bonusIndex*45),6,RotateMode.LocalAxisAdd).Play().SetEase(Ease.OutQuad).OnComplete(
					delegate()
					{
						light.SetActive(true);
						clickMask.SetActive(false);
						textStop.SetActive(false);
						textStopGold.SetActive(false);
						textPlayOn.SetActive(true);
						// Only from here does the next tap reset instead of spinning again;
						// clickMask kept taps out until now.
						isSpining= false;
						for(int i = 0; i<image.Length; i++)
						{
							image[i].color = new Color(1f,1f,1f,1f);
						}
						for(int j = 0; j<text.Length; j++)
						{
							text[j].color = new Color(1f,1f,1f,1f);
						}
						Bonus(bonusIndex);
					}
				);
				// The free spin is spent when the wheel starts, not when it stops. Above Version
				// 1.26 the FreeSpin flag marks it. Otherwise CanSpin is cleared and the current
				// day, hour, minute and second are stored.
				if(PlayerPrefs.GetFloat("Version") > 1.26f)
				{
					PlayerPrefs.SetInt("FreeSpin", 1);
				}else
				{
					PlayerPrefs.SetInt("CanSpin", 0);
					PlayerPrefs.SetInt("SpinDay",System.DateTime.Now.Day);
					PlayerPrefs.SetInt("SpinHour",System.DateTime.Now.Hour);
					PlayerPrefs.SetInt("SpinMinute",System.DateTime.Now.Minute);
					PlayerPrefs.SetInt("SpinSecond",System.DateTime.Now.Second);
				}
			}else
			{
				// The reset tap after a result re-enables exit, hides the prize mask, sets
				// isSpining back to true and restarts the idle loop from zero, as OnEnter does.
				PanelManager.canExitPanel = true;
				mask.SetActive(false);
				exitButton.color = new Color(1f,1f,1f,1f);
				isSpining = true;
				ShowButton();
				spinBg.transform.DOKill(false);
				spinBg.transform.localEulerAngles = Vector3.zero;
				spinBg.transform.DOLocalRotate(new Vector3(0,0,-360),1,RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).Play();
			}
		}else
		{
			if(isSpining)
			{
				// On the paid path gold is checked against spinPrice and reduced by it before the
				// wheel moves. With too little gold nothing spins and the gold shop opens instead.
				if(DataManager.GetGoldCount() >= DataManager.spinPrice)
				{
					clickMask.SetActive(true);
					PanelManager.canExitPanel = false;
					exitButton.color = new Color(0.5f,0.5f,0.5f,1f);
					DataManager.ChangeGoldCount(-DataManager.spinPrice);
					Image[] image = stopButton.GetComponentsInChildren<Image>(true);
					
					Text[] text = stopButton.GetComponentsInChildren<Text>(true);
					
					for(int i = 0; i<image.Length; i++)
					{
						image[i].color = new Color(0.5f,0.5f,0.5f,1f);
					}
					for(int j = 0; j<text.Length; j++)
					{
						text[j].color = new Color(0.5f,0.5f,0.5f,1f);
					}
					spinBg.transform.DOKill(false);
					StartCoroutine(SotpPointer());
					spinBg.transform.DOLocalRotate(new Vector3(0,0,-1080-spinBg.transform.localEulerAngles.z - bonusIndex*45),6,RotateMode.LocalAxisAdd).Play().SetEase(Ease.OutQuad).OnComplete(
						delegate()
						{
							clickMask.SetActive(false);
							light.SetActive(true);
							textStop.SetActive(false);
							textStopGold.SetActive(false);
							textPlayOn.SetActive(true);
							isSpining = false;
							for(int i = 0; i<image.Length; i++)
							{
								image[i].color = new Color(1f,1f,1f,1f);
							}
							for(int j = 0; j<text.Length; j++)
							{
								text[j].color = new Color(1f,1f,1f,1f);
							}
							Bonus(bonusIndex);
						}

					);
				}else
				{
					PanelManager.instance.EnterPanel(PanelType.GoldShop);
				}
			}else
			{
				PanelManager.canExitPanel = true;
				mask.SetActive(false);
				exitButton.color = new Color(1f,1f,1f,1f);
				isSpining = true;
				ShowButton();
				spinBg.transform.DOKill(false);
				spinBg.transform.localEulerAngles = Vector3.zero;
				spinBg.transform.DOLocalRotate(new Vector3(0,0,-360),1,RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).Play();
			}
		}
	}

	/// <summary>
	/// Picks the stop label: textStop when a free spin is available, textStopGold otherwise, and
	/// textPlayOn is always hidden. Above Version 1.26 the free test also needs FreeSpin 0; at or
	/// below it only CanSpin is read.
	/// </summary>
	void ShowButton()
	{
		if(PlayerPrefs.GetFloat("Version") > 1.26f)
		{
			if(PlayerPrefs.GetInt("CanSpin") == 1 && PlayerPrefs.GetInt("FreeSpin") == 0)
			{
				textStop.SetActive(true);
				textStopGold.SetActive(false);
				textPlayOn.SetActive(false);
			}else
			{
				textStop.SetActive(false);
				textStopGold.SetActive(true);
				textPlayOn.SetActive(false);
			}
		}else
		{
			if(PlayerPrefs.GetInt("CanSpin") == 1 )
			{
				textStop.SetActive(true);
				textStopGold.SetActive(false);
				textPlayOn.SetActive(false);
			}else
			{
				textStop.SetActive(false);
				textStopGold.SetActive(true);
				textPlayOn.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Grants the prize for a wheel slot. Slots 0 and 6 give tool 0; slots 1, 3, 5 and 7 give tool
	/// 2; slot 2 gives tool 1 and turns on the game's event system; slot 4 gives tools 2 and 0.
	/// Each grant bumps PanelContinue.spinBonus at the tool's index and calls
	/// GameManager.instance.UseTool with that index.
	/// </summary>
	void Bonus(int index)
	{
		AudioManager.instance.PlaySound (SoundName.BonusGet);
		mask.SetActive (true);
		toolImage.sprite = toolSprite [index];
		toolImage.SetNativeSize ();
		switch (index) {

		case(0):
			PanelContinue.spinBonus[0] = PanelContinue.spinBonus[0] + 1;
			GameManager.instance.UseTool (0);
			break;
		case(1):
			PanelContinue.spinBonus[2] = PanelContinue.spinBonus[2] + 1;
			GameManager.instance.UseTool (2);
			break;
		case(2):
			PanelContinue.spinBonus[1]++; 
			GameManager.instance.UseTool (1);
			GameManager.instance.eventSystem.SetActive (true);
			break;
		case(3):
			PanelContinue.spinBonus[2] = PanelContinue.spinBonus[2] + 1;
			GameManager.instance.UseTool (2);
			break;
		case(4):
			PanelContinue.spinBonus[2]++; 
			PanelContinue.spinBonus[0]++;
			GameManager.instance.UseTool (2);
			GameManager.instance.UseTool (0);
			break;
		case(5):
			PanelContinue.spinBonus[2] = PanelContinue.spinBonus[2] + 1;
			GameManager.instance.UseTool (2);
			break;
		case(6):
			PanelContinue.spinBonus[0] = PanelContinue.spinBonus[0] + 1;
			GameManager.instance.UseTool (0);
			break;
		case(7):
			PanelContinue.spinBonus[2] = PanelContinue.spinBonus[2] + 1;
			GameManager.instance.UseTool (2);
			break;
			
		}
	}
	
	IEnumerator SotpPointer(){
		yield return new WaitForSeconds(5);
	}
	#endregion

	#region implemented abstract members of PanelBase
	public override void OnExit ()
	{
		SystemPorting.SendStatisticsToAndroid ("win_booster_close_taped");
		AudioManager.instance.PlaySound (SoundName.ButtonClick);
		panel.DOComplete();
		// Slides the panel back up to y 1500 and deactivates it only when the 0.5-second move
		// finishes.
		panel.transform.DOLocalMove(new Vector3(0, 1500, 0), 0.5f).Play().OnComplete(
			delegate()
			{
				gameObject.SetActive(false);
			}
			);
	}
	#endregion
}
