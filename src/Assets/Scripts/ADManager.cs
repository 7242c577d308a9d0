/*
 * Creates and removes three prefab copies as children of this object, each at its own fixed local
 * position, and keeps one field per copy so it can be destroyed later. Awake publishes the static
 * instance and then passes false to each of SystemPorting's three Open calls.
 */
using UnityEngine;

public class ADManager : MonoBehaviour
{
    public static ADManager instance;
    public GameObject ADLeftPrefab;
    private GameObject ADLeft;
    public GameObject ADMidPrefab;
    private GameObject ADMid;
    public GameObject ADSmallPrefab;
    private GameObject ADSmall;

    private void Awake()
    {
        // Assigned before the SystemPorting calls below, so ADManager.instance is already set
        // while they run.
        instance = this;

        SystemPorting.OpenLeft(false);
        SystemPorting.OpenMid(false);
        SystemPorting.OpenSmall(false);
    }

    public void OpenLeft(bool open)
    {
        if (open)
        {
            ADLeft = Instantiate(ADLeftPrefab);
            ADLeft.transform.SetParent(transform);
            ADLeft.transform.localScale = Vector3.one;
            // Moving the copy to the end of the child list makes it draw over its siblings in
            // Unity UI.
            ADLeft.transform.SetAsLastSibling();
            ADLeft.transform.localPosition = new Vector3(-108, -399, 0);
        }
        else if (ADLeft != null)
        {
            // Closing with no open copy does nothing, and clearing the field after Destroy lets a
            // second close skip it.
            Destroy(ADLeft.gameObject);
            ADLeft = null;
        }
    }

    public void OpenMid(bool open)
    {
        if (open)
        {
            ADMid = Instantiate(ADMidPrefab);
            ADMid.transform.SetParent(transform);
            ADMid.transform.localScale = Vector3.one;
            ADMid.transform.SetAsLastSibling();
            ADMid.transform.localPosition = new Vector3(0, -521, 0);
        }
        else if (ADMid != null)
        {
            Destroy(ADMid.gameObject);
            ADMid = null;
        }
    }

    public void OpenSmall(bool open)
    {
        if (open)
        {
            ADSmall = Instantiate(ADSmallPrefab);
            ADSmall.transform.SetParent(transform);
            ADSmall.transform.localScale = Vector3.one;
            ADSmall.transform.SetAsLastSibling();
            ADSmall.transform.localPosition = new Vector3(0, -567, 0);
        }
        else if (ADSmall != null)
        {
            Destroy(ADSmall.gameObject);
            ADSmall = null;
        }
    }
}
