/*
 * Shows how far the player is from opening a box that unlocks at level levelIndex. A slider and
 * "done/target" text measure progress, a localized sentence names the target level, and Play
 * closes the panel and starts a stage. Play uses the nowLevel computed by ShowInfo during OnEnter,
 * so it must follow an entry.
 */
using UnityEngine;
using UnityEngine.UI;
public class PanelBoxInfo : PanelBase
{
    /// <summary>
    /// Never assigned here; it feeds both the slider target and the sentence.
    /// </summary>
    public static int levelIndex;
    public Text sliderText;
    public Image sliderImage;
    int nowLevel;
    public Text desText;
    public Font[] font;
    public override void OnEnter()
    {
        SystemPorting.OpenSmall(true);
        base.OnEnter();
        ShowInfo();
        ShowText();
    }
    void ShowInfo()
    {
        // nowLevel ends as the last level in the unbroken run from level 1 whose stage status is
        // false. If level 1 already returns true, the loop breaks at once and nowLevel keeps its
        // old value.
        for (int i = 1; i <= LevelButtonManager.levelCount; i++)
        {
            if (!DataManager.GetStageStatus(i))
            {
                nowLevel = i;
            }
            else
            {
                break;
            }
        }
        // Example: statuses false, false, false, true with levelIndex 10 give nowLevel 3, text
        // "2/10" and a fill of 0.2.
        sliderText.text = (nowLevel - 1).ToString() + "/" + levelIndex;
        sliderImage.fillAmount = (nowLevel - 1) * 1f / levelIndex;
    }
    void ShowText()
    {
        string[] des = { string.Format("Beat the level {0} to open box!", levelIndex),
                           string.Format("Bata el nivel {0} para abrir la caja!", levelIndex),
                           string.Format("Bata o nível {0} para abrir a caixa!", levelIndex),
                            string.Format("تغلب على مستوى {0} لفتح مربع!", levelIndex),
                            string.Format("Battez le niveau {0} pour ouvrir la boîte!", levelIndex),
                            string.Format("{0}のレベルを上げてボックスを開きます！", levelIndex),
                            string.Format("Schließe die Ebene {0}, um die Box zu öffnen!", levelIndex),
                            string.Format("레벨 {0}에서 상자를 열어보세요.", levelIndex),
                            string.Format("通过第{0}關打開宝箱！", levelIndex),
                            string.Format("बॉक्स को खोलने के लिए स्तर {0} मारो!", levelIndex),
                            string.Format("Удалите уровень {0}, чтобы открыть окно!", levelIndex),
                            string.Format("Batti il livello {0} per aprire la scatola!", levelIndex),
                            string.Format("Kalahkan level {0} untuk membuka kotak!", levelIndex),
                            string.Format("Aç kutusuna {0} seviyesini aşın!", levelIndex),
                            string.Format("Versla het niveau {0} om de doos te openen!", levelIndex),
                            string.Format("Slå nivån {0} för att öppna rutan!", levelIndex)
        };
        // The default font is set first so the Hindi font from an earlier showing does not stay on
        // other languages.
        desText.font = font[0];
        // A saved "Language" preference wins. A missing or unlisted value falls back to the device
        // language, and anything not listed there shows English.
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English": desText.text = des[0]; break;//英语
            case "Spanish": desText.text = des[1]; break;//西班牙语
            case "Portuguese": desText.text = des[2]; break;//葡萄牙语
            case "Arabic": desText.text = des[3]; break;//阿拉伯语
            case "French": desText.text = des[4]; break;//法语
            case "Japanese": desText.text = des[5]; break;//日语
            case "German": desText.text = des[6]; break;//德语
            case "Korean": desText.text = des[7]; break;//韩语
            case "Chinese": desText.text = des[8]; break;//汉语
            case "Indian": desText.text = des[9]; desText.font = font[1]; break;//印地语
            case "Russian": desText.text = des[10]; break;//俄语
            case "Italian": desText.text = des[11]; break;//意大利语
            case "Indonesian": desText.text = des[12]; break;//印尼语
            case "Turkish": desText.text = des[13]; break;//土耳其语
            case "Dutch": desText.text = des[14]; break;//荷兰语
            case "Swedish": desText.text = des[15]; break;//瑞典语
            default:
                // There is no Hindi case here, and only Traditional Chinese picks the Chinese
                // text, so a device set to Simplified Chinese gets English.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish: desText.text = des[1]; break;//西班牙语
                    case SystemLanguage.Portuguese: desText.text = des[2]; break;//葡萄牙语
                    case SystemLanguage.Arabic: desText.text = des[3]; break;//阿拉伯语
                    case SystemLanguage.French: desText.text = des[4]; break;//法语
                    case SystemLanguage.Japanese: desText.text = des[5]; break;//日语
                    case SystemLanguage.German: desText.text = des[6]; break;//德语
                    case SystemLanguage.Korean: desText.text = des[7]; break;//韩语
                    case SystemLanguage.ChineseTraditional: desText.text = des[8]; break;//汉语
                    case SystemLanguage.Russian: desText.text = des[10]; break;//俄语
                    case SystemLanguage.Italian: desText.text = des[11]; break;//意大利语
                    case SystemLanguage.Indonesian: desText.text = des[12]; break;//印尼语
                    case SystemLanguage.Turkish: desText.text = des[13]; break;//土耳其语
                    case SystemLanguage.Dutch: desText.text = des[14]; break;//荷兰语
                    case SystemLanguage.Swedish: desText.text = des[15]; break;//瑞典语
                    default: desText.text = des[0]; break;//英语
                }
                break;
        }

    }
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
    public void Play()
    {
        // DataManager.stage takes the level found by ShowInfo, so the level panel opens on that
        // stage.
        Exit();
        DataManager.stage = nowLevel;
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Level);
    }
}
