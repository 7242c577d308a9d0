/*
 * Main menu controller. It keeps the more-games badge in step with PanelPause.moreGameCount and
 * sends Play to either the Play scene or the level map. MoreGame opens the more-games panel when
 * it is loaded, and otherwise calls SystemPorting.OpenMore.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainScene : MonoBehaviour
{
    public GameObject moreGameGo;
    public Text moreGameText;

    void Awake()
    {
        // Subscribed in Awake, so the badge refreshes whenever onOpenMore fires.
        SystemPorting.onOpenMore += () =>
        {
			moreGameGo.SetActive(PanelPause.moreGameCount > 0);
			moreGameText.text = PanelPause.moreGameCount.ToString();
		};
    }

    void OnEnable()
    {
        moreGameGo.SetActive(PanelPause.moreGameCount > 0);
        moreGameText.text = PanelPause.moreGameCount.ToString();
    }

    public void PlayGame()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
		// The counter is incremented before the check, so only the first Play ever recorded goes
		// to the Play scene.
		PlayerPrefs.SetInt("PalyGameTimes", PlayerPrefs.GetInt("PalyGameTimes") + 1);
        if (PlayerPrefs.GetInt("PalyGameTimes") == 1)
        {
            SceneManager.instance.LoadScene(SceneType.Main, SceneType.Play);
        } else {
			SceneManager.instance.LoadScene(SceneType.Main, SceneType.Level);
        }
    }

    public void MoreGame()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        if (PanelMoreGame.isLoaded)
        {
            SystemPorting.SendStatisticsToAndroid("more_game_main_dialog_open");
            PanelManager.instance.EnterPanel(PanelType.MoreGame);
        } else {
            SystemPorting.OpenMore();
        }
        // Fires onOpenMore after either path, which refreshes this badge and the MenuButton badge.
        if (SystemPorting.onOpenMore != null)
        {
            SystemPorting.onOpenMore();
        }
    }
}
