/*
 * Button handler that plays the click sound and opens the daily panel.
 */
using UnityEngine;

public class EnterDaily : MonoBehaviour {

	public void Enter()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Daily);
    }
}
