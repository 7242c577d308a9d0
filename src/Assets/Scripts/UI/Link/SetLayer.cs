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
        Renderer[] r = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < r.Length; i++)
        {
            r[i].sortingLayerName = layerName;
            r[i].sortingOrder = sortingOrder;
        }
    }
}
