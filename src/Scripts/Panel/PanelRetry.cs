/*
 * Retry dialog that shows the current stage number in the player's language. Retry and Exit share
 * the QuitLevel sequence: close the dialog, recycle all cards, take one strength point, wait 0.4
 * s, then call LoadScene with Play and Level. Retry differs only by setting
 * LevelButtonManager.isRetry first. The language is the saved choice, or the device language when
 * the saved value isn't one of the listed cases.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine.UI;

public class PanelRetry : PanelBase
{

    public Font[] font;
    public Text levelText;
   public override void OnEnter()
    {
        SystemPorting.OpenMid(true);
        base.OnEnter();
        ShowLevel();
    }
    public void ShowLevel()
    {
        // Twelve strings in a fixed order, picked by index in both switches below. Adding a
        // language means keeping the array and both switches at matching positions.
        string[] showText = new string[] { String.Format("Level {0}", DataManager.stage),
                                            String.Format("Nivel {0}", DataManager.stage),
                                            String.Format("Nível {0}", DataManager.stage),
                                            String.Format("مستوى {0}", DataManager.stage),
                                            String.Format("Niveau {0}", DataManager.stage),
                                            String.Format("レベル{0}", DataManager.stage),
                                            String.Format("Level {0}", DataManager.stage),
                                            String.Format("레벨 {0}", DataManager.stage),
                                            String.Format("關卡{0}", DataManager.stage),
                                            String.Format("स्तर {0}", DataManager.stage),
                                            String.Format("Уровень {0}", DataManager.stage),
                                            String.Format("Livello{0}", DataManager.stage)
        };
        // Reset on every call, so font[1] from an earlier Indian selection doesn't stay on other
        // languages.
        levelText.font = font[0];
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":
                levelText.text = showText[0];
                break;
            case "Spanish":
                levelText.text = showText[1];
                break;
            case "Portuguese":
                levelText.text = showText[2];
                break;
            case "Arabic":
                levelText.text = showText[3];
                break;
            case "French":
                levelText.text = showText[4];
                break;
            case "Japanese":
                levelText.text = showText[5];
                break;
            case "German":
                levelText.text = showText[6];
                break;
            case "Korean":
                levelText.text = showText[7];
                break;
            case "Chinese":
                levelText.text = showText[8];
                break;
            case "Indian":
                // The only case that changes the font, so font needs at least two entries.
                levelText.text = showText[9];
                levelText.font = font[1];
                break;
            case "Russian":
                levelText.text = showText[10];
                break;
            case "Italian":
                levelText.text = showText[11];
                break;
            default:
                // A missing saved choice, or one not listed here such as Turkish, which the pause
                // panel offers, falls back to the device language. Only ChineseTraditional maps to
                // index 8, and anything else shows English.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish:
                        levelText.text = showText[1];
                        break;
                    case SystemLanguage.Portuguese:
                        levelText.text = showText[2];
                        break;
                    case SystemLanguage.Arabic:
                        levelText.text = showText[3];
                        break;
                    case SystemLanguage.French:
                        levelText.text = showText[4];
                        break;
                    case SystemLanguage.Japanese:
                        levelText.text = showText[5];
                        break;
                    case SystemLanguage.German:
                        levelText.text = showText[6];
                        break;
                    case SystemLanguage.Korean:
                        levelText.text = showText[7];
                        break;
                    case SystemLanguage.ChineseTraditional:
                        levelText.text = showText[8];
                        break;
                    case SystemLanguage.Russian:
                        levelText.text = showText[10];
                        break;
                    case SystemLanguage.Italian:
                        levelText.text = showText[11];
                        break;
                    default:
                        levelText.text = showText[0];
                        break;
                }
                break;
        }
    }
    public void Exit()
    {
        StartCoroutine(QuitLevel());
    }
    public void Retry()
    {
        // Set before the shared sequence, so the flag is already in place when the scene loads.
        LevelButtonManager.isRetry = true;
        StartCoroutine(QuitLevel());
    }
    /// <summary>
    /// The steps run in a fixed order: close the dialog, clear the cards, charge one strength
    /// point, then switch scenes. WaitForSeconds uses scaled time.
    /// </summary>
    IEnumerator QuitLevel()
    {
        PanelManager.instance.ExitPanel();
        GameManager.instance.RecycleAllCard();
        DataManager.ChangeStrengthCount(-1);
        yield return new WaitForSeconds(0.4f);
        SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
    }
}
