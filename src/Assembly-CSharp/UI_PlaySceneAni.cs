/*
 * On every enable, hides the top and bottom bars for 0.2 seconds, then slides them in from 300
 * units outside their resting local positions.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UI_PlaySceneAni : MonoBehaviour {

	public GameObject top;
	public GameObject bottom;
	
	void OnEnable ()
	{
		StartCoroutine (Ani ());
	}
	
	IEnumerator Ani ()
	{
		top.SetActive (false);
		bottom.SetActive (false);
		yield return new WaitForSeconds (0.2f);
		top.SetActive (true);
		bottom.SetActive (true);
		
		// With From(), the offset position becomes the start and the current position the end.
		// After a 0.3 second delay the slide takes 0.8 seconds, so it settles about 1.3 seconds
		// after enabling.
		top.transform.DOLocalMove (top.transform.localPosition + new Vector3 (0, 300, 0), 0.8f).From ().SetEase (Ease.OutQuad).Play ().SetDelay (0.3f);
		bottom.transform.DOLocalMove (bottom.transform.localPosition + new Vector3 (0, -300, 0), 0.8f).From ().SetEase (Ease.OutQuad).Play ().SetDelay (0.3f);
	}
}
