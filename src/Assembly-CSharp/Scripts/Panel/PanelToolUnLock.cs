/*
 * Shows and grants a newly unlocked tool named by the static toolIndex. Opening the panel already
 * sets the tool's status to false and adds one to its count in ShowUnLock. Cliam sets the status
 * again, starts the unlock animation for the current scene and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelToolUnLock : PanelBase {
	public PanelLevel panelLevel;
	public Image toolImage;
	public GameObject[] textGo;
	public Sprite[] toolSprite;
	public static int toolIndex;
	public override void GetData()
	{
		base.GetData();
		toolImage.gameObject.SetActive(true);
	}
	#region implemented abstract members of PanelBase
	public override void OnEnter ()
	{
		SystemPorting.OpenMid(true);
		ShowUnLock ();
		base.OnEnter ();
		toolImage.gameObject.SetActive(true);
	}
	#endregion
	
	public void Exit()
	{
		PanelManager.instance.ExitPanel ();
	}

	public void Cliam()
	{
		AudioManager.instance.PlaySound (SoundName.ButtonClick);
		DataManager.SetToolStatus (toolIndex, false);
		if(SceneManager.instance.nowScene == SceneType.Level)
		{
			// Uses the panelLevel field as assigned, whereas the shop panels look it up by name.
			PanelManager.instance.StartCoroutine(panelLevel.ShowUnLockAni(toolIndex));
			toolImage.gameObject.SetActive(true);
		}else
		{
			GameUIManager.instance.toolInPlay.StartCoroutine(GameUIManager.instance.toolInPlay.ShowUnLockAni(toolIndex));
			toolImage.gameObject.SetActive(false);
		}
		Exit ();
	}


	private void ShowUnLock()
	{
		// The grant happens here on every opening, before the player taps Cliam.
		DataManager.SetToolStatus (toolIndex, false);
		DataManager.ChangeToolCount (toolIndex, 1);
		toolImage.sprite = toolSprite [toolIndex];
		toolImage.SetNativeSize ();
		for (int i = 0; i < textGo.Length; i++) {
			textGo[i].SetActive(i==toolIndex);
		}
	}
}
