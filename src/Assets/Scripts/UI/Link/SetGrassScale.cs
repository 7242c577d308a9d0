/*
 * Sets the scale once at Start, with x equal to scale on a 16:9 height-to-width screen and larger
 * on relatively wider screens.
 */
using UnityEngine;

public class SetGrassScale : MonoBehaviour {
    public float scale;
	void Start () {
        float x = scale * (16f / 9f) / ((float)Screen.height / (float)Screen.width);
        transform.localScale=new Vector3(x, scale, 1f);
	}
}
