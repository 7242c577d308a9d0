/*
 * Shows the rating icon when stage status 9 is false and both the Rate and RateIcon preferences
 * are still 0. Otherwise the icon is hidden and goodIcon moves up to y = 150. The check runs on
 * enable and again on each PanelRate.OnRate event, which is subscribed only while the object is
 * enabled.
 */
using UnityEngine;

public class GoodIcon : MonoBehaviour
{
    public GameObject icon;
    public GameObject goodIcon;

    private void OnEnable()
    {
        ShowIcon();
        PanelRate.OnRate += ShowIcon;
    }

    private void OnDisable()
    {
        PanelRate.OnRate -= ShowIcon;
    }

    private void ShowIcon()
    {
        if (!DataManager.GetStageStatus(9) && PlayerPrefs.GetInt("Rate") == 0 && PlayerPrefs.GetInt("RateIcon")==0)
        {
            icon.SetActive(true);
            goodIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
        }
        else
        {
            icon.SetActive(false);
            goodIcon.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 150, 0);
        }
    }

    public void Rate()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Rate);
    }
}
