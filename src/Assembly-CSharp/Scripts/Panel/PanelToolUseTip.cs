/*
 * Shows a brief notice with the sprite of the tool in the static toolIndex when a tool is used,
 * then closes itself after one second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelToolUseTip : PanelBase {
	public GameObject toolLight;
	public Image toolImage;
	public Sprite[] toolSprite;
	public static int toolIndex;
	public override void GetData()
	{
		base.GetData();
		// Spins the glow without end, one -360 degree turn every four seconds.
		toolLight.transform.DOLocalRotate(new Vector3(0, 0, -360.0f), 4.0f, RotateMode.FastBeyond360).SetEase (Ease.Linear).SetLoops (-1, LoopType.Incremental).Play ();
	}
	
	#region implemented abstract members of PanelBase
	public override void OnEnter ()
	{
		AudioManager.instance.PlaySound (SoundName.UseTool);
		toolImage.sprite = toolSprite [toolIndex];
		toolImage.SetNativeSize ();
		base.OnEnter ();
		// Invoke calls Exit by its name string, so renaming Exit would stop the panel from
		// closing.
		Invoke ("Exit", 1.0f);
	}
	
	private void Exit()
	{
		PanelManager.instance.ExitPanel ();
	}
	public override void OnExit ()
	{
		// Shrinks the panel with an InBack ease, then restores scale one so the next opening is
		// full size, and deactivates it.
		panel.transform.DOScale (Vector3.zero, 0.5f).SetEase (Ease.InBack).Play().OnComplete (
			delegate() {
				panel.transform.localScale = Vector3.one;
				gameObject.SetActive (false);
		});

		for (int i = 0; i < sequence.Length; i++) {
			sequence [i].Complete();
		}
	}

	#endregion
}
