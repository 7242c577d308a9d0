/*
 * Shows the coin store. On entry it logs a statistic, hides the particle objects and shows them
 * again after one second, and starts a looping squash animation on each buttonAni object. It fills
 * coin values and prices from the DataManager tables. ShowGoods lays out the big-gift tier and the
 * first-purchase offer from PlayerPrefs counters, and GetData subscribes it to
 * SystemNotify.OnBought so the layout updates after a purchase. Buy logs the index and passes it
 * to SystemPorting.BuyItem.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelGoldShop : PanelBase {
  
    public GameObject[] buttonAni;
    public GameObject goodsSlot;
    public GameObject gift;
    public GameObject firstGo;
    public Text[] giftToolCountText;
    public Text giftPriceText;
    public Text giftGoldText;
    public ScrollRect scroll;
    public Button giftButton; 
    public GameObject[] giftName; 

    float posY;
    public Text[] goldValue;
    public Text[] goldPrice;

    public override void GetData()
    {
        base.GetData();
        SystemNotify.OnBought += ShowGoods;
    }
    
    public override void OnEnter()
    {
        SystemPorting.SendStatisticsToAndroid("coins_store_dialog_open");
        if (!isGetData) {
            GetData();
        }
        if (canvas == null) {
            canvas = gameObject.GetComponent<CanvasGroup>();
        }
        gameObject.SetActive(true);
        // Both coroutines start together: the first hides the particles at once and the second
        // shows them after one second.
        StartCoroutine(ShowParticle(false, 0f));
        StartCoroutine(ShowParticle(true, 1f));
        for (int i = 0; i < buttonAni.Length; i++) {
            StartCoroutine(ButtonAni(buttonAni[i]));
        }
        ShowGoldValue();

        ShowGoods();
    }  

    public void ShowGoods() 
    {
        // Clearing listeners first stops repeated ShowGoods calls from stacking several Buy
        // handlers on the button.
        giftButton.onClick.RemoveAllListeners();
        firstGo.SetActive(PlayerPrefs.GetInt("IsFirstGoBought") == 0);
        // IsBigGiftBought counts bought tiers, and values below 6 select the current tier in the
        // gift value and price tables.
        if (PlayerPrefs.GetInt("IsBigGiftBought") < 6) {
            for (int i = 0; i < giftToolCountText.Length; i++) {
                giftToolCountText[i].text = "x" + DataManager.giftToolValue[PlayerPrefs.GetInt("IsBigGiftBought")].ToString();
            }

            giftGoldText.text = "x" + DataManager.giftGoldValue[PlayerPrefs.GetInt("IsBigGiftBought")].ToString();
            giftPriceText.text = "$" + DataManager.giftPrice[PlayerPrefs.GetInt("IsBigGiftBought")].ToString();
            scroll.enabled = true;
            gift.SetActive(true);

            // The tier is read again when the button is clicked, and purchase indices start at 8.
            // For example, tier 2 calls Buy(10).
            giftButton.onClick.AddListener(() => Buy(8 + PlayerPrefs.GetInt("IsBigGiftBought")));
        } else {
            gift.SetActive(false);
        }

        // There are four layouts, depending on whether a gift tier remains and whether the
        // first-purchase offer is still shown.
        if (PlayerPrefs.GetInt("IsBigGiftBought") < 6 && PlayerPrefs.GetInt("IsFirstGoBought") == 0) {
            gift.transform.localPosition = new Vector3(0, 560, 0);
            goodsSlot.transform.localPosition = new Vector3(0, -350, 0);
        } else if (PlayerPrefs.GetInt("IsBigGiftBought") < 6 && PlayerPrefs.GetInt("IsFirstGoBought") != 0) {
            gift.transform.localPosition = new Vector3(0, 860, 0);
            goodsSlot.transform.localPosition = new Vector3(0, -50, 0);
        } else if (PlayerPrefs.GetInt("IsBigGiftBought") >= 6 && PlayerPrefs.GetInt("IsFirstGoBought") == 0) {
            goodsSlot.transform.localPosition = new Vector3(0, 60, 0);
        } else {
            goodsSlot.transform.localPosition = new Vector3(0, 350, 0);
        }
    }

    public void OnMove() 
    {
        for (int i = 0; i < particle.Length; i++) {
            // A particle is hidden once its world y reaches 14 or more.
            particle[i].SetActive(particle[i].transform.position.y < 14);
        }
    }

    public void ShowGoldValue() 
    {
        for (int i = 0; i < goldValue.Length; i++) {
            goldValue[i].text = DataManager.goldShopValue[i].ToString();
        }
        for (int i = 0; i < goldPrice.Length; i++) {
            goldPrice[i].text = "$" + DataManager.goldShopPrice[i].ToString();
        }
    }

    IEnumerator ShowParticle(bool show, float time) 
    {
        yield return new WaitForSeconds(time);
        for (int i = 0; i < particle.Length; i++) {
            particle[i].SetActive(show);
        }
    }
    public void Exit() 
    {
        StartCoroutine(ShowParticle(false, 0f));
        PanelManager.instance.ExitPanel();
        
    }

    public void Buy(int index) 
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SystemPorting.SendStatisticsToAndroid("coins_store_buy" + index + "_taped");
        if (DataManager.isTest) {
            // In test mode, the bought notification is sent straight to the SystemNotify object as
            // well as calling BuyItem.
            GameObject.Find("SystemNotify").GetComponent<SystemNotify>().notifyItemBought(index.ToString());
        }
        SystemPorting.BuyItem(index);
    }

    public IEnumerator ButtonAni(GameObject go) 
    {
        // The first wait is one second, then five scale tweens run in a chain lasting 0.2 + 0.2 +
        // 0.15 + 0.15 + 0.15 = 0.85 seconds.
        yield return new WaitForSeconds(1f);
        float scale = 0.08f;
        go.transform.DOScale(new Vector3(1 + scale, 1 - scale / 2, 1), 0.2f).Play().OnComplete(() => {
            go.transform.DOScale(new Vector3(1 - scale, 1 + scale / 2, 1), 0.2f).Play().OnComplete(() => {
                go.transform.DOScale(new Vector3(1 + scale * 0.8f, 1 - scale / 2, 1), 0.15f).Play().OnComplete(() => {
                    go.transform.DOScale(new Vector3(1 - scale * 0.8f, 1 + scale / 2, 1), 0.15f).Play().OnComplete(() => {
                        go.transform.DOScale(new Vector3(1, 1, 1), 0.15f).Play().OnComplete(() => {
                        });
                    });
                });

            });
        });
        // The two-second wait starts with the chain, so each later cycle takes three seconds.
        // Unity stops these coroutines when OnExit deactivates the object.
        yield return new WaitForSeconds(2f);
        StartCoroutine(ButtonAni(go));
    }

    public override void OnExit()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        gameObject.SetActive(false);
    }

    public override void OnPause() 
    {
        for (int i = 0; i < particle.Length; i++) {
            particle[i].SetActive(false);
        }
    }

    public override void OnResume() 
    {
        for (int i = 0; i < particle.Length; i++) {
            particle[i].SetActive(true);
        }
    }
}
