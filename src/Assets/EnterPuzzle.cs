/*
 * Button handler that plays the click sound and opens the puzzle panel.
 */
using UnityEngine;

public class EnterPuzzle : MonoBehaviour {

	public void Enter()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Puzzle);
    }
}
