/*
 * Button handler that plays the click sound and opens the video panel.
 */
using UnityEngine;

public class EnterVideo : MonoBehaviour {

	public void Enter()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Video);
    }
}
