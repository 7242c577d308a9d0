/*
 * Hides the object, places it at x = 500 and builds a move to x = 270 that shows it when it
 * starts.
 */
using UnityEngine;
using DG.Tweening;

public class UI_SaveArea : MonoBehaviour {

	internal Tween ani;
	
	public void Initialize ()
	{
		gameObject.SetActive (false);
		transform.localPosition = new Vector3 (500, transform.localPosition.y, 0);
		// The tween is kept in ani, and only the x coordinate changes, so y stays as set.
		ani = transform.DOLocalMoveX (270, 0.5f).SetEase (Ease.InOutQuad).OnStart (() => {
			gameObject.SetActive (true);
		}).OnComplete (() => {
			gameObject.SetActive (true);
		});
	}
	
	public void ResetData ()
	{
		gameObject.SetActive (false);
	}
}
