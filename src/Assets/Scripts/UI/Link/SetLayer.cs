/*
 * Applies one sorting layer name and sorting order to the Renderers under this object at Start,
 * and again whenever SetLayerIndex is called.
 */
using UnityEngine;

public class SetLayer : MonoBehaviour {
    public string layerName;
    public int sortingOrder;
	void Start () 
    {
        SetLayerIndex();
	}
    public void SetLayerIndex()
    {
        // GetComponentsInChildren without includeInactive skips Renderers on inactive children, so
        // those keep their old sorting.
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].sortingLayerName = layerName;
            renderers[i].sortingOrder = sortingOrder;
        }
    }
}
