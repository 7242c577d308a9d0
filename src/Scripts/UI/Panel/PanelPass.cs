/*
 * Runs the level-complete panel. OnEnter flags the rating prompt on set stages, picks the gold or
 * plain share button from saved flags, reports the win once, and tries a full-screen ad. It then
 * plays a bounce on the panel and a delayed pop-in on the two buttons and calls Initialize.
 * Initialize saves the stage's score and stars and starts two coroutines: one reveals the earned
 * stars with particle bursts, the other counts the score up. OnPause clears canShowParicle, which
 * stops any bursts still pending.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

public class PanelPass : PanelBase
{

    public GameObject exit;
    public GameObject cantClickPanel;

    public GameObject normalShare;
    public GameObject goldShare;

    /// <summary>
    /// Entries are indexed by star position. Initialize also indexes particle[i] for every entry of
    /// star, so particle needs at least star.Length items, and effect needs one per earned star.
    /// </summary>
    public GameObject[] star, effect;

    /// <summary>
    /// font[0] is used for every language except "Indian", which switches to font[1].
    /// </summary>
    public Font[] font;

    public Text scoreText;

    #region 生命周期

    /// <summary>
    /// Set true on every entry and false in OnPause. ShowStarParticle reads it again on each pass,
    /// so a pause partway through hides the bursts still to come.
    /// </summary>
    private bool canShowParicle = false;

    public override void OnEnter()
    {
        #region 评价
        
        // PlayerPrefs.GetInt returns 0 for a missing key, so the rating flag is raised on these
        // stages until something stores a nonzero "Rate".
        if ((DataManager.stage == 12 ||
        DataManager.stage == 21 ||
        DataManager.stage == 32 ||
        DataManager.stage == 45 ||
        DataManager.stage == 54) &&
        PlayerPrefs.GetInt("Rate") == 0)
        {
            LevelButtonManager.isRate = true;
        }

        #endregion

        SystemPorting.OpenSmall(true);
        SystemPorting.SendStatisticsToAndroid("win_dialog_open");
        AudioManager.instance.PlaySound(SoundName.Pass);
        #region 分享
        // ShareGold 1 means the share reward has been taken. The first win of stage 30, 60, 90 or
        // 120 resets it to 0 and sets that stage's own flag, so the gold button returns once per
        // milestone. Example: gold taken at stage 15, then stage 30 is won for the first time:
        // ShareGold goes back to 0 and ShareGold30 becomes 1.
        if (PlayerPrefs.GetInt("ShareGold") == 1)
        {
            if (DataManager.stage == 30 &&
            PlayerPrefs.GetInt("ShareGold30") == 0)
            {
                PlayerPrefs.SetInt("ShareGold", 0);
                PlayerPrefs.SetInt("ShareGold30", 1);
            }
            if (DataManager.stage == 60 &&
            PlayerPrefs.GetInt("ShareGold60") == 0)
            {
                PlayerPrefs.SetInt("ShareGold", 0);
                PlayerPrefs.SetInt("ShareGold60", 1);
            }
            if (DataManager.stage == 90 &&
            PlayerPrefs.GetInt("ShareGold90") == 0)
            {
                PlayerPrefs.SetInt("ShareGold", 0);
                PlayerPrefs.SetInt("ShareGold90", 1);
            }
            if (DataManager.stage == 120 &&
            PlayerPrefs.GetInt("ShareGold120") == 0)
            {
                PlayerPrefs.SetInt("ShareGold", 0);
                PlayerPrefs.SetInt("ShareGold120", 1);
            }
        }
        // Below stage 10 the plain share button always shows, even if the reward was never taken.
        if (DataManager.stage >= 10 &&
            PlayerPrefs.GetInt("ShareGold") == 0)
        {
            normalShare.SetActive(false);
            goldShare.SetActive(true);
        }
        else
        {
            normalShare.SetActive(true);
            goldShare.SetActive(false);
        }
        #endregion

        #region 统计
        // WinStage is reported only while isEndGame is false; setting it first stops a second
        // OnEnter from reporting the same win again.
        if (!DataManager.isEndGame)
        {
            DataManager.isEndGame = true;
            SystemPorting.WinStage(DataManager.stage);
        }
        #endregion

        #region 广告
        // Any exception from the ad call is swallowed, so the panel setup below still runs.
        try
        {
            SystemPorting.OpenFullScreenAd();
        }
        catch
        {

        }
        #endregion

        if (!isGetData)
        {
            GetData();
        }

        if (canvas == null)
        {
            canvas = GetComponent<CanvasGroup>();
        }

        // DOComplete finishes any tween still running on the panel before its scale is set to
        // zero, so an old tween cannot overwrite the new start.
        panel.DOComplete();
        panel.transform.localScale = Vector3.zero;
        // The chained overshoot runs 0 → 1.1 (0.3s) → 0.95 (0.28s) → 1.03 (0.17s) → 1 (0.17s),
        // then holds at 1 for 0.08s, about 1s in total.
        panel.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.InOutCubic).Play().OnComplete(
            () =>
            {
                panel.transform.DOScale(Vector3.one * 0.95f, 0.28f).SetEase(Ease.InOutCubic).Play().OnComplete(
                    () =>
                    {
                        panel.transform.DOScale(Vector3.one * 1.03f, 0.17f).SetEase(Ease.InOutCubic).Play().OnComplete(
                            () =>
                            {
                                panel.transform.DOScale(Vector3.one, 0.17f).SetEase(Ease.InOutCubic).Play().OnComplete(
                                    () =>
                                    {
                                        panel.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.InOutCubic).Play().OnComplete(
                                            () =>
                                            {
                                            }
                                        );
                                    }
                                );
                            }
                        );
                    }
                );
            }
        );


        gameObject.SetActive(true);

        // DOKill stops the endless yoyo left by an earlier entry; without it the old loop would
        // keep scaling the button after the reset to zero. Each button grows in after a 2s delay,
        // over 0.5s, then punches for 0.5s.
        button[0].transform.DOKill();
        button[0].transform.localScale = new Vector3(0, 0, 0);
        button[0].transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(2).SetEase(Ease.InQuad).Play().OnComplete(
            () =>
            {
                button[0].transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0), 0.5f, 10, 1).Play().OnComplete(
                    () =>
                    {
                        // This button keeps pulsing only on stages 10, 16, 22 and so on. Example:
                        // stage 22 gives (22-10)%6 = 0, so it loops; stage 23 gives 1, so it stays
                        // still.
                        if (DataManager.stage >= 10 &&
                        (DataManager.stage - 10) % 6 == 0)
                        {
                            button[0].transform.DOScale(new Vector3(1.05f, 0.95f, 1), 0.5f).SetEase(Ease.Linear).Play().SetLoops(-1, LoopType.Yoyo);
                        }
                    }
                );
            }
        );

        button[1].transform.DOKill();
        button[1].transform.localScale = new Vector3(0, 0, 0);
        button[1].transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(2).SetEase(Ease.InQuad).Play().OnComplete(
            () =>
            {
                button[1].transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0), 0.5f, 10, 1).Play().OnComplete(
                    () =>
                    {
                        // The second button always pulses after its pop-in. SetLoops(-1) repeats
                        // until the DOKill on the next entry.
                        button[1].transform.DOScale(new Vector3(1.05f, 0.95f, 1), 0.5f).SetEase(Ease.Linear).Play().SetLoops(-1, LoopType.Yoyo);
                    }
                );
            }
        );
        Initialize();
        canShowParicle = true;
        // The previous run left each effect at scale 1.5 and alpha 0. Resetting to zero scale,
        // full alpha and inactive lets ShowStarParticle's grow-and-fade start fresh.
        for (int i = 0; i < effect.Length; i++)
        {
            effect[i].transform.localScale = Vector3.zero;
            effect[i].GetComponent<Image>().color = new Color(1, 1, 1, 1);
            effect[i].SetActive(false);
        }
    }

    #endregion

    /// <summary>
    /// 初始化
    /// </summary>
    void Initialize()
    {
        DataManager.SetStageScore(DataManager.stage, GameManager.instance.currentScore);
        DataManager.SetStageStars(DataManager.stage, GameManager.instance.currentStarCount);

        #region 思考事件统计
        // The status is read before the next statement sets it to false, so the counter grows only
        // on a win that still finds it true.
        if (DataManager.GetStageStatus(DataManager.stage + 1))
        {
            PlayerPrefs.SetInt("ThougthNewLevel", PlayerPrefs.GetInt("ThougthNewLevel") + 1);
        }
        #endregion

        DataManager.SetStageStatus(DataManager.stage + 1, false);

        // The exit button is hidden on stages 0–2.
        exit.SetActive(DataManager.stage >= 3);

        for (int i = 0; i < star.Length; i++)
        {
            star[i].SetActive(false);
            particle[i].SetActive(false);
        }

        // Shows 0 right away so the label holds no old value during ShowScore's 0.5s wait.
        Showscore(0);

        StartCoroutine(ShowStar());
        StartCoroutine(ShowScore());
    }

    /// <summary>
    /// Runs 0.5s after Initialize. It starts the particle coroutine, then for each earned star
    /// plays that star's own sound and shrinks it from 4× to 1× over 0.5s, with stars 0.8s apart.
    /// </summary>
    IEnumerator ShowStar()
    {
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ShowStarParticle());
        for (int i = 0; i < GameManager.instance.currentStarCount; i++)
        {
            switch (i)
            {
                case 0:
                    AudioManager.instance.PlaySound(SoundName.PassStar1);
                    break;
                case 1:
                    AudioManager.instance.PlaySound(SoundName.PassStar2);
                    break;
                case 2:
                    AudioManager.instance.PlaySound(SoundName.PassStar3);
                    break;
            }
            star[i].transform.localScale = Vector3.one * 4;
            star[i].transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.Linear).Play();
            star[i].SetActive(true);
            yield return new WaitForSeconds(0.8f);
        }
    }

    /// <summary>
    /// Started 0.5s in, it waits 0.45s more, so bursts fire at 0.95s, 1.75s and 2.55s. Each lands
    /// 0.45s after its star appears, near the end of that star's shrink. Each effect grows to 1.5×
    /// over 0.5s and fades out over 0.5s, starting 0.25s in.
    /// </summary>
    IEnumerator ShowStarParticle()
    {
        yield return new WaitForSeconds(0.45f);
        for (int i = 0; i < GameManager.instance.currentStarCount; i++)
        {
            particle[i].SetActive(canShowParicle);
            if (canShowParicle)
            {
                effect[i].SetActive(true);
                effect[i].transform.DOScale(Vector3.one * 1.5f, 0.5f).Play();
                effect[i].transform.GetComponent<Image>().DOFade(0, 0.5f).SetDelay(0.25f).Play();
            }
            yield return new WaitForSeconds(0.8f);
        }
    }

    /// <summary>
    /// Tweens a local int from 0 to currentScore over 2s. OnUpdate plays the score sound and
    /// redraws the label every frame. Example: 1200 counts from "Score:00000" up to "Score:01200".
    /// </summary>
    IEnumerator ShowScore()
    {
        yield return new WaitForSeconds(0.5f);
        int scoreValue = 0;
        DOTween.To(() => scoreValue, x => scoreValue = x, GameManager.instance.currentScore, 2).Play().OnUpdate(
            () =>
            {
                AudioManager.instance.PlaySound(SoundName.PassScore);
                Showscore(scoreValue);
            }
            );
    }

    /// <summary>
    /// Builds all 16 labels and zero-pads the value to five digits with D5, so 42 shows as 00042;
    /// values above 99999 show every digit. The saved "Language" setting is checked first, and the
    /// system language is used only when the setting is missing or unmatched. The font is reset to
    /// font[0] on every call, so leaving "Indian" restores the default font.
    /// </summary>
    public void Showscore(int scoreValue)
    {
        var score = new string[]
        {
            "Score:" + scoreValue.ToString("D5"),
            "Puntuación:" + scoreValue.ToString("D5"),
            "Pontuação:" + scoreValue.ToString("D5"),
            "تسجيل:" + scoreValue.ToString("D5"),
            "Score:" + scoreValue.ToString("D5"),
            "スコア" + scoreValue.ToString("D5"),
            "Ergebnis:" + scoreValue.ToString("D5"),
            "점수:" + scoreValue.ToString("D5"),
            "分數：" + scoreValue.ToString("D5"),
            "स्कोर:" + scoreValue.ToString("D5"),
            "Оценка:" + scoreValue.ToString("D5"),
            "Punto:" + scoreValue.ToString("D5"),
            "Skor:" + scoreValue.ToString("D5"),
            "Gol:" + scoreValue.ToString("D5"),
            "partituur:" + scoreValue.ToString("D5"),
            "Göra:" + scoreValue.ToString("D5")
        };
        scoreText.font = font[0];
        // GetString returns an empty string for a missing key, which falls to the default branch.
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":
                scoreText.text = score[0];
                break;
            case "Spanish":
                scoreText.text = score[1];
                break;
            case "Portuguese":
                scoreText.text = score[2];
                break;
            case "Arabic":
                scoreText.text = score[3];
                break;
            case "French":
                scoreText.text = score[4];
                break;
            case "Japanese":
                scoreText.text = score[5];
                break;
            case "German":
                scoreText.text = score[6];
                break;
            case "Korean":
                scoreText.text = score[7];
                break;
            case "Chinese":
                scoreText.text = score[8];
                break;
            case "Indian":
                scoreText.text = score[9];
                scoreText.font = font[1];
                break;
            case "Russian":
                scoreText.text = score[10];
                break;
            case "Italian":
                scoreText.text = score[11];
                break;
            case "Indonesian":
                scoreText.text = score[12];
                break;
            case "Turkish":
                scoreText.text = score[13];
                break;
            case "Dutch":
                scoreText.text = score[14];
                break;
            case "Swedish":
                scoreText.text = score[15];
                break;
            // The system fallback has no case for Hindi or ChineseSimplified, so those devices get
            // the English label and the default font.
            default:
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish:
                        scoreText.text = score[1];
                        break;
                    case SystemLanguage.Portuguese:
                        scoreText.text = score[2];
                        break;
                    case SystemLanguage.Arabic:
                        scoreText.text = score[3];
                        break;
                    case SystemLanguage.French:
                        scoreText.text = score[4];
                        break;
                    case SystemLanguage.Japanese:
                        scoreText.text = score[5];
                        break;
                    case SystemLanguage.German:
                        scoreText.text = score[6];
                        break;
                    case SystemLanguage.Korean:
                        scoreText.text = score[7];
                        break;
                    case SystemLanguage.ChineseTraditional:
                        scoreText.text = score[8];
                        break;
                    case SystemLanguage.Russian:
                        scoreText.text = score[10];
                        break;
                    case SystemLanguage.Italian:
                        scoreText.text = score[11];
                        break;
                    case SystemLanguage.Indonesian:
                        scoreText.text = score[12];
                        break;
                    case SystemLanguage.Turkish:
                        scoreText.text = score[13];
                        break;
                    case SystemLanguage.Dutch:
                        scoreText.text = score[14];
                        break;
                    case SystemLanguage.Swedish:
                        scoreText.text = score[15];
                        break;
                    default:
                        scoreText.text = score[0];
                        break;
                }
                break;
        }
    }

    #region button UI事件绑定
    /// <summary>
    /// Sends the close event, then loads the level scene from the play scene.
    /// </summary>
    public void Exit()
    {
        SystemPorting.SendStatisticsToAndroid("win_close_taped");
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
    }

    /// <summary>
    /// Same scene change as Exit, but calls OnLoadScene first and sends no statistics.
    /// </summary>
    public override void OnExit()
    {
        OnLoadScene();
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
    }

    /// <summary>
    /// On stages 0–2 the next stage is set up in place: the stage number is raised and the game is
    /// reset and re-initialized without loading a scene. From stage 3 on, isEnterNext is raised and
    /// control returns to the level scene.
    /// </summary>
    public void Next()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SystemPorting.SendStatisticsToAndroid("win_next_taped");
        if (DataManager.stage < 3)
        {
            PanelManager.instance.OnLoadScene();
            DataManager.stage++;
            GameManager.instance.ResetData();
            GameManager.instance.Initialize();
        }
        else
        {
            LevelButtonManager.isEnterNext = true;
            SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
        }
    }

    /// <summary>
    /// The share dialog opens on every tap, but gold is paid only while the gold button is showing.
    /// Paying swaps the buttons and stores ShareGold 1, so later wins show the plain button until
    /// the next milestone stage. It adds 10 gold and sets goldValue before entering the GoldGet
    /// panel.
    /// </summary>
    public void Share()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SystemPorting.OpenShare();
        SystemPorting.SendStatisticsToAndroid("win_share_taped");
        if (goldShare.activeSelf)
        {
            normalShare.SetActive(true);
            goldShare.SetActive(false);
            PlayerPrefs.SetInt("ShareGold", 1);
            DataManager.ChangeGoldCount(10);
            PanelGoldGet.goldValue = 10;
            PanelManager.instance.EnterPanel(PanelType.GoldGet);
        }
    }

    #endregion

    #region 生命周期

    /// <summary>
    /// Clearing the flag before the base pause makes any pending ShowStarParticle passes hide their
    /// particles and skip the effects.
    /// </summary>
    public override void OnPause()
    {
        canShowParicle = false;
        base.OnPause();
    }
    #endregion
}
