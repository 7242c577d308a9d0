/*
 * Drives the out-of-moves dialog. On entry it reports a lose event once per game, slides the panel
 * in, shows each tool whose static tool amount is positive, and shows either the use or the buy
 * button according to useTool. OnEnter reads tool, useTool and price, so they must be set before
 * the panel is entered. Use spends one of each shown tool from storage, and Buy spends price gold
 * and applies the tools; both clear the panel stack and apply the tools in a GameManager coroutine
 * after half a second. Closing goes through Fail, which may first show a one-time gold-card tip,
 * and then OnExit, which consumes spin bonuses and starts GameManager's fail routine only when
 * none were won.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class PanelContinue : PanelBase
{
    /// <summary>
    /// Number of times the dialog has been opened. It is static, so it survives across openings,
    /// and it is embedded in every statistics event name; the third opening, for example, sends
    /// "out_of_move3_dialog_open".
    /// </summary>
    public static int count = 0;

    /// <summary>
    /// Chooses the button OnEnter shows: true shows use, and false shows buy together with the
    /// per-tool "xN" counts.
    /// </summary>
    public static bool useTool = false;

    /// <summary>
    /// Gold cost written to priceText; Buy compares it with the gold count and BuyTool deducts it.
    /// </summary>
    public static int price;

    /// <summary>
    /// Parallel to tool: toolGo[i] and toolCount[i] display slot i, so both need at least
    /// tool.Length (3) elements.
    /// </summary>
    public GameObject[] toolGo;
    public Text[] toolCount;

    public Text priceText;

    public GameObject use, buy;

    /// <summary>
    /// Rebuilt on each entry with the activated tool objects in index order; it is used only to
    /// position them.
    /// </summary>
    private List<GameObject> showedTool;

    public GameObject spinSlot;

    /// <summary>
    /// Set on every entry and cleared the first time Fail shows the tip, so the tip appears at most
    /// once per opening.
    /// </summary>
    private bool isFirstExit = false;

    /// <summary>
    /// Per-slot tool amounts for this dialog. Slots 0 and 1 go through GameManager.UseTool, while
    /// BuyTool passes slot 2's amount to UseTool3.
    /// </summary>
    public static int[] tool = new int[3];

    /// <summary>
    /// A positive entry marks a bonus won from the spin panel. OnExit and Fail treat any positive
    /// entry as a continuation instead of a failure, and OnExit resets all entries to zero.
    /// </summary>
    public static int[] spinBonus = new int[3];

    public GameObject tipMask;
    public GameObject tipSlot;
    public Text tipText;

    /// <summary>
    /// font[0] is the default tip font; font[1] is swapped in only for the "Indian" language
    /// setting.
    /// </summary>
    public Font[] font;

    public override void OnEnter()
    {
        // Incremented before the event is sent, so the first opening reports count 1.
        count++;
        SystemPorting.SendStatisticsToAndroid("out_of_move" + count+"_dialog_open");
        SystemPorting.OpenMid(true);
        // isEndGame keeps LoseStage from being reported again when the dialog reopens before the
        // flag is reset elsewhere.
        if (!DataManager.isEndGame)
        {
            DataManager.isEndGame = true;
            SystemPorting.LoseStage(DataManager.stage);
        }

        if (!isGetData)
        {
            GetData();
        }

        if (canvas == null)
        {
            canvas = GetComponent<CanvasGroup>();
        }    
        // Finishing any running tween first, such as a slide-out, keeps it from overriding the
        // start position set next; the entry slide then runs from y=1000 to the centre.
        panel.DOComplete();
        panel.transform.localPosition = new Vector3(0, 1000, 0);
        panel.DOLocalMove(Vector3.zero, 1f, false).SetEase(Ease.OutBack).Play();
        gameObject.SetActive(true);

        showedTool = new List<GameObject>();
        for (int i = 0; i < tool.Length; i++)
        {
            if (tool[i] > 0)
            {
                toolGo[i].SetActive(true);
                showedTool.Add(toolGo[i]);
                if (useTool)
                {
                }
                else
                {
                    toolCount[i].text = "x" + tool[i];
                }
            }
            else
            {
                toolGo[i].SetActive(false);
            }
        }

        // Only one or two visible tools are repositioned. With three visible, or none, the objects
        // keep the positions they already had.
        if (showedTool.Count == 1)
        {
            showedTool[0].transform.localScale = Vector3.one * 1f;
            showedTool[0].transform.localPosition = new Vector3(0, 0, 0);
        }
        else if (showedTool.Count == 2)
        {
            showedTool[0].transform.localScale = Vector3.one * 1f;
            showedTool[1].transform.localScale = Vector3.one * 1f;
            showedTool[0].transform.localPosition = new Vector3(-120, 0, 0);
            showedTool[1].transform.localPosition = new Vector3(90, 0, 0);
        }

        priceText.text = price.ToString();
        use.SetActive(useTool);
        buy.SetActive(!useTool);
        // Cancelling first keeps a reopened dialog from stacking a second repeating ShowSpinTimer.
        // The timer runs at once and then every second.
        CancelInvoke("ShowSpinTimer");
        InvokeRepeating("ShowSpinTimer", 0f, 1f);

        ShowSpinStatus();

        // Re-arms the one-time tip and hides any tip left visible from the previous opening.
        isFirstExit = true;

        tipMask.SetActive(false);
    }

    /// <summary>
    /// When DataManager.GetToolStatus(1) is true, every Image and Text under spinSlot is greyed to
    /// half brightness at 0.8 alpha and Spin is disabled. Otherwise they are restored to opaque
    /// white and Spin is enabled.
    /// </summary>
    private void ShowSpinStatus()
    {
        Image[] iamgeArr = spinSlot.GetComponentsInChildren<Image>();
        Text[] textArr = spinSlot.GetComponentsInChildren<Text>();
        if (DataManager.GetToolStatus(1))
        {
            // canEnterSpin is the only gate Spin checks, so the greyed look and the button
            // behaviour stay in step.
            canEnterSpin = false;
            for (int i = 0; i < iamgeArr.Length; i++)
            {
                iamgeArr[i].color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
            }

            for (int i = 0; i < textArr.Length; i++)
            {
                textArr[i].color = new Color(0.5f, 0.5f, 0.5f, 0.8f);
            }
        }
        else
        {
            canEnterSpin = true;
            for (int i = 0; i < iamgeArr.Length; i++)
            {
                iamgeArr[i].color = new Color(1f, 1f, 1f, 1f);
            }

            for (int i = 0; i < textArr.Length; i++)
            {
                textArr[i].color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Any positive spinBonus entry cancels the fail, and a positive entry at index 1 also triggers
    /// UseTool2. Every entry is zeroed in the same pass, so a bonus counts for one exit only.
    /// </summary>
    public override void OnExit()
    {
        SystemPorting.OpenMid(false);
        bool success = true;
        for (int i = 0; i < spinBonus.Length; i++)
        {
            if (spinBonus[i] > 0)
            {
                success = false;
                if (i==1)
                {
                    GameManager.instance.UseTool2();
                }
            }
            spinBonus[i] = 0;
        }
        // The game-over coroutine is hosted on GameManager, so deactivating this panel's object
        // does not stop it.
        if (success)
            GameManager.instance.StartCoroutine(GameManager.instance.Fail());
        // Killing the entry tween lets the slide-out to y=1000 start from the current position.
        // The object is deactivated only when that tween completes.
        panel.DOKill();
        panel.DOLocalMove(new Vector3(0, 1000, 0), 0.5f, false).SetEase(Ease.InBack).Play().OnComplete(() =>
        {
            panel.transform.localPosition = new Vector3(0, 1000, 0);
            gameObject.SetActive(false);
        });
        tipMask.SetActive(false);
    }

    /// <summary>
    /// Slides the tip in and fills it with a localized "only N gold cards left" message. N counts
    /// the cards in GameManager.tableCardList whose Card component has isGold set.
    /// </summary>
    public void ShowTip()
    {
        tipMask.SetActive(true);
        tipSlot.transform.localPosition = new Vector3(0, 1000, 0);
        tipSlot.transform.DOLocalMove(new Vector3(0, 0, 0), 0.75f).SetEase(Ease.OutBack).Play();


        string[] goldCardText = new string[11];


        int goldCardCount = 0;
        for (int i = 0; i < GameManager.instance.tableCardList.Count; i++)
        {
            if (GameManager.instance.tableCardList[i].GetComponent<Card>().isGold)
            {
                goldCardCount++;
            }
        }
        // A count of exactly one uses the singular wording. Any other count, including zero, uses
        // the plural array with the number prefixed.
        if (goldCardCount == 1)
        {
            goldCardText = new string[] { "1 gold card", "1 oro tarjeta", "1 ouro cartão", "1 بطاقة ذهب ", "1 or carte", "1 ゴールド カード", "1 Gold Karte", "1 금 카드", "1 張金牌", "1 सोना कार्ड", "1 золото карта", "1 carta d'oro", "1 kartu emas", "1 altın kart", "1 gouden kaart", "1 guldkort" };
        }
        else
        {
            goldCardText = new string[] { goldCardCount + " gold cards", goldCardCount + " oro Tarjetas", goldCardCount + " ouro Cartões", goldCardCount + "بطاقات ذهب ", goldCardCount + " or cartes", goldCardCount + " ゴールド カード", goldCardCount + " Gold Karten", goldCardCount + " 금 카드", goldCardCount + " 張金牌", goldCardCount + " सोना पत्ते", goldCardCount + " золото карты", goldCardCount + " carte d'oro", goldCardCount + " kartu emas", goldCardCount + " altın kartlar", goldCardCount + " gouden kaarten", goldCardCount + " guldkort" };
        }
        // Entry k of dialog uses goldCardText[k], and both follow the language order used by the
        // switch below, so all three must stay aligned.
        string[] dialog = {
            string.Format("You only left {0}!", goldCardText[0]),
            string.Format("Solo has dejado {0}!", goldCardText[1]),
            string.Format("Você deixou apenas {0}!", goldCardText[2]),
            string.Format("لقد غادرت {0} فقط!", goldCardText[3]),
            string.Format("Vous ne laissiez que {0}!", goldCardText[4]),

            string.Format("あなたは{0}を残しました！", goldCardText[5]),
            string.Format("Sie haben nur noch {0}!", goldCardText[6]),
            string.Format("{0} 만 남았습니다.", goldCardText[7]),
            string.Format("你只剩下{0}了！", goldCardText[8]),
            string.Format("आपने केवल {0} छोड़ा है!", goldCardText[9]),

            string.Format("Осталось {0}!.", goldCardText[10]),
            string.Format("Hai lasciato solo {0}!", goldCardText[11]),
            string.Format("Kamu tinggalkan {0}!", goldCardText[12]),
            string.Format("Sen sadece gittin {0}!", goldCardText[13]),
            string.Format("Je bent alleen weggegaan {0}!", goldCardText[14]),

            string.Format("Du lämnade bara {0}!", goldCardText[15]),
            };

        // Setting font[0] first keeps the font from an earlier "Indian" selection from carrying
        // over.
        tipText.font = font[0];
        // The saved Language preference wins. When it is empty or unrecognized, the device
        // language is used, and any device language not listed, such as ChineseSimplified, falls
        // back to dialog[0].
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":
                tipText.text = dialog[0];
                break;
            case "Spanish":
                tipText.text = dialog[1];
                break;
            case "Portuguese":
                tipText.text = dialog[2];
                break;
            case "Arabic":
                tipText.text = dialog[3];
                break;
            case "French":
                tipText.text = dialog[4];
                break;
            case "Japanese":
                tipText.text = dialog[5];
                break;
            case "German":
                tipText.text = dialog[6];
                break;
            case "Korean":
                tipText.text = dialog[7];
                break;
            case "Chinese":
                tipText.text = dialog[8];
                break;
            case "Indian":
                tipText.text = dialog[9];
                tipText.font = font[1];
                break;
            case "Russian":
                tipText.text = dialog[10];
                break;
            case "Italian":
                tipText.text = dialog[11];
                break;
            case "Indonesian":
                tipText.text = dialog[12];
                break;
            case "Turkish":
                tipText.text = dialog[13];
                break;
            case "Dutch":
                tipText.text = dialog[14];
                break;
            case "Swedish":
                tipText.text = dialog[15];
                break;
            default:
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish:
                        tipText.text = dialog[1];
                        break;
                    case SystemLanguage.Portuguese:
                        tipText.text = dialog[2];
                        break;
                    case SystemLanguage.Arabic:
                        tipText.text = dialog[3];
                        break;
                    case SystemLanguage.French:
                        tipText.text = dialog[4];
                        break;
                    case SystemLanguage.Japanese:
                        tipText.text = dialog[5];
                        break;
                    case SystemLanguage.German:
                        tipText.text = dialog[6];
                        break;
                    case SystemLanguage.Korean:
                        tipText.text = dialog[7];
                        break;
                    case SystemLanguage.ChineseTraditional:
                        tipText.text = dialog[8];
                        break;
                    case SystemLanguage.Russian:
                        tipText.text = dialog[10];
                        break;
                    case SystemLanguage.Italian:
                        tipText.text = dialog[11];
                        break;
                    case SystemLanguage.Indonesian:
                        tipText.text = dialog[12];
                        break;
                    case SystemLanguage.Turkish:
                        tipText.text = dialog[13];
                        break;
                    case SystemLanguage.Dutch:
                        tipText.text = dialog[14];
                        break;
                    case SystemLanguage.Swedish:
                        tipText.text = dialog[15];
                        break;
                    default:
                        tipText.text = dialog[0];
                        break;
                }
                break;
        }


    }

    /// <summary>
    /// Leaves through PanelBase.OnExit and skips this class's OnExit, so spin bonuses are neither
    /// consumed nor turned into a fail. It then clears the stack and starts UseTool on GameManager.
    /// </summary>
    public void Use()
    {
        if (!PanelManager.instance.panelStack.Contains(this))
            return;//面板已经退出，再按无效
        SystemPorting.OpenMid(false);
        base.OnExit();
        // Clearing the stack also makes the Contains checks fail, so later taps on Use or Buy do
        // nothing.
        PanelManager.instance.panelStack.Clear();
        GameManager.instance.StartCoroutine(UseTool());
    }

    /// <summary>
    /// After 0.5 s, each slot with a positive amount has its stored count lowered by one and is
    /// applied once through GameManager.UseTool(i), whatever its amount.
    /// </summary>
    private IEnumerator UseTool()
    {
        yield return new WaitForSeconds(0.5f);
        AudioManager.instance.PlaySound(SoundName.UseTool);
        for (int i = 0; i < tool.Length; i++)
        {
            if (tool[i] > 0)
            {
                DataManager.ChangeToolCount(i, -1);
                GameManager.instance.UseTool(i);
            }
        }
    }

    /// <summary>
    /// With enough gold it slides the panel out itself instead of calling OnExit, so spin bonuses
    /// stay untouched and no fail is started. With too little gold it opens the gold shop and
    /// leaves this dialog on the stack.
    /// </summary>
    public void Buy()
    {
        if (!PanelManager.instance.panelStack.Contains(this))
            return;//面板已经退出，再按无效
        SystemPorting.OpenMid(false);
        if (DataManager.GetGoldCount() >= price)
        {
            SystemPorting.SendStatisticsToAndroid("out_of_move" + count + "_play_on_taped");
            panel.DOKill();
            panel.DOLocalMove(new Vector3(0, 1000, 0), 0.5f, false).SetEase(Ease.InBack).Play().OnComplete(() =>
            {
                panel.transform.localPosition = new Vector3(0, 1000, 0);
                gameObject.SetActive(false);
            });
            tipMask.SetActive(false);
            PanelManager.instance.panelStack.Clear();
            // Blocks touch input on GameManager while the delayed BuyTool runs; nothing in this
            // file sets it back.
            GameManager.instance.canTouch = false;
            GameManager.instance.StartCoroutine(BuyTool());
        }
        else
        {
            PanelManager.instance.EnterPanel(PanelType.GoldShop);
        }
    }

    /// <summary>
    /// After 0.5 s it deducts price gold and applies slots 0 and 1 through UseTool when they are
    /// positive. It always starts UseTool3 with tool[2], 0 and 1, even when tool[2] is zero. Stored
    /// tool counts are not lowered on this path.
    /// </summary>
    private IEnumerator BuyTool()
    {
        yield return new WaitForSeconds(0.5f);
        AudioManager.instance.PlaySound(SoundName.UseTool);
        DataManager.ChangeGoldCount(-price);
        for (int i = 0; i < tool.Length; i++)
        {
            if (i < 2)
            {
                if (tool[i] > 0)
                {
                    GameManager.instance.UseTool(i);
                }
            }
            else
            {
                GameManager.instance.StartCoroutine(GameManager.instance.UseTool3(tool[i], 0, 1));
            }
        }
    }

    /// <summary>
    /// Written by ShowSpinStatus on each entry; it stays false until the first entry.
    /// </summary>
    private bool canEnterSpin = false;

    /// <summary>
    /// When no spin bonus is pending, at most 4 cards remain and the tip hasn't been shown this
    /// opening, the tip is shown instead of closing. Otherwise the panel is popped. For example,
    /// with 3 cards left and no bonus, the first tap shows the tip and the second closes the panel.
    /// </summary>
    public void Fail()
    {
        SystemPorting.SendStatisticsToAndroid("out_of_move" + count+"_close_taped");
        bool success = true;
        for (int i = 0; i < spinBonus.Length; i++)
        {
            if (spinBonus[i] > 0)
            {
                success = false;
            }
        }
        if (success && GameManager.instance.tableCardList.Count <= 4 && isFirstExit)
        {
            AudioManager.instance.PlaySound(SoundName.ButtonClick);
            isFirstExit = false;
            ShowTip();
        }
        else
        {
            PanelManager.instance.ExitPanel();
        }
    }

    /// <summary>
    /// Ignored while canEnterSpin is false; otherwise it logs the tap and opens the spin panel.
    /// </summary>
    public void Spin()
    {
        if (!canEnterSpin)
        {
            return;
        }
        SystemPorting.SendStatisticsToAndroid("out_of_move" + count + "_win_booster_taped");
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.Spin);
    }
    public GameObject timerGo;
    public Text timeText;
    /// <summary>
    /// Runs every second from OnEnter. The timer object is hidden once the stored Version exceeds
    /// 1.26. While FreeSpin is 0, SpinSecond counts elapsed seconds out of 3600, and reaching 3600
    /// clamps it and sets CanSpin to 1.
    /// </summary>
    public void ShowSpinTimer()
    {
        if (PlayerPrefs.GetFloat("Version") > 1.26f)
        {
            timerGo.SetActive(false);
        }
        else
        {
            timerGo.SetActive(true);
        }
        if (PlayerPrefs.GetInt("FreeSpin") == 0)
        {
            int nowSecond = PlayerPrefs.GetInt("SpinSecond");
            if (nowSecond >= 3600)
            {
                nowSecond = 3600;
                PlayerPrefs.SetInt("CanSpin", 1);
            }
            nowSecond = 3600 - nowSecond;
            // Formats the remaining seconds as hh:mm:ss. SpinSecond 3000 leaves 600, shown as
            // "00:10:00"; SpinSecond 0 gives "01:00:00".
            timeText.text = (nowSecond / 3600).ToString("D2") + ":" + (nowSecond % 3600 / 60).ToString("D2") + ":" + (nowSecond % 60).ToString("D2");
        }
    }
}
