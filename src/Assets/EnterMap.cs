/*
 * Button handler that plays the click sound and opens the map panel.
 */
using UnityEngine;

public class EnterMap : MonoBehaviour {

	public void Enter()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Map);
    }
}
