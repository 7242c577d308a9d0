/*
 * Shows the fish-tank detail panel for the fish type held in the static fishType, which keeps its
 * value between openings. OnEnter sends a statistic, tints the slots by whether they are unlocked,
 * shows the details for the stored type and scrolls to it. ShowPanel, used by buttons, and
 * ShowPanelFirst, which plays no sound, both refresh the model, stars, data, price and title, then
 * move the selection mark. A type counts as locked when FishSlot.canClick is false and
 * DataManager.isTest is off; it then shows placeholder text, and Buy and Sell do nothing. Buying
 * and selling go through FishSpawn.instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelFish : PanelBase {
    
    public static int fishType;
    public GameObject mark;
    public GameObject[] slot;
    public GameObject[] title;
    public GameObject[] scrollFishGo;
    public Image[] slotImage;
    public Sprite[] slotSprite;

    public GameObject[] fishGo;
    public GameObject[] fishStar;

    /// <summary>
    /// These tables are indexed by fishType and hold 8 entries. Only row 0 of producingValue is
    /// read in this class.
    /// </summary>
    public static int[] unitValue = new int[] {
        1, 1, 1, 1, 1, 1, 1, 1
    };
    public static float[,] producingValue = new float[,]{
        {400, 700, 1200, 2000, 3400, 5000, 7200, 10200},
        {800, 1100, 1600, 2600, 3800, 5400, 7600, 10600},
        {1400, 1700, 2200, 3200, 4400, 6000, 8200, 11200}
    };
    public static int[] buyPriceValue = new int[] {
        20, 48, 100, 200, 320, 480, 700, 1000
    };
    public Text fishCount;
    public Text fishUnit;
    public Text fishProducing;
    public Image fishProducingGold;
    public Sprite [] fishProducingSprite;
    public Text buyPrice;
    public Text sellPrice;
    public GameObject scorllGo;
    public GameObject scrollContent;
    /// <summary>
    /// There is one content offset per fish type. The first two and the last two entries are equal,
    /// so the list stops scrolling at either end.
    /// </summary>
    Vector3[] scrollPos = new Vector3[] {
        new Vector3(493,25,0),
        new Vector3(493,25,0),
        new Vector3(293,25,0),
        new Vector3(93,25,0),
        new Vector3(-107,25,0),
        new Vector3(-307,25,0),
        new Vector3(-493,25,0),
        new Vector3(-493,25,0)
    };

    public override void OnEnter()
    {
        base.OnEnter();
        // The statistic name uses fishType + 1, so type 0 is reported as fish1.
        SystemPorting.SendStatisticsToAndroid("fish_tank_fish" + (fishType + 1).ToString() + "_taped");
        
        scorllGo.SetActive(true);
        ShowSlot();
        ShowPanelFirst(fishType);
        ShowScroll();
        
    }

    public void ShowPanel(int index) 
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        fishType = index;
        ShowFishModel();
        ShowFishStar();
        ShowFishData();
        ShowPrice();
        ShowTitle();
        mark.transform.localPosition = slot[index].transform.localPosition + new Vector3(70, -60, 0);
    }

    public void ShowPanelFirst(int index) 
    {
        fishType = index;
        ShowFishModel();
        ShowFishStar();
        ShowFishData();
        ShowPrice();
        ShowTitle();
        mark.transform.localPosition = slot[index].transform.localPosition + new Vector3(70, -60, 0);
    }

    public void ShowTitle() 
    {
        for (int i = 0; i < title.Length; i++) {
            title[i].SetActive(i == fishType);
        }
    }

    public void ShowSlot() 
    {
        for (int i = 0; i < slot.Length; i++) {
            // Slot sprite 0 marks an unlocked slot and sprite 1 a locked one. Renderer.material
            // hands each renderer its own material instance, so the grey tint does not change the
            // shared asset.
            slotImage[i].sprite = slotSprite[FishSlot.canClick[i] ? 0 : 1];
            if (FishSlot.canClick[i] || DataManager.isTest) {
                Renderer[] fatherRenderer = slot[i].GetComponentsInChildren<Renderer>();
                for (int j = 0; j < fatherRenderer.Length; j++) {
                    fatherRenderer[j].material.color = new Color(1, 1, 1, 1);
                }
            } else {
                Renderer[] fatherRenderer = slot[i].GetComponentsInChildren<Renderer>();
                for (int j = 0; j < fatherRenderer.Length; j++) {
                    fatherRenderer[j].material.color = new Color(0.5f, 0.5f, 0.5f, 1f);     
                }
            }
        }
    }

    public void ShowFishModel() 
    {
        for (int i = 0; i < fishGo.Length; i++) {
            fishGo[i].SetActive(i == fishType);
        }
    }

    public void ShowFishStar() 
    {
        // Types 0 to 2 get one star, 3 to 5 get two, 6 and 7 get three, and any other value gets
        // none.
        int starCount = 0;
        if (fishType == 0 || fishType == 1 || fishType == 2) {
            starCount = 1;
        } else if (fishType == 3 || fishType == 4 || fishType == 5) {
            starCount = 2;
        } else if (fishType == 6 || fishType == 7) {
            starCount = 3;
        }
        for (int i = 0; i < fishStar.Length; i++) {
            fishStar[i].SetActive(i < starCount);
        }
    }

    public void ShowFishData() 
    {
        fishCount.text = "x" + DataManager.GetFishCount(fishType);
        fishUnit.text = unitValue[fishType].ToString();
        if (FishSlot.canClick[fishType] || DataManager.isTest) {
            // Values of 1000 or more are divided by 1000 and shown with fishProducingSprite[0].
            // For example, type 3 gives 2000 → "2/2.5H" and type 4 gives 3400 → "3.4/2.5H".
            // Smaller values appear unchanged with sprite 1, for example 400 → "400/2.5H".
            if (producingValue[0, fishType] >= 1000) {
                fishProducingGold.sprite = fishProducingSprite[0];
                fishProducing.text = (producingValue[0, fishType] / 1000).ToString() + "/2.5H";
            } else {
                fishProducingGold.sprite = fishProducingSprite[1];
                fishProducing.text = (producingValue[0, fishType]).ToString() + "/2.5H";
            }
        } else {
            fishProducing.text = "??/2.5H";
        }
    }

    public void ShowPrice() 
    {
        if (FishSlot.canClick[fishType] || DataManager.isTest) {
            buyPrice.text = buyPriceValue[fishType].ToString();
            // The sell price uses integer division by three. For example, 20 → 6 and 48 → 16.
            sellPrice.text = (buyPriceValue[fishType] / 3).ToString();
        } else {
            buyPrice.text = "???";
            sellPrice.text = "???";
        }
    }

    public void Exit() 
    {
        PanelManager.instance.ExitPanel();
        scorllGo.SetActive(false);
    }

    public void Buy() 
    {
        if (FishSlot.canClick[fishType] || DataManager.isTest) {
            AudioManager.instance.PlaySound(SoundName.ButtonClick);
            // Gold is checked against the price before FishSpawn.AddFish is given that price.
            // Without enough gold, the GoldShop panel opens instead.
            if (DataManager.GetGoldCount() >= buyPriceValue[fishType]) {
                FishSpawn.instance.AddFish(fishType, buyPriceValue[fishType]);
                ShowFishData();
            } else {
                PanelManager.instance.EnterPanel(PanelType.GoldShop);
            }
        }
    }

    public void Sell() 
    {
        // Unlike Buy, the click sound plays even when the type is locked.
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        if (FishSlot.canClick[fishType] || DataManager.isTest) {
            FishSpawn.instance.SellFish(fishType);
            ShowFishData();
        }
    }

    public void ShowScroll() 
    {
        scrollContent.transform.localPosition = scrollPos[fishType];
    }
}
