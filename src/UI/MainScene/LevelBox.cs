/*
 * Drives a reward box on the level map whose look depends on the status of stage index + 1 and on
 * the PlayerPrefs flag "Box" + index. OnEnable picks between the animated object and the plain
 * Image. ShowBox either passes the bonus array to the bonus panel and subscribes OpenBox to its
 * Exit event, or shows the opened sprite. OpenBox sets the flag, so later ShowBox calls take the
 * opened branch.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelBox : MonoBehaviour
{
    public int[] bonus;
    public int index;
    public Image image;
    public Sprite[] sprite;
    public GameObject ani;

    void OnEnable()
    {
        Ani();
    }

    void Ani()
    {
        // A true status shows the animated object in place of the Image, and a false status shows
        // the Image.
        if (DataManager.GetStageStatus(index + 1))
        {
            GetComponent<Image>().enabled = false;
            ani.SetActive(true);
        }
        else
        {
            ani.SetActive(false);
            GetComponent<Image>().enabled = true;
        }
    }

    public bool ShowBox()
    {
        var isOpenBox = false;
        // The result is true only when the status is false and the flag is still 0, so the caller
        // can expect the bonus panel to raise Exit.
        if (!DataManager.GetStageStatus(index + 1))
        {
            if (PlayerPrefs.GetInt("Box" + index) == 0)
            {
                CancelInvoke("Ani");
                PanelBoxBonusPanel.bonus = bonus;
                image.sprite = sprite[0];
                // OpenBox runs when the bonus panel raises Exit. It swaps to sprite 1 and stores
                // the flag.
                PanelBoxBonus.Exit += OpenBox;
                isOpenBox = true;
            }
            else
            {
                image.sprite = sprite[1];
                ani.SetActive(false);
                GetComponent<Image>().enabled = true;
            }
        }
        else
        {
            image.sprite = sprite[0];
        }
        image.SetNativeSize();
        return isOpenBox;
    }

    void OpenBox()
    {
        image.sprite = sprite[1];
        ani.SetActive(false);
        GetComponent<Image>().enabled = true;
        PlayerPrefs.SetInt("Box" + index, 1);
        image.SetNativeSize();
    }

    public void ShowBoxPanel()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelBoxInfo.levelIndex = index;
        PanelManager.instance.EnterPanel(PanelType.BoxInfo);
    }
}
