/*
 * Shared base for popup panels, giving each one the same entry, exit and pause behaviour. On the
 * first OnEnter, GetData caches the panel's first child and makes one tween sequence per button.
 * Each entry bounces that child in from zero scale, then brings the buttons in one after another
 * on staggered delays. OnExit and OnLoadScene finish those sequences so the buttons snap to their
 * final state. OnExit and OnLoadScene use panel and sequence, so OnEnter must have run at least
 * once before either is called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PanelBase : MonoBehaviour {
	
	protected CanvasGroup canvas;
	protected Transform panel;
	
	protected bool isGetData;
	
	protected Sequence[] sequence;
	
	public GameObject[] button;
	public GameObject[] particle;
	
	/// <summary>
	/// Runs once, lazily, from OnEnter. It takes child 0 as the animated panel and sizes the
	/// sequence array to match the button array.
	/// </summary>
	public virtual void GetData ()
	{
		isGetData = true;

		panel = transform.GetChild (0);
		
		sequence = new Sequence[button.Length];
	}
	
	public virtual void OnEnter ()
	{
		if (!isGetData) {
			GetData ();
		}
		
		if (canvas == null) {
			canvas = GetComponent<CanvasGroup> ();
		}

        // Finishing any running panel tween first keeps a half-played exit shrink from fighting
        // the new entry bounce.
        panel.DOComplete();
        panel.transform.localScale = Vector3.zero;
        // The bounce chain goes 0 → 1.1 → 0.95 → 1.03 → 1 → 1. Its steps take 0.3 + 0.28 + 0.17 +
        // 0.17 + 0.08 = 1.0 seconds in all.
        panel.transform.DOScale (Vector3.one * 1.1f, 0.3f).SetEase (Ease.InOutCubic).Play ().OnComplete (() => {
            panel.transform.DOScale(Vector3.one * 0.95f, 0.28f).SetEase(Ease.InOutCubic).Play().OnComplete(() =>
            {
                panel.transform.DOScale(Vector3.one * 1.03f, 0.17f).SetEase(Ease.InOutCubic).Play().OnComplete(() =>
                {
                    panel.transform.DOScale(Vector3.one,0.17f).SetEase(Ease.InOutCubic).Play().OnComplete(() =>
                    {
                        panel.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.InOutCubic).Play().OnComplete(() =>
                        {

                        });
                    });
                });
            });
        });
		
		gameObject.SetActive (true);
		
		for (int i = 0; i < button.Length; i++) {
			// Each button starts flattened on x only, then widens back to full width.
			button [i].transform.localScale = new Vector3 (0, 1, 1);
			Tween scale = button [i].transform.DOScale (new Vector3 (1, 1, 1), 0.25f).SetEase (Ease.InQuad);
			Tween shake = button [i].transform.DOPunchScale (new Vector3 (0.1f, 0, 0), 0.5f, 10, 1);
			
			// The button is copied to a local inside the loop so each callback resets its own
			// button, not the loop's last one.
			GameObject temp = button [i];
			
			Action callBack = delegate {
				temp.transform.localScale = Vector3.one;
			};
			
			sequence [i] = DOTween.Sequence ();
			// The stagger is 0.25 + 0.2 × i seconds, so buttons 0, 1 and 2 start at 0.25, 0.45 and
			// 0.65 seconds.
			sequence [i].AppendInterval (0.25f + 0.2f * i);
			sequence [i].Append (scale);
			sequence [i].Append (shake);
			sequence [i].OnComplete (() => {
				callBack ();
			});
			sequence [i].Play ();
		}
	}
	
	public virtual void OnExit ()
	{
		AudioManager.instance.PlaySound (SoundName.ButtonClick);
		panel.DOKill ();
		// Once the shrink ends, scale is set back to one before deactivating, so the panel rests
		// at full size while hidden.
		panel.DOScale (Vector3.zero, 0.5f).SetEase (Ease.InBack).Play ().OnComplete (() => {
			panel.transform.localScale = Vector3.one;
			gameObject.SetActive (false);
		});
		
		for (int i = 0; i < sequence.Length; i++) {
			sequence [i].Complete ();
		}
	}
	
	/// <summary>
	/// Pause and resume only toggle visibility and play no animation.
	/// </summary>
	public virtual void OnPause ()
	{
		gameObject.SetActive (false);
	}
	
	public virtual void OnResume ()
	{
		gameObject.SetActive (true);
	}

	public virtual void OnLoadScene ()
	{
		SystemPorting.OpenLeft (false);
		SystemPorting.OpenMid (false);
		SystemPorting.OpenSmall (false);

		panel.transform.localScale = Vector3.one;
		gameObject.SetActive (false);
		
		for (int i = 0; i < sequence.Length; i++) {
			sequence [i].Complete ();
		}
	}
}
