/*
 * Drives the row of food slots. Each slot shows either its price or a lock, based on DataManager
 * stage status. Buying spends currency and feeds one fish through FishSpawn. The slots refresh
 * whenever fish collect or report a status change. Above version 1.3 the new lock art and slots 3
 * and up are shown; otherwise the old lock art and only slots 0 to 2.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FoodSlot : MonoBehaviour
{
    /// <summary>
    /// When set, the tip mask is shown on enable. The first Buy or Tip clears it and tweens slot 0
    /// back to unit scale.
    /// </summary>
    public static bool isTip;

    /// <summary>
    /// For slot i the code checks stage slotUnLockLevel[i] + 1. A false status shows the price and
    /// makes the slot clickable, and true shows the lock.
    /// </summary>
    public static int[] slotUnLockLevel = { 0, 30, 60, 60, 60, 60, 60,60,60 };
    public GameObject[] oldLock;
    public GameObject[] newLock;
    public Image[] slot;
    public GameObject[] lockGo;
    public GameObject[] priceGo;
    public GameObject[] mask;
    public Text[] priceText;
    public GameObject tipMask;
    /// <summary>
    /// Filled by SetSlotStatus and read by Buy.
    /// </summary>
    public static bool[] canClick = new bool[8];

    public GameObject scroll;

    private void Awake()
    {
        FishSpawn.onCollect += SetSlotStatus;
        Fish.onShowStatus += SetSlotStatus;
    }

    private void OnEnable()
    {
        for (int i = 0; i < oldLock.Length; i++)
        {
            oldLock[i].SetActive(PlayerPrefs.GetFloat("Version") <= 1.3f);
        }
        for (int j = 0; j < newLock.Length; j++)
        {
            newLock[j].SetActive(PlayerPrefs.GetFloat("Version") > 1.3f);
        }

        for (int i = 3; i < slot.Length; i++)
        {
            slot[i].gameObject.SetActive(PlayerPrefs.GetFloat("Version") > 1.3f);
        }
        SetSlotStatus();
        FoodTip();
    }

    public void SetSlotStatus()
    {
        for (int i = 0; i < slot.Length; i++)
        {
            priceText[i].text = PanelFood.buyPriceValue[i].ToString();
            if (!DataManager.GetStageStatus(slotUnLockLevel[i] + 1))
            {
                lockGo[i].SetActive(false);
                priceGo[i].SetActive(true);
                canClick[i] = true;
                mask[i].SetActive(false);
            }
            else
            {
                lockGo[i].SetActive(true);
                priceGo[i].SetActive(false);
                canClick[i] = false;
                mask[i].SetActive(true);
            }
        }
    }

    public void Buy(int index)
    {
        if (isTip)
        {
            isTip = false;
            tipMask.SetActive(false);
            slot[0].transform.DOKill();
            slot[0].transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutQuad).Play();
        }

        // DataManager.isTest allows buying from a locked slot.
        if (canClick[index] || DataManager.isTest)
        {
            // Every food adds 0.25 hunger, except at version 1.3 or lower, where slot 1 adds 0.5
            // and slot 2 adds 1.
            float hunger = 0.25f;
            if (PlayerPrefs.GetFloat("Version") <= 1.3f)
            {
                if (index == 1)
                {
                    hunger = 0.5f;
                }
                else if (index == 2)
                {
                    hunger = 1f;
                }
            }
            AudioManager.instance.PlaySound(SoundName.ButtonClick);
            // The price is multiplied by this count, so buying costs nothing when no fish of the
            // type is hungry, and Feed then finds no fish to feed.
            int count = FishSpawn.instance.GetHungerFishCount(index) > 0 ? 1 : 0;
            // Affordability counts each gold as 1000 of the second currency. For example, 2 gold
            // and 500 silver total 2500, which covers a price of 1200. Only the second currency is
            // charged.
            if (DataManager.GetGoldCount() * 1000 + DataManager.GetGoldSilverCount() >= PanelFood.buyPriceValue[index] * count)
            {
                SystemPorting.SendStatisticsToAndroid("fish_tank_food" + (index + 1) + "_taped");
                DataManager.ChangeGoldSilverCount(-(PanelFood.buyPriceValue[index] * count));
                FishSpawn.instance.Feed(index, hunger);
                if (count > 0)
                {
                    // The FeedFish counter grows only when a fish was actually there to feed.
                    PlayerPrefs.SetInt("FeedFish", PlayerPrefs.GetInt("FeedFish") + 1);
                }
            }
            else
            {
                PanelManager.instance.EnterPanel(PanelType.GoldShop);
            }
        }
        SetSlotStatus();
    }

    public void Tip(int index)
    {
        if (isTip)
        {
            isTip = false;
            tipMask.SetActive(false);
            slot[0].transform.DOKill();
            slot[0].transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutQuad).Play();
        }

        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelFood.foodType = index;
        PanelManager.instance.EnterPanel(PanelType.Food);
    }

    private void FoodTip()
    {
        if (isTip)
        {
            tipMask.SetActive(true);
        }
    }

    /// <summary>
    /// At version 1.3 or lower, the scroll content snaps back to x = 670 whenever it moves below x
    /// = 665.
    /// </summary>
    public void ScrollLimit()
    {
        if (PlayerPrefs.GetFloat("Version") <= 1.3f)
        {
            if (scroll.transform.localPosition.x < 665f)
            {
                scroll.transform.localPosition = new Vector3(670f, scroll.transform.localPosition.y, scroll.transform.localPosition.z);
            }
        }
    }
}
