/*
 * Sets a Text component's font and string for the current language, then appends numText. The
 * language comes from the saved Language preference. If that is missing or unrecognised, the
 * device language is used, and English is the fallback. ShowLanguage runs once at Start and again
 * on every DataManager.OnChangeLanguage. textFont and textValue share one index per language, 0
 * for English through 15 for Swedish, so both arrays need 16 entries.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language : MonoBehaviour
{
    private Text text;
    public Font[] textFont;
    public string[] textValue;
    /// <summary>
    /// Appended after the localized string on every refresh. Set it before ShowLanguage runs so it
    /// appears.
    /// </summary>
    internal string numText;

    private void Start()
    {
        text = GetComponent<Text>();
        ShowLanguage();
        DataManager.OnChangeLanguage += ShowLanguage;
    }

    /// <summary>
    /// Can be called from the language event or from outside, including before Start, so the Text
    /// component is fetched lazily here.
    /// </summary>
    public void ShowLanguage()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":
                text.font = textFont[0];
                text.text = textValue[0];
                break;
            case "Spanish":
                text.font = textFont[1];
                text.text = textValue[1];
                break;
            case "Portuguese":
                text.font = textFont[2];
                text.text = textValue[2];
                break;
            case "Arabic":
                text.font = textFont[3];
                text.text = textValue[3];
                break;
            case "French":
                text.font = textFont[4];
                text.text = textValue[4];
                break;
            case "Japanese":
                text.font = textFont[5];
                text.text = textValue[5];
                break;
            case "German":
                text.font = textFont[6];
                text.text = textValue[6];
                break;
            case "Korean":
                text.font = textFont[7];
                text.text = textValue[7];
                break;
            case "Chinese":
                text.font = textFont[8];
                text.text = textValue[8];
                break;
            // Indian (index 9) is reached only through the saved preference; the device-language
            // switch below has no case for it.
            case "Indian":
                text.font = textFont[9];
                text.text = textValue[9];
                break;
            case "Russian":
                text.font = textFont[10];
                text.text = textValue[10];
                break;
            case "Italian":
                text.font = textFont[11];
                text.text = textValue[11];
                break;
            case "Indonesian":
                text.font = textFont[12];
                text.text = textValue[12];
                break;
            case "Turkish":
                text.font = textFont[13];
                text.text = textValue[13];
                break;
            case "Dutch":
                text.font = textFont[14];
                text.text = textValue[14];
                break;
            case "Swedish":
                text.font = textFont[15];
                text.text = textValue[15];
                break;
            default:
                // Used only when no recognised name is saved, for example on first launch. The
                // device language then picks the same index that its saved name would.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish:
                        text.font = textFont[1];
                        text.text = textValue[1];
                        break;
                    case SystemLanguage.Portuguese:
                        text.font = textFont[2];
                        text.text = textValue[2];
                        break;
                    case SystemLanguage.Arabic:
                        text.font = textFont[3];
                        text.text = textValue[3];
                        break;
                    case SystemLanguage.French:
                        text.font = textFont[4];
                        text.text = textValue[4];
                        break;
                    case SystemLanguage.Japanese:
                        text.font = textFont[5];
                        text.text = textValue[5];
                        break;
                    case SystemLanguage.German:
                        text.font = textFont[6];
                        text.text = textValue[6];
                        break;
                    case SystemLanguage.Korean:
                        text.font = textFont[7];
                        text.text = textValue[7];
                        break;
                    // Only Traditional Chinese maps to index 8. Other Chinese system values, like
                    // any language without a case, fall through to English.
                    case SystemLanguage.ChineseTraditional:
                        text.font = textFont[8];
                        text.text = textValue[8];
                        break;
                    case SystemLanguage.Russian:
                        text.font = textFont[10];
                        text.text = textValue[10];
                        break;
                    case SystemLanguage.Italian:
                        text.font = textFont[11];
                        text.text = textValue[11];
                        break;
                    case SystemLanguage.Indonesian:
                        text.font = textFont[12];
                        text.text = textValue[12];
                        break;
                    case SystemLanguage.Turkish:
                        text.font = textFont[13];
                        text.text = textValue[13];
                        break;
                    case SystemLanguage.Dutch:
                        text.font = textFont[14];
                        text.text = textValue[14];
                        break;
                    case SystemLanguage.Swedish:
                        text.font = textFont[15];
                        text.text = textValue[15];
                        break;
                    // The final fallback is index 0, the same font and text as a saved English
                    // choice.
                    default:
                        text.font = textFont[0];
                        text.text = textValue[0];
                        break;
                }
                break;
        }

        // The text switch has always assigned text.text by this point, so the suffix is added to
        // the new string rather than an old one.
        text.text = text.text + numText;

    }
}
