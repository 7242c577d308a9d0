/*
 * Animates a level-start banner that drops in from y=1000 and shows the level goal. ShowStartTip
 * chooses the visible slots from DataManager.isFishLevel and GameManager.instance.blueCardCount.
 * It then either lays out fish icons or builds a localized combo message, and HideStartTip sends
 * the banner back up. ShowTarget fills textValue and ShowLanguage indexes it, so ShowLanguage
 * shows the target from the last ShowTarget call.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class StartTip : MonoBehaviour {
    public GameObject[] fish;
    public GameObject textOne;
    public GameObject textLot;
    public GameObject fishSlot;
    public GameObject comboSlot;
    public GameObject blueSlot;
    public GameObject comboText;

    public Font indan;
    public Font normal;
    string[] textValue = new string[11];
    public void ShowStartTip(int count)
    {
        // The blue slot shows whenever there are blue cards, so on a fish level the fish and blue
        // slots can both be active; the combo slot shows only when neither applies.
        fishSlot.SetActive(DataManager.isFishLevel);
        comboSlot.SetActive(!DataManager.isFishLevel && GameManager.instance.blueCardCount == 0);
        blueSlot.SetActive(GameManager.instance.blueCardCount > 0);
        if (DataManager.isFishLevel)
        {
            textOne.SetActive(count == 1);
            textLot.SetActive(count > 1);
            // Only the fish path snaps the banner to the off-screen start before the drop
            // animation.
            transform.localPosition = new Vector3(0, 1000f, -300f);
            // Icons beyond count are hidden, and the next loop positions only the first count
            // icons.
            for (int i = 0; i < fish.Length; i++)
            {
                fish[i].SetActive(i < count);
            }
            for (int i = 0; i < count; i++)
            {
                // This centers count icons around x=113, with spacing that shrinks as count grows.
                // For count 2 the spacing is 90 + 3 * 20 = 150, so x = 113 - 75 = 38 and 113 + 75
                // = 188.
                float x = 113 + (i - count / 2f + 0.5f) * (90 + (5 - count) * 20);
                fish[i].transform.localPosition = new Vector3(x, 35, 0);
            }
        }
        else
        {
            ShowTarget();
        }
        // The banner slides to y=80 in 0.7 s, and a short punch on completion gives a bounce when
        // it arrives.
        transform.DOLocalMove(new Vector3(0, 80, -300f), 0.7f).SetEase(Ease.OutQuad).Play().OnComplete(()=> {
            transform.DOPunchPosition(new Vector3(0, 10, -300f), 0.5f, 4, 1f).Play();
        });
    }
    public void HideStartTip()
    {
        transform.DOLocalMove(new Vector3(0, 1000f, -300f), 0.5f).SetEase(Ease.InBack).Play();
    }
    void ShowTarget()
    {
        int target = GameManager.instance.targetCombo;
        // The entry order here must match the indices used in ShowLanguage, and every entry is
        // built with the current target, so all languages show the same number.
        textValue = new string[]{
                                         "Collect " + target + " cards in a row!" ,
                                         "Recoger " + target + " tarjetas en una fila!",
                                         "Recolha " + target + " cartões em uma fileira!",
                                         "جمع" + " " + target + " " + "البطاقات في صف واحد!",
                                         "Recueillir les" + " " + target + " " + "cartes dans une rangée!",
                                         "行の" + target + "のカードを集めます!",
                                         "Sammeln Sie" + " " + target + " " + "Karten in einer Reihe!",
                                         "행에서" + " " + target + " " + "카드를 수집합니다!",
                                         "一步之內收集" + target + "張牌!",
                                         "एक पंक्ति में" + " " + target + " " + "कार्ड एकत्र।!",
                                         "Соберите"+ " " + target + " " + "карты подряд!",
                                         "Raccogli le"+ " " + target + " " + "carte in una riga!"
            };
        ShowLanguage();
    }
    public void ShowLanguage()
    {
        Text text = comboText.GetComponent<Text>();
        text.font = normal;
        // The saved "Language" choice wins. If it matches none of the cases, the device language
        // picks the text, and any language not listed falls back to English.
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":
                text.text = textValue[0];
                break;
            case "Spanish":
                text.text = textValue[1];
                break;
            case "Portuguese":
                text.text = textValue[2];
                break;
            case "Arabic":
                text.text = textValue[3];
                break;
            case "French":
                text.text = textValue[4];
                break;
            case "Japanese":
                text.text = textValue[5];
                break;
            case "German":
                text.text = textValue[6];
                break;
            case "Korean":
                text.text = textValue[7];
                break;
            case "Chinese":
                text.text = textValue[8];
                break;
            case "Indian":
                text.text = textValue[9];
                 // Only the Indian text switches to the indan font; every other case keeps the
                 // normal font set above.
                 text.font = indan;
                break;
            case "Russian":
                 text.text = textValue[10];
                break;
            case "Italian":
                text.text = textValue[11];
                break;
            default:
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish: text.text = textValue[1]; break;
                    case SystemLanguage.Portuguese: text.text = textValue[2]; break;
                    case SystemLanguage.Arabic: text.text = textValue[3]; break;
                    case SystemLanguage.French: text.text = textValue[4]; break;
                    case SystemLanguage.Japanese: text.text = textValue[5]; break;
                    case SystemLanguage.German: text.text = textValue[6]; break;
                    case SystemLanguage.Korean: text.text = textValue[7]; break;
                    // Only ChineseTraditional maps to the Chinese text here; other SystemLanguage
                    // values for Chinese fall to the English default.
                    case SystemLanguage.ChineseTraditional: text.text = textValue[8]; break;
                    case SystemLanguage.Russian: text.text = textValue[10]; break;
                    case SystemLanguage.Italian: text.text = textValue[11]; break;
                    default: text.text = textValue[0]; break;
                }
                break;
        }
    }
}
