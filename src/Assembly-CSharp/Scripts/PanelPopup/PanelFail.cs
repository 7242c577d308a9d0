/*
 * Shows the stage-failure popup and spends one strength point each time it opens. OnEnter reports
 * the loss only once per game, using the DataManager.isEndGame flag. It then takes the point,
 * refreshes the remaining count and calls ShowTarget. ShowTarget reads the goals and progress from
 * GameManager.instance and picks one of three layouts: fish, combo or card. It gathers the visible
 * goal icons in order, spaces them in a centred row and places a mark beside each one. Exit,
 * OnExit and Retry all load the level scene, and Retry sets LevelButtonManager.isRetry before
 * loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelFail : PanelBase {

    public Text lifeCountText;
    public GameObject[] fishTarget;
    public GameObject[] fishIce;
    public GameObject[] cardTarget;
    public GameObject comboTarget;
    public GameObject[] mark;
    public Sprite[] markSprite;
    public Sprite[] cardSprite;

    public override void GetData()
    {
        base.GetData();
    }

    public override void OnEnter()
    {
        SystemPorting.OpenSmall(true);
        AudioManager.instance.PlaySound(SoundName.Fail);

        // The flag guards the loss report, so opening this panel again in the same game does not
        // report the stage twice.
        if (!DataManager.isEndGame) {
            DataManager.isEndGame = true;
            SystemPorting.LoseStage(DataManager.stage);
        }
        // The point is taken on every entry and before ShowHeart, so the text shows the already
        // reduced count.
        DataManager.ChangeStrengthCount(-1);
        base.OnEnter();
        ShowHeart();
        ShowTarget();
    }

    void ShowHeart()
    {
        lifeCountText.text = (DataManager.GetStrengthCount()).ToString();
    }

    public void Exit() 
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
    }

    public override void OnExit()
    {
        OnLoadScene();
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level); 
    }

    public void Retry() 
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        LevelButtonManager.isRetry = true;
        SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
    }

    void ShowTarget() 
    {
        // Every icon is hidden first, so only the ones chosen below appear. fishIce is indexed
        // with fishTarget's length, so it needs at least as many entries.
        for (int i = 0; i < fishTarget.Length; i++) {
            fishTarget[i].SetActive(false);
            fishIce[i].SetActive(false);
        }
        for (int i = 0; i < cardTarget.Length; i++) {
            cardTarget[i].SetActive(false);
        }
        comboTarget.SetActive(false);
        for (int i = 0; i < mark.Length; i++) {
            mark[i].SetActive(false);
            // Every mark starts on markSprite[0]. Only goals the progress checks below find
            // reached are switched to markSprite[1].
            mark[i].GetComponent<Image>().sprite = markSprite[0];
            mark[i].GetComponent<Image>().SetNativeSize();
        }
       
        List<GameObject> goList = new List<GameObject>();

        //fishLevel
        if (DataManager.isFishLevel) {
            // A fish level shows the first targetCard fish icons, each with its ice overlay, and
            // adds them to the row in index order.
            for (int i = 0; i < fishTarget.Length; i++) {
                if (i < GameManager.instance.targetCard) {
                    fishTarget[i].SetActive(true);
                    fishIce[i].SetActive(true);
                    goList.Add(fishTarget[i]);
                }
            }
        } else {
            //comboLevel
            if (GameManager.instance.targetCombo > 0) {
                comboTarget.SetActive(true);
                goList.Add(comboTarget);
                // The combo icon takes row slot 0, and card icons start at index 1, so
                // cardTarget[0] stays hidden. For example, targetCard 2 shows cardTarget[1] and
                // cardTarget[2].
                for (int i = 1; i < cardTarget.Length; i++) {
                    if (i < GameManager.instance.targetCard + 1) {
                        cardTarget[i].SetActive(true);
                        goList.Add(cardTarget[i]);
                    }
                }
            } else {
                //cardLevel
                for (int i = 0; i < cardTarget.Length; i++) {
                    // A card level shows targetCard + blueCardCount icons from index 0. For
                    // example, 2 targets plus 1 blue card shows indices 0 to 2.
                    if (i < GameManager.instance.targetCard + GameManager.instance.blueCardCount) {
                        cardTarget[i].SetActive(true);
                        goList.Add(cardTarget[i]);
                    }
                    // The first child image of each of the first blueCardCount icons is set to
                    // cardSprite[1], so blue cards lead the row.
                    for (int j = 0; j < GameManager.instance.blueCardCount; j++) {
                        cardTarget[j].transform.GetChild(0).GetComponent<Image>().sprite = cardSprite[1];
                    }
                }
            }
        }
        for (int i = 0; i < goList.Count; i++) {
            // The icons are centred on x = 0, with spacing 100 + (5 - count) * 20. With 3 icons
            // the spacing is 140, and i = 0, 1, 2 give x = -140, 0, 140. With 4 icons the spacing
            // is 120, giving -180, -60, 60, 180.
            float posX = (i - goList.Count / 2f + 0.5f) * (100 + (5 - goList.Count) * 20);
            goList[i].transform.localPosition = new Vector3(posX, -140, 0);
        }
        for (int i = 0; i < goList.Count; i++) {
            // Mark i is paired with row icon i and offset down and to the right. mark needs at
            // least as many entries as there are shown icons.
            mark[i].SetActive(true);
            mark[i].transform.localPosition = goList[i].transform.localPosition + new Vector3(30, -30, 0);
        }

        //targetCombo.
        if (GameManager.instance.targetCombo > 0) {
            // In the combo layout, mark 0 belongs to the combo icon. Marks 1 to currentTargetCard
            // follow the card icons.
            if (GameManager.instance.currentTargetCombo >= GameManager.instance.targetCombo) {
                mark[0].GetComponent<Image>().sprite = markSprite[1];
                mark[0].GetComponent<Image>().SetNativeSize();
            }
            for (int j = 1; j < GameManager.instance.currentTargetCard + 1; j++) {
                mark[j].GetComponent<Image>().sprite = markSprite[1];
                mark[j].GetComponent<Image>().SetNativeSize();
            }
        } else {
            //blueCard.
            for (int j = 0; j < GameManager.instance.currentBlueCard; j++) {
                mark[j].GetComponent<Image>().sprite = markSprite[1];
                mark[j].GetComponent<Image>().SetNativeSize();
                fishIce[j].SetActive(false);
            }
            // Regular targets sit after the blue slots. For example, blueCardCount 2 and
            // currentTargetCard 1 mark only index 2.
            for (int j = 0 + GameManager.instance.blueCardCount; j < GameManager.instance.currentTargetCard + GameManager.instance.blueCardCount; j++) {
                mark[j].GetComponent<Image>().sprite = markSprite[1];
                mark[j].GetComponent<Image>().SetNativeSize();
                fishIce[j].SetActive(false);
            }

        }
    }

    void ShowGift()
    {
        // Runs only while PlayerPrefs NoAds is 0. Each stage threshold (30, 50, 70) fires once,
        // through its own ShowGift flag. A firing threshold records the current hour, minute and
        // second and a two-hour timer, then opens the SaleOff panel. If several thresholds are
        // newly crossed, all of them run in the same call.
        if (PlayerPrefs.GetInt("NoAds") == 0) {
            //30
            if (PlayerPrefs.GetInt("ShowGift30") == 0 && DataManager.stage >= 30) {
                PlayerPrefs.SetInt("ShowGift30", 1);
                PlayerPrefs.SetInt("SaleHour", DateTime.Now.Hour);
                PlayerPrefs.SetInt("SaleMinute", DateTime.Now.Minute);
                PlayerPrefs.SetInt("SaleSecond", DateTime.Now.Second);
                PlayerPrefs.SetInt("SaleTimerHour", 2);
                PlayerPrefs.SetInt("SaleTimerMinute", 0);
                PlayerPrefs.SetInt("SaleTimerSecond", 0);
                PanelManager.instance.canEnterPanel = true;
                PanelManager.instance.EnterPanel(PanelType.SaleOff);
            }
            //50
            if (PlayerPrefs.GetInt("ShowGift50") == 0 && DataManager.stage >= 50) {
                PlayerPrefs.SetInt("ShowGift50", 1);
                PlayerPrefs.SetInt("SaleHour", DateTime.Now.Hour);
                PlayerPrefs.SetInt("SaleMinute", DateTime.Now.Minute);
                PlayerPrefs.SetInt("SaleSecond", DateTime.Now.Second);
                PlayerPrefs.SetInt("SaleTimerHour", 2);
                PlayerPrefs.SetInt("SaleTimerMinute", 0);
                PlayerPrefs.SetInt("SaleTimerSecond", 0);
                PanelManager.instance.canEnterPanel = true;
                PanelManager.instance.EnterPanel(PanelType.SaleOff);
            }
            //70
            if (PlayerPrefs.GetInt("ShowGift70") == 0 && DataManager.stage >= 70) {
                PlayerPrefs.SetInt("ShowGift70", 1);
                PlayerPrefs.SetInt("SaleHour", DateTime.Now.Hour);
                PlayerPrefs.SetInt("SaleMinute", DateTime.Now.Minute);
                PlayerPrefs.SetInt("SaleSecond", DateTime.Now.Second);
                PlayerPrefs.SetInt("SaleTimerHour", 2);
                PlayerPrefs.SetInt("SaleTimerMinute", 0);
                PlayerPrefs.SetInt("SaleTimerSecond", 0);
                PanelManager.instance.canEnterPanel = true;
                PanelManager.instance.EnterPanel(PanelType.SaleOff);
            }
        }
    }
}
