/*
 * Runs the pause menu: on entry it slides the panel and its buttons in, shows the buttons for the
 * current scene, and refreshes the language flag, the music and sound switches, the more-games
 * badge and a rotating ad slot. LoadUrl is a coroutine that fetches an ad list from a fixed
 * address. For each ad it takes the image from a local PNG cache, or downloads and caches it, then
 * orders the ads by how often each was opened. ShowAD shows one ad and moves to the next at most
 * once a minute, timed by four PlayerPrefs keys. GetData must run before the entry animation,
 * since it caches the rest positions that OnEnter and OnExit restore.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.IO;

public class PanelPause : PanelBase
{
    private string urlString = "http://ads.example/left_ad/left_ad.php?id=1&lang=en";

    /// <summary>
    /// Rest positions of each entry in button, captured once in GetData. OnEnter resets the buttons
    /// to these before animating, so repeated openings don't drift.
    /// </summary>
    private Vector3[] originalPos;
    private Vector3 panelOriginalPos;
    public GameObject moreGameGo;
    public Text moreGameText;
    /// <summary>
    /// Count shown on the more-games badge. It is static, so every instance shares it, and the
    /// badge is hidden when it is 0 or less.
    /// </summary>
    public static int moreGameCount;

    public Image adImage;
    /// <summary>
    /// Set true by LoadUrl only once at least one ad image was loaded. ShowAD and ChangeIndex show
    /// or rotate nothing while it is false.
    /// </summary>
    public bool isLoaded;
    public List<Sprite> ADSprite;
    /// <summary>
    /// Parallel to ADSprite: the trimmed entry text for each ad. It is both the PlayerPrefs key for
    /// that ad's open count and the address OpenAD opens.
    /// </summary>
    public List<string> ADText;
    /// <summary>
    /// Position in the ad lists, kept only in memory. ChangeIndex advances it and ShowAD wraps it
    /// back to 0.
    /// </summary>
    internal int showIndex = 0;
    public GameObject AdGo;
    /// <summary>
    /// Index of the ad currently on screen, so OpenAD acts on the ad the player saw.
    /// </summary>
    int linkIndex = 0;

    public GameObject buttonMainMenu;
    public GameObject buttonQiutLevel;
    public GameObject buttonQiutGame;
    public GameObject buttonResume;
    public GameObject buttonMoreGame;

    public GameObject backToMap;
    public GameObject backToGame;
    public GameObject backToMain;

    public Image languageImag;
    public Sprite[] languageSprite;

    public GameObject musicOn;
    public GameObject musicOff;
    public GameObject soundOn;
    public GameObject soundOff;

    public override void GetData()
    {
        // Seeds the rotation timestamp with the current time, so the first ad stays for at least a
        // minute. ChangeIndex compares against these four keys.
        PlayerPrefs.SetInt("PauseADDay", DateTime.Now.DayOfYear);
        PlayerPrefs.SetInt("PauseADHour", DateTime.Now.Hour);
        PlayerPrefs.SetInt("PauseADMin", DateTime.Now.Minute);
        PlayerPrefs.SetInt("PauseADSec", DateTime.Now.Second);
        base.GetData();
        // sequence is indexed by the same i in OnEnter, so it needs at least button.Length slots.
        originalPos = new Vector3[button.Length];
        for (int i = 0; i < originalPos.Length; i++)
        {
            originalPos[i] = button[i].transform.localPosition;
        }
        panelOriginalPos = panel.transform.localPosition;
        // Subscribes to static events, and each call adds the handlers again. OnEnter calls this
        // only while isGetData is false.
        DataManager.OnChangeLanguage += ShowLanguage;
        SystemPorting.onOpenMore += ShowMoreGame;
        
    }
    public override void OnEnter()
    {
        SystemPorting.OpenLeft(true);
        // GetData has to run before the position reset below, which reads originalPos.
        if (!isGetData) GetData();
        ShowButton();
        ShowSwitch();
        if (canvas == null) canvas = GetComponent<CanvasGroup>();
        // Everything is reset to rest first because the From() tweens animate from an offset to
        // the current position. A panel left mid-animation would otherwise settle in the wrong
        // place.
        for (int i = 0; i < originalPos.Length; i++)
        {
            button[i].transform.localPosition = originalPos[i];
        }
        panel.transform.localPosition = panelOriginalPos;
        // From() makes the panel start at local x -800 and slide to its rest position in 0.5 s.
        panel.DOLocalMoveX(-800, 0.5f).SetEase(Ease.InOutQuad).From().Play().OnComplete(delegate ()
         {

         });
        gameObject.SetActive(true);
        for (int i = 0; i < button.Length; i++)
        {
            // Each button slides in from 500 units left of its rest position in 0.4 s.
            Tween tempTween = button[i].transform.DOLocalMove(originalPos[i] + new Vector3(-500f, 0, 0), 0.4f).From().SetEase(Ease.InOutQuad);
            GameObject temp = button[i];
            Vector3 temOriPos = originalPos[i];
            // Snaps the button to its exact rest position when its sequence ends, including when
            // OnExit completes it early.
            Action callBack = delegate ()
            {
                temp.transform.localPosition = temOriPos;
            };
            sequence[i] = DOTween.Sequence();
            // Staggered start: buttons 0 and 1 wait 0.2 s and each later one waits 0.1 s more. For
            // example, i = 3 waits 0.2 + 0.1 * 2 = 0.4 s.
            sequence[i].AppendInterval(0.2f + 0.1f * (i<2?0:i-1));
            sequence[i].Append(tempTween).OnComplete(delegate () { callBack(); });
            sequence[i].Play();
        }
        ShowLanguage();
        ShowMoreGame();
        ShowAD();
    }
    /// <summary>
    /// Expects the response as '*'-separated pairs: an even-indexed entry whose text after '=' is
    /// an id, followed by the image address. For example, 'a=x*img1*b=y*img2' gives pairs (0,1) and
    /// (2,3). A trailing unpaired entry is ignored because the loop runs Length / 2 times.
    /// </summary>
    public IEnumerator LoadUrl()
    {
        // Cleared first, so an OnEnter during the reload hides the ad slot while the lists are
        // rebuilt.
        isLoaded = false;
        WWW www = new WWW(urlString);
        yield return www;
        string[] returnText = www.text.Split('*');
        ADSprite = new List<Sprite>();
        ADText = new List<string>();
        for (int i = 1; i <= returnText.Length / 2; i++)
        {
            // Entries whose id equals this fixed value are skipped. Every even entry needs an '='
            // for Split('=')[1] to index.
            if (returnText[i * 2 - 2].Split('=')[1] != "solitaire.pirates.game.free")
            {
                Texture2D texture = null;
                // Looks in persistentDataPath for a cached copy named after the id plus
                // 'Pause.png'. GetFileName drops any path parts of the id.
                WWW loadLoaclTextrue = new WWW("file:///" + Path.Combine(Application.persistentDataPath, Path.GetFileName(returnText[i * 2 - 2].Split('=')[1] + "Pause.png")));
                yield return loadLoaclTextrue;
                bool isLoadTextrue = true;
                if (loadLoaclTextrue.error == null)
                {
                    texture = loadLoaclTextrue.texture;
                }
                else
                {
                    // Cache miss: downloads from the paired address and writes the image as PNG,
                    // so later runs load it locally.
                    WWW textruePath = new WWW(returnText[i * 2 - 1]);
                    yield return textruePath;
                    if (textruePath.error == null)
                    {
                        texture = textruePath.texture;
                        string savePath = Path.Combine(Application.persistentDataPath, Path.GetFileName(returnText[i * 2 - 2].Split('=')[1] + "Pause.png"));
                        byte[] bytes = texture.EncodeToPNG();
                        File.WriteAllBytes(savePath, bytes);
                    }
                    else
                    {
                        // Both sources failed, so this ad is dropped and the two lists stay
                        // aligned.
                        isLoadTextrue = false;
                    }
                }
                if (isLoadTextrue)
                {
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                    ADSprite.Add(sprite);
                    ADText.Add(returnText[i * 2 - 2].Trim());
                }
            }
        }
        // Exchange pass over every pair (i, j) that swaps when the open count under ADText[i] is
        // below the count under ADText[j]. This leaves ascending order, so the least-opened ads
        // come first. Unset counts read as 0, and both lists swap together to stay parallel.
        for (int i = 0; i < ADSprite.Count; i++)
        {
            for (int j = 0; j < ADSprite.Count; j++)
            {
                if (PlayerPrefs.GetInt(ADText[i]) < PlayerPrefs.GetInt(ADText[j]))
                {
                    Sprite tempADSprite = ADSprite[i];
                    string tempADText = ADText[i];

                    ADSprite[i] = ADSprite[j];
                    ADText[i] = ADText[j];

                    ADSprite[j] = tempADSprite;
                    ADText[j] = tempADText;
                }
            }
        }

        if (ADSprite.Count > 0) isLoaded = true;
    }

    void ChangeIndex()
    {
        // Seconds since the stored timestamp: whole days from GetPassDay plus signed hour, minute
        // and second differences, which can be negative. For example, on the same day with a day
        // term of 0, 10:59:30 to 11:00:10 gives 3600 - 3540 - 20 = 40, so no rotation yet.
        int passSec = DataManager.GetPassDay(PlayerPrefs.GetInt("PauseADDay")) * 3600 * 24
            + (DateTime.Now.Hour - PlayerPrefs.GetInt("PauseADHour")) * 3600
            + (DateTime.Now.Minute - PlayerPrefs.GetInt("PauseADMin")) * 60
            + (DateTime.Now.Second - PlayerPrefs.GetInt("PauseADSec"));
        // Advances only when ads exist, GetStageStatus(8) is false and at least 60 s have passed,
        // then restarts the timer. ShowAD wraps the index.
        if (isLoaded && !DataManager.GetStageStatus(8) && passSec >= 60)
        {
            PlayerPrefs.SetInt("PauseADDay", DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt("PauseADHour", DateTime.Now.Hour);
            PlayerPrefs.SetInt("PauseADMin", DateTime.Now.Minute);
            PlayerPrefs.SetInt("PauseADSec", DateTime.Now.Second);
            showIndex++;
        }
    }
    /// <summary>
    /// Only OnEnter calls this, so the ad can change only when the pause panel opens.
    /// </summary>
    void ShowAD()
    {
        ChangeIndex();
        AdGo.SetActive(isLoaded && !DataManager.GetStageStatus(8));
        if (isLoaded && !DataManager.GetStageStatus(8))
        {
            // Wraps to the first ad, e.g. with 3 ads index 3 becomes 0. This also covers a list
            // that shrank after a reload.
            if (showIndex >= ADSprite.Count)
            {
                showIndex = 0;
            }
            if (showIndex < ADSprite.Count)
            {
                linkIndex = showIndex;
                adImage.sprite = ADSprite[showIndex];
            }
            else
            {
                Debug.Log("广告加载失败");
            }
        }
    }
    public void OpenAD()
    {
        // Increments the shown ad's open count, which feeds the ordering in LoadUrl, then opens
        // its entry text as an address.
        PlayerPrefs.SetInt(ADText[linkIndex], PlayerPrefs.GetInt(ADText[linkIndex]) + 1);
        Application.OpenURL(ADText[linkIndex]);
    }
    /// <summary>
    /// Also subscribed to SystemPorting.onOpenMore in GetData, so the badge refreshes whenever more
    /// games is opened.
    /// </summary>
    public  void ShowMoreGame()
    {
        moreGameText.text = moreGameCount.ToString();
        moreGameGo.SetActive(moreGameCount > 0);
    }
    public override void OnExit()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // Slides the panel 800 units left in 0.25 s, then moves it back and deactivates the
        // object, so the next OnEnter starts at rest.
        panel.DOLocalMoveX(panel.transform.localPosition.x - 800, 0.25f).SetEase(Ease.Linear).Play().OnComplete(delegate ()
        {
            panel.transform.localPosition += new Vector3(800, 0, 0);
            gameObject.SetActive(false);
        });

        // Finishes any button entry sequence still running, which fires their callbacks and snaps
        // the buttons to rest.
        foreach (var item in sequence)
        {
            item.Complete();
        }
    }
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
    void ShowButton()
    {
        // Level, Play and Main scenes each show one item of each trio; any other scene type shows
        // none of them.
        buttonMainMenu.SetActive(SceneManager.instance.nowScene == SceneType.Level);
        buttonQiutLevel.SetActive(SceneManager.instance.nowScene == SceneType.Play);
        buttonQiutGame.SetActive(SceneManager.instance.nowScene == SceneType.Main);

        backToMap.SetActive(SceneManager.instance.nowScene == SceneType.Level);
        backToGame.SetActive(SceneManager.instance.nowScene == SceneType.Play);
        backToMain.SetActive(SceneManager.instance.nowScene == SceneType.Main);
        buttonMoreGame.SetActive(!DataManager.GetStageStatus(8));
    }
    void ShowLanguage()
    {
        // The saved choice takes priority. languageSprite needs 16 entries, indices 0 to 15.
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":
                languageImag.sprite = languageSprite[0];
                break;
            case "Spanish":
                languageImag.sprite = languageSprite[1];
                break;
            case "Portuguese":
                languageImag.sprite = languageSprite[2];
                break;
            case "Arabic":
                languageImag.sprite = languageSprite[3];
                break;
            case "French":
                languageImag.sprite = languageSprite[4];
                break;
            case "Japanese":
                languageImag.sprite = languageSprite[5];
                break;
            case "German":
                languageImag.sprite = languageSprite[6];
                break;
            case "Korean":
                languageImag.sprite = languageSprite[7];
                break;
            case "Indian":
                languageImag.sprite = languageSprite[8];
                break;
            case "Chinese":
                languageImag.sprite = languageSprite[9];
                break;
            case "Russian":
                languageImag.sprite = languageSprite[10];
                break;
            case "Italian":
                languageImag.sprite = languageSprite[11];
             break;
            case "Indonesian":
                languageImag.sprite = languageSprite[12];
                break;
            case "Turkish":
                languageImag.sprite = languageSprite[13];
                break;
            case "Dutch":
                languageImag.sprite = languageSprite[14];
                break;
            case "Swedish":
                languageImag.sprite = languageSprite[15];
                break;
            default:
                // With no matching saved choice it falls back to the device language. Only
                // ChineseTraditional maps to index 9; any other language, ChineseSimplified
                // included, shows index 0.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish:
                        languageImag.sprite = languageSprite[1];
                        break;
                    case SystemLanguage.Portuguese:
                        languageImag.sprite = languageSprite[2];
                        break;
                    case SystemLanguage.Arabic:
                        languageImag.sprite = languageSprite[3];
                        break;
                    case SystemLanguage.French:
                        languageImag.sprite = languageSprite[4];
                        break;
                    case SystemLanguage.Japanese:
                        languageImag.sprite = languageSprite[5];
                        break;
                    case SystemLanguage.German:
                        languageImag.sprite = languageSprite[6];
                        break;
                    case SystemLanguage.Korean:
                        languageImag.sprite = languageSprite[7];
                        break;
                    case SystemLanguage.ChineseTraditional:
                        languageImag.sprite = languageSprite[9];
                        break;
                    case SystemLanguage.Russian:
                        languageImag.sprite = languageSprite[10];
                        break;
                    case SystemLanguage.Italian:
                        languageImag.sprite = languageSprite[11];
                        break;
                    case SystemLanguage.Indonesian:
                        languageImag.sprite = languageSprite[12];
                        break;
                    case SystemLanguage.Turkish:
                        languageImag.sprite = languageSprite[13];
                        break;
                    case SystemLanguage.Dutch:
                        languageImag.sprite = languageSprite[14];
                        break;
                    case SystemLanguage.Swedish:
                        languageImag.sprite = languageSprite[15];
                        break;
                    default:
                        languageImag.sprite = languageSprite[0];
                        break;
                }
                break;
        }
    }
    public void ChangeMusicVolume(bool on)
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // Stored as exactly 1 or 0 to match the == 1f test in ShowSwitch.
        PlayerPrefs.SetFloat("Music", on ? 1f : 0f);
        AudioManager.instance.ChangeBGMVolume();
        ShowSwitch(); 
    }
    public void ChangeSoundVolume(bool on)
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PlayerPrefs.SetFloat("Sound", on ? 1f : 0f);
        ShowSwitch();
    }
    public void ShowSwitch()
    {
        // An unset key reads as 1, so both switches show on by default.
        musicOn.SetActive(PlayerPrefs.GetFloat("Music", 1f) == 1f ? true : false);
        musicOff.SetActive(PlayerPrefs.GetFloat("Music", 1f) == 1f ? false : true);
        soundOn.SetActive(PlayerPrefs.GetFloat("Sound", 1f) == 1f ? true : false);
        soundOff.SetActive(PlayerPrefs.GetFloat("Sound", 1f) == 1f ? false : true);
    }
    public void HelpHints()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Help);
    }
    public void Language()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Language);
    }
    public void MainMenu()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Level, SceneType.Main);
    }
    public void QiutLevel()
    {
        // Closes this panel before opening the confirmation panel.
        PanelManager.instance.ExitPanel();
        PanelManager.instance.EnterPanel(PanelType.QuitLevel);
    }
    public void QiutGame()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // Opens the download panel when it has content loaded and GetStageStatus(8) is false.
        // Otherwise it asks SystemPorting for its exit dialog.
        if (PanelDownload.isLoaded && !DataManager.GetStageStatus(8))
        {
            PanelManager.instance.EnterPanel(PanelType.Download);
        }
        else
        {
            SystemPorting.OpenExitDialog();
        }
    }
    public void Resume()
    {
        Exit();
    }
    public void MoreGame()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);

        // With the in-game list loaded, it logs an event named for the current scene (none for
        // Fish or other scenes) and opens the panel. Otherwise it defers to
        // SystemPorting.OpenMore.
        if (PanelMoreGame.isLoaded)
        {
            switch (SceneManager.instance.nowScene)
            {
                case SceneType.Main:
                    SystemPorting.SendStatisticsToAndroid("more_game_main_menu_dialog_open");
                    break;
                case SceneType.Level:
                    SystemPorting.SendStatisticsToAndroid("more_game_level_menu_dialog_open");
                    break;
                case SceneType.Play:
                    SystemPorting.SendStatisticsToAndroid("more_game_game_menu_dialog_open");
                    break;
                case SceneType.Fish:
                    break;
                default:
                    break;
            }
            PanelManager.instance.EnterPanel(PanelType.MoreGame);
        }
        else
        {
            SystemPorting.OpenMore();
        }
        // Raises onOpenMore on both paths; ShowMoreGame is a subscriber, so the badge refreshes.
        if (SystemPorting.onOpenMore != null)
            SystemPorting.onOpenMore();
    }
}
