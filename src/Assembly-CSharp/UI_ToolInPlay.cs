/*
 * Bottom tool bar for three fixed tool slots. Its look follows DataManager's status and count for
 * each tool, and it redraws whenever DataManager raises OnToolChange. A true status dims the slot
 * to half alpha and blocks use. Using a tool spends one from the count; with none left, it opens
 * the tool shop for that slot instead. UnLockTool and the unlock coroutine run the unlock panel
 * and effect at stages 6, 12 and 14.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_ToolInPlay : MonoBehaviour {
	
	public Image[] toolSlot;
	public GameObject[] toolImage;
	public GameObject[] toolAdd;
	public Text[] toolCount;
	public GameObject[] toolCountSlot;

	public void Initialize ()
	{
		// Every call adds one more handler, so ShowTool would then run once per Initialize call on
		// each change.
		DataManager.OnToolChange += ShowTool;
		
		ShowTool ();
	}
	
	void ShowTool ()
	{
		// The loop bound is a fixed 3, so each tool array needs at least three entries.
		for (int i = 0; i < 3; i++) {
			if (DataManager.GetToolStatus (i)) {
				toolSlot [i].GetComponent<Image> ().color = new Color (1, 1, 1, 0.5f);
				toolImage [i].GetComponent<Image> ().color = new Color (1, 1, 1, 0.5f);
			} else {
				toolSlot [i].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
				toolImage [i].GetComponent<Image> ().color = new Color (1, 1, 1, 1);
			}
			ShowToolCount (i);
		}
	}

	void ShowToolCount (int index)
	{
		toolAdd [index].SetActive (DataManager.GetToolCount (index) == 0 && !DataManager.GetToolStatus (index));
		toolCount [index].gameObject.SetActive (DataManager.GetToolCount (index) != 0);
		toolCount [index].text = DataManager.GetToolCount (index).ToString ();
		toolCountSlot [index].gameObject.SetActive ((DataManager.GetToolStatus (index) && DataManager.GetToolCount (index) > 0) || !DataManager.GetToolStatus (index));
	}

	public void UseTool (int index)
	{
		if (GameManager.instance.isGameOver || DataManager.GetToolStatus (index)) {
			return;
		}
		
		if (DataManager.GetToolCount (index) > 0) {
			AudioManager.instance.PlaySound (SoundName.UseTool);
			DataManager.ChangeToolCount (index, -1);

			GameManager.instance.UseTool (index);
			
			// A lifetime use counter kept in PlayerPrefs, incremented on every successful use.
			PlayerPrefs.SetInt("ToolUseCount", PlayerPrefs.GetInt("ToolUseCount") + 1);
			switch (index) {
			case 0:
				SystemPorting.SendStatisticsToAndroid("bottom_king_used");
				break;
			case 1:
				SystemPorting.SendStatisticsToAndroid("bottom_magic_used");
				break;
			case 2:
				SystemPorting.SendStatisticsToAndroid("bottom_add_used");
				break;
			}
		} else {
			AudioManager.instance.PlaySound (SoundName.ButtonClick);
			// The static index is set before the panel opens, so the shop knows which tool to
			// offer.
			PanelToolShop2.toolIndex = index;
			PanelManager.instance.EnterPanel (PanelType.ToolShop2);
		}
	}
	
	public void UnLockTool ()
	{
		// Only these three stage and tool pairs open the unlock panel; every other stage does
		// nothing.
		if (DataManager.stage == 6 && DataManager.GetToolStatus (0)) {
			PanelToolUnLock.toolIndex = 0;
			PanelManager.instance.EnterPanel (PanelType.ToolUnLock);
		} else if (DataManager.stage == 12 && DataManager.GetToolStatus (1)) {
			PanelToolUnLock.toolIndex = 1;
			PanelManager.instance.EnterPanel (PanelType.ToolUnLock);
		} else if (DataManager.stage == 14 && DataManager.GetToolStatus (2)) {
			PanelToolUnLock.toolIndex = 2;
			PanelManager.instance.EnterPanel (PanelType.ToolUnLock);
		}
	}
	
	/// <summary>
	/// This only runs when iterated, for example with StartCoroutine. The slot is redrawn 1.5
	/// seconds after the effect starts, so the change appears after the effect.
	/// </summary>
	public IEnumerator ShowUnLockAni (int index)
	{
		EffectManager.instance.ShowToolUnLockEffect (index, toolImage [index].transform.position,1 ,  0.5f, false);
		yield return new WaitForSeconds (1.5f);
		ShowTool ();
	}
	
	public IEnumerator ShowBuyToolAni (int index)
	{
		EffectManager.instance.ShowToolUnLockEffect (index, toolImage [index].transform.position, 1, 0.5f, true);
		yield return new WaitForSeconds (1);
	}
	
	public void ResetData ()
	{
	}
}
