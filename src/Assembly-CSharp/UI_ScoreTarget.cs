/*
 * Shows a target score and a completion mark. The mark pops in once, when the target is first
 * reported complete.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_ScoreTarget : MonoBehaviour {
	
	public Text socreText;
	public GameObject mark;
	
	internal int targetScore;
	
	public void Initialize (int _targetScore)
	{
		mark.SetActive (false);
		targetScore = _targetScore;
		socreText.text = targetScore.ToString ();
	}
	
	public void TargetComplete (bool isComplete)
	{
		if (isComplete) {
			// The animation runs only on the hidden-to-shown change, so repeated complete calls do
			// not restart it. The mark shrinks from 3× to normal in 0.3 seconds, then gets a small
			// punch.
			if (!mark.activeSelf) {
				mark.transform.localScale = Vector3.one * 3;
				mark.transform.DOScale (Vector3.one, 0.3f).SetEase(Ease.InCubic).Play ().OnComplete (() => {
					mark.transform.DOPunchScale (Vector3.one * 0.1f, 0.5f, 10, 1).Play();
				});
				mark.SetActive (true);
			}
		} else {
			mark.SetActive (false);
		}
	}
	
	public void ResetData ()
	{
		// The text is set to "0", not to targetScore; Initialize must run again to show the
		// target.
		socreText.text = "0";
		mark.SetActive (false);
	}
}
