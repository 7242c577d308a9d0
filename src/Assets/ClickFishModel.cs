/*
 * Opens the fish panel for whichever Fish the player clicks in the 3D scene, while the static
 * canClickFish flag allows it.
 */
using UnityEngine;

public class ClickFishModel : MonoBehaviour {
    public static bool canClickFish = true;
    public void Tip(int index)
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelFish.fishType = index;
        PanelManager.instance.EnterPanel(PanelType.Fish);
    }

    // Update is called once per frame
    void Update () {
		if(Input.GetMouseButtonDown(0)&& canClickFish)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only colliders are hit, and the Fish component is looked up only on the hit
            // transform, not on its parents.
            if(Physics.Raycast(ray,out hit))
            {
                if(hit.transform.GetComponent<Fish>()!=null)
                {
                    Tip(hit.transform.GetComponent<Fish>().fishType);
                }
            }
        }
	}
}
