/*
 * Shows a hunger fraction as the fill amount of the slider image.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishHunger : MonoBehaviour {
    public Image slider;
    public void ShowHunger(float value)
    {
        slider.fillAmount = value;
    }
}
