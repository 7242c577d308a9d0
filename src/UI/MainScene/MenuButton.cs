/*
 * Shows the more-games count badge when the count is positive and stage 8's status is false, and
 * refreshes it whenever onOpenMore fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{

    public GameObject count;
    public Text countValue;

    void Start()
    {
        ShowCount();
        SystemPorting.onOpenMore += ShowCount;
    }

    void ShowCount()
    {
        count.SetActive(PanelPause.moreGameCount > 0 && !DataManager.GetStageStatus(8));
        countValue.text = PanelPause.moreGameCount.ToString();
    }
}
