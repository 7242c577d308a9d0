/*
 * Turns the current score into a progress bar fill and a star count of 0 to 3. The count is
 * written to GameManager at once. The bar then tweens toward the new fill, and on every tween
 * update it moves the glow and calls ShowStar with the fill reached so far. Stars therefore pop in
 * at the moment the bar passes each threshold, not at the moment the score changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class UI_StarSlider : MonoBehaviour {

	public GameObject[] star;
	public GameObject[] light;
	
	public Image slider;
	public GameObject sliderLight;
	
	public GameObject startPos;
	public GameObject endPos;

	Queue<Tween> sliderTween = new Queue<Tween>();
	
	public void Initialize ()
	{
		for (int i = 0; i < star.Length; i++) {
			star[i].SetActive (false);
		}
		slider.fillAmount = 0;
		sliderLight.SetActive (false);
	}
	
	public void ShowSlider(float currentSocre)
	{
		float fillAmout = 0;
		// The target score sits at 30% of the bar. For a target of 1000 the full bar is 3333.3, so
		// a score of 1000 gives 0.3 (one star). A score of 1800 gives 0.54 (two stars), and 2600
		// gives 0.78 (three stars).
		fillAmout = currentSocre / (GameManager.instance.targetScore * 10f / 3f);
		if (fillAmout < 0.3f)
		{
			GameManager.instance.currentStarCount = 0;
		}
		else if (fillAmout >= 0.3f && fillAmout < (162f / 300f))
		{
			GameManager.instance.currentStarCount = 1;
		}
		else if (fillAmout >= (162f / 300f) && fillAmout < (234f / 300f))
		{
			GameManager.instance.currentStarCount = 2;
		}
		else if (fillAmout >= (234f / 300f))
		{
			GameManager.instance.currentStarCount = 3;
		}
		
		// Duration is ten times the change in fill, capped at 0.6 seconds. A step from 0.20 to
		// 0.25 takes 0.5 seconds; a step from 0.2 to 0.5 would take 3 seconds, so it is cut to
		// 0.6.
		float duetime = Mathf.Abs(slider.fillAmount - fillAmout) * 10;
		if (duetime > 0.6f)
		{
			duetime = 0.6f;
		}
		// Killing the running fill tween makes the new one start from wherever the bar is now.
		slider.DOKill();
		slider.DOFillAmount (fillAmout, duetime).SetEase(Ease.Linear).Play().OnUpdate (() => {
			// The glow is hidden near either end of the bar. Between those ends it slides linearly
			// between the start and end markers according to the fill.
			sliderLight.SetActive (slider.fillAmount > 0.03f && slider.fillAmount < 0.97f);
			sliderLight.transform.localPosition = Vector3.Lerp (startPos.transform.localPosition, endPos.transform.localPosition, slider.fillAmount);
			ShowStar (slider.fillAmount);
		});
	}
	
	/// <summary>
	/// Uses the same thresholds as ShowSlider. A star animates and plays a sound only when it is
	/// still inactive. Lower stars are switched on without animation, so a jump straight past a
	/// threshold still shows them. Stars above the current band are hidden.
	/// </summary>
	void ShowStar (float fillAmount)
	{
		if (fillAmount < 0.3f) {
			star [0].SetActive (false);
			star [1].SetActive (false);
			star [2].SetActive (false);
			
			light[0].SetActive(false);
			light[1].SetActive(false);
			light[2].SetActive(false);
		} else if (fillAmount >= 0.3f && fillAmount < (162f / 300f)) {
			if (!star [0].activeSelf) {
				star [0].transform.DOKill ();
				// The star drops from 3× to normal scale in 0.3 seconds, then punches.
				star [0].transform.localScale = Vector3.one * 3;
				star [0].transform.DOScale (Vector3.one, 0.3f).SetEase(Ease.InQuad).Play ().OnComplete (() => {
					star [0].transform.DOPunchScale (Vector3.one * 0.1f, 0.5f, 10, 1).Play();
				});
				star [0].SetActive (true);
				AudioManager.instance.PlaySound (SoundName.PlayStar);
				
				light[0].SetActive(true);
				light[0].transform.DOKill();
				light[0].transform.localScale = Vector3.one * 0.1f;
				// The light spins -360° while growing to 1.5× over 1.15 seconds. It then spins
				// +360° while shrinking to zero, about 2.3 seconds in all.
				light[0].transform.DOLocalRotate(new Vector3(0, 0, -360), 1.15f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).Play();
				light[0].transform.DOScale(Vector3.one * 1.5f, 1.15f).SetEase(Ease.Linear).Play().OnComplete(() => {
					light[0].transform.DOLocalRotate(new Vector3(0, 0, 360), 1.15f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).Play();
					light[0].transform.DOScale(Vector3.one * 0, 1.15f).SetEase(Ease.Linear).Play();
				});
			}
			star [1].SetActive (false);
			star [2].SetActive (false);
			
			light[1].SetActive(false);
			light[2].SetActive(false);
		} else if (fillAmount >= (162f / 300f) && fillAmount < (234f / 300f)) {
			star [0].SetActive (true);
			if (!star [1].activeSelf) {
				star [1].transform.DOKill ();
				star [1].transform.localScale = Vector3.one * 3;
				star [1].transform.DOScale (Vector3.one, 0.3f).SetEase(Ease.InQuad).Play ().OnComplete (() => {
					star [1].transform.DOPunchScale (Vector3.one * 0.1f, 0.5f, 10, 1).Play();
				});
				star [1].SetActive (true);
				AudioManager.instance.PlaySound (SoundName.PlayStar);
				
				light[1].SetActive(true);
				light[1].transform.DOLocalRotate(new Vector3(0, 0, -360), 1.15f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).Play();
				light[1].transform.DOScale(Vector3.one * 1.5f, 1.15f).SetEase(Ease.Linear).Play().OnComplete(() => {
					light[1].transform.DOLocalRotate(new Vector3(0, 0, 360), 1.15f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).Play();
					light[1].transform.DOScale(Vector3.one * 0, 1.15f).SetEase(Ease.Linear).Play();
				});
			}
			star [2].SetActive (false);
			
			light[2].SetActive(false);
		} else if (fillAmount >= (234f / 300f)) {
			star [0].SetActive (true);
			star [1].SetActive (true);
			if (!star [2].activeSelf) {
				star [2].SetActive (true);
				
				star [2].transform.DOKill ();
				star [2].transform.localScale = Vector3.one * 3;
				star [2].transform.DOScale (Vector3.one, 0.3f).SetEase(Ease.InQuad).Play ().OnComplete (() => {
					star [2].transform.DOPunchScale (Vector3.one * 0.1f, 0.5f, 10, 1).Play();
				});
				AudioManager.instance.PlaySound (SoundName.PlayStar);
				
				light[2].SetActive(true);
				light[2].transform.DOLocalRotate(new Vector3(0, 0, -360), 1.15f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).Play();
				light[2].transform.DOScale(Vector3.one * 1.5f, 1.15f).SetEase(Ease.Linear).Play().OnComplete(() => {
					light[2].transform.DOLocalRotate(new Vector3(0, 0, 360), 1.15f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).Play();
					light[2].transform.DOScale(Vector3.one * 0, 1.15f).SetEase(Ease.Linear).Play();
				});
			}
		}
	}
	
	/// <summary>
	/// Hides the stars and empties the bar with no animation. Killing the fill tween first stops a
	/// pending update from re-showing stars.
	/// </summary>
	public void ResetData ()
	{
		for (int i = 0; i < star.Length; i++) {
			star[i].SetActive (false);
		}
		slider.DOKill();
		slider.fillAmount = 0;
		sliderTween.Clear();
	}
}
