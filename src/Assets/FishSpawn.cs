/*
 * Runs the fish tank: it spawns fish objects from saved per-type counts, adds bought or queued
 * fish, sells them, and drives feeding and collecting. Each of the 8 fish types has a stack in
 * fishGo, with the newest fish on top, and fishList holds the same fish in insertion order. A
 * fish's fishIndex is its 1-based position in its type's stack, and that number is the key for its
 * saved hunger and timer data in DataManager. Tank occupancy is weighted by PanelFish.unitValue
 * and checked against DataManager's pool capacity before fish are added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class FishSpawn : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so FoodSlot and other scripts can reach the tank through FishSpawn.instance.
    /// </summary>
    public static FishSpawn instance;
    public GameObject[] fishPrefab;
    /// <summary>
    /// One stack per fish type, indexed by type. Selling pops the top fish, so the indexes in a
    /// type stay contiguous from 1 to Count.
    /// </summary>
    private Stack<GameObject>[] fishGo;
    /// <summary>
    /// A flat view of every live fish, used to restart swimming, to collect, and to feed in the
    /// version 1.3 and lower branch.
    /// </summary>
    private List<GameObject> fishList = new List<GameObject>();
    /// <summary>
    /// Local scale multiplier per fish type, indexed like fishPrefab. Type 5 is drawn at 30 and
    /// every other type at 40.
    /// </summary>
    internal int[] scale = { 40, 40, 40, 40, 40, 30, 40, 40 };

    public GameObject goldPos;
    public Text fishCount;
    public GameObject fishGoldPrefab;
    public GameObject[] fishFoodPrefab;
    public GameObject[] feedFoodPrefab;
    public GameObject fishhungerPrefab;

    /// <summary>
    /// Raised by Collect after every fish has collected; FoodSlot subscribes to refresh its slots.
    /// </summary>
    public static Action onCollect;
    public Image collectButton;

    /// <summary>
    /// Fish types waiting to enter the tank. They are only spawned when FishBonus runs, which
    /// happens each time the tank is enabled.
    /// </summary>
    public static List<int> addFishType = new List<int>();

    private void Awake()
    {
        instance = this;
        // The stacks must exist before SetFish, which pushes into them.
        fishGo = new Stack<GameObject>[8];
        for (int i = 0; i < fishGo.Length; i++)
        {
            fishGo[i] = new Stack<GameObject>();
        }
        SetFish();
        DataManager.onChangeFish += ShowFishCount;
    }

    private void OnEnable()
    {
        SystemPorting.SendStatisticsToAndroid("fish_tank_open");
        // Swimming is restarted here because the drop-in tween in AddFish starts swimming only
        // while the tank is active.
        for (int i = 0; i < fishList.Count; i++)
        {
            fishList[i].GetComponent<Fish>().SwimStart();
        }
        FishBonus();
    }

    /// <summary>
    /// Adds queued fish in order until the next one would exceed capacity. For example, with the
    /// queue [2, 3, 4], if type 4 does not fit at i = 2, RemoveRange(0, 2) leaves [4] queued and
    /// the capacity panel opens. The whole queue is cleared only when every entry fit.
    /// </summary>
    public void FishBonus()
    {
        if (addFishType.Count > 0)
        {
            for (int i = 0; i < addFishType.Count; i++)
            {
                if (GetFishCount() + PanelFish.unitValue[addFishType[i]] > DataManager.GetFishPoolCapacity())
                {
                    addFishType.RemoveRange(0, i);
                    PanelManager.instance.EnterPanel(PanelType.PoolCapacity);
                    return;
                }
                AddFish(addFishType[i]);
            }
            addFishType.Clear();
        }
    }

    private void Start()
    {
        ShowFishCount();
    }

    public void ShowFishCount()
    {
        // The numerator is the weighted occupancy from GetFishCount, not the number of fish
        // objects.
        fishCount.text = GetFishCount() + "/" + DataManager.GetFishPoolCapacity();
    }

    /// <summary>
    /// Rebuilds the tank from DataManager's saved count for each of the 8 types. Each fish is given
    /// the index equal to the stack size right after its push, so indexes come out as 1..n in spawn
    /// order.
    /// </summary>
    public void SetFish()
    {
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < DataManager.GetFishCount(i); j++)
            {
                GameObject tempFish = Instantiate(fishPrefab[i]);
                fishGo[i].Push(tempFish);
                fishList.Add(tempFish);
                tempFish.transform.SetParent(transform);
                tempFish.transform.localScale = Vector3.one * scale[i];
                // Restored fish appear at a random spot in the tank. Fish added later drop in from
                // y = 300 instead.
                tempFish.transform.localPosition = new Vector3(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-100, -500));
                tempFish.GetComponent<Fish>().fishIndex = fishGo[i].Count;
            }
        }
    }

    /// <summary>
    /// Buying path. When the fish's unit value fits in the remaining capacity, it charges price
    /// through ChangeGoldCount, spawns the fish above the tank and tweens it down to y = 0 over 1
    /// second. It then adds 1 to the saved count for the type, the same delta that SellFish takes
    /// back with -1. Otherwise it opens the capacity panel and charges nothing.
    /// </summary>
    public void AddFish(int fishType, int price)
    {
        if (GetFishCount() + PanelFish.unitValue[fishType] <= DataManager.GetFishPoolCapacity())
        {
            SystemPorting.SendStatisticsToAndroid("fish_tank_fish" + (fishType + 1) + "_buy_taped");
            DataManager.ChangeGoldCount(-price);
            GameObject tempFish = Instantiate(fishPrefab[fishType]);
            fishGo[fishType].Push(tempFish);
            fishList.Add(tempFish);
            tempFish.transform.SetParent(transform);
            tempFish.transform.localScale = Vector3.one * scale[fishType];
            tempFish.transform.localPosition = new Vector3(UnityEngine.Random.Range(-200, 200), 300, -200);
            tempFish.GetComponent<Fish>().fishIndex = fishGo[fishType].Count;
            DataManager.SetFishCount(fishType, 1);
            // Only the first fish ever added, while the IsFirstFeed preference is still 0, takes
            // this branch. It sets the flag, stores a used time of 0 and writes the current day,
            // hour, minute and second under this fish's keys, with 30 subtracted from the minute
            // and second fields. Those fields can become negative.
            if (PlayerPrefs.GetInt("IsFirstFeed") == 0)
            {
                PlayerPrefs.SetInt("IsFirstFeed", 1);
                int index = fishGo[fishType].Count;
                DataManager.SetFishUsedTimer(fishType, fishGo[fishType].Count, 0);
                PlayerPrefs.SetInt(fishType + "Fish" + index + "Day", DateTime.Now.DayOfYear);
                PlayerPrefs.SetInt(fishType + "Fish" + index + "Hour", DateTime.Now.Hour);
                PlayerPrefs.SetInt(fishType + "Fish" + index + "Minute", DateTime.Now.Minute - 30);
                PlayerPrefs.SetInt(fishType + "Fish" + index + "Second", DateTime.Now.Second - 30);
            }
            else
            {
                // Every later fish gets a fresh timer and starts with fishProcuceTime as its used
                // time.
                DataManager.SetFishTimer(fishType, fishGo[fishType].Count);
                DataManager.SetFishUsedTimer(fishType, fishGo[fishType].Count, DataManager.fishProcuceTime);
            }

            tempFish.transform.DOLocalMoveY(0, 1f).Play().OnComplete(()=> {
                // The callback can run after the tank was closed. In that case swimming is left
                // for OnEnable to start.
                if (gameObject.activeSelf)
                {
                    tempFish.GetComponent<Fish>().SwimStart();
                }
            });
        }
        else
        {
            PanelManager.instance.EnterPanel(PanelType.PoolCapacity);
        }
    }

    /// <summary>
    /// Same spawn and save steps as the buying overload, but with no price and no capacity check.
    /// FishBonus does the capacity check itself before calling this. In the first-feed branch the
    /// minute and second fields are shifted by 1440 instead of 30.
    /// </summary>
    public void AddFish(int fishType)
    {
        GameObject tempFish = Instantiate(fishPrefab[fishType]);
        fishGo[fishType].Push(tempFish);
        fishList.Add(tempFish);
        tempFish.transform.SetParent(transform);
        tempFish.transform.localScale = Vector3.one * scale[fishType];
        tempFish.transform.localPosition = new Vector3(UnityEngine.Random.Range(-200, 200), 300, -200);
        tempFish.GetComponent<Fish>().fishIndex = fishGo[fishType].Count;
        DataManager.SetFishCount(fishType, 1);
        if (PlayerPrefs.GetInt("IsFirstFeed") == 0)
        {
            PlayerPrefs.SetInt("IsFirstFeed", 1);
            int index = fishGo[fishType].Count;
            DataManager.SetFishUsedTimer(fishType, fishGo[fishType].Count, 0);
            PlayerPrefs.SetInt(fishType + "Fish" + index + "Day", DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt(fishType + "Fish" + index + "Hour", DateTime.Now.Hour);
            PlayerPrefs.SetInt(fishType + "Fish" + index + "Minute", DateTime.Now.Minute - 1440);
            PlayerPrefs.SetInt(fishType + "Fish" + index + "Second", DateTime.Now.Second - 1440);
        }
        else
        {
            DataManager.SetFishTimer(fishType, fishGo[fishType].Count);
            DataManager.SetFishUsedTimer(fishType, fishGo[fishType].Count, DataManager.fishProcuceTime);
        }

        tempFish.transform.DOLocalMoveY(0, 1f).Play().OnComplete(() => {
            if (gameObject.activeSelf)
            {
                tempFish.GetComponent<Fish>().SwimStart();
            }
        });
    }

    /// <summary>
    /// Weighted occupancy: for each type, the stack size times PanelFish.unitValue for that type.
    /// For example, 3 fish of a type worth 2 plus 1 fish worth 5 gives 11.
    /// </summary>
    public int GetFishCount()
    {
        int count = 0;
        for (int i = 0; i < fishGo.Length; i++)
        {
            count += (fishGo[i].Count * PanelFish.unitValue[i]);
        }
        return count;
    }

    /// <summary>
    /// Counts the fish whose CanFeed is true. Above version 1.3 only fish of type index are
    /// counted. Otherwise every fish in the tank counts, whatever index is.
    /// </summary>
    public int GetHungerFishCount(int index)
    {
        if (PlayerPrefs.GetFloat("Version") > 1.3f)
        {
            int fishCount = 0;
            List<GameObject> tempList = new List<GameObject>();
            // Copying the stack gives a list in pop order, so the newest fish of the type comes
            // first.
            tempList.AddRange(fishGo[index]);
            for (int j = 0; j < tempList.Count; j++)
            {
                if (tempList[j].GetComponent<Fish>().CanFeed())
                {
                    fishCount++;
                }
            }
            return fishCount;
        }
        else
        {
            int fishCount = 0;
            for (int j = 0; j < fishList.Count; j++)
            {
                if (fishList[j].GetComponent<Fish>().CanFeed())
                {
                    fishCount++;
                }
            }
            return fishCount;
        }
    }

    /// <summary>
    /// Sells only the newest fish of the type and does nothing when the type has none. That fish's
    /// hunger and timers are reset before it is destroyed, so a fish later pushed into the same
    /// index starts from fresh saved data.
    /// </summary>
    public void SellFish(int fishType)
    {
        if (fishGo[fishType].Count > 0)
        {
            SystemPorting.SendStatisticsToAndroid("fish_tank_fish" + (fishType + 1) + "_sell_taped");

            AudioManager.instance.PlaySound(SoundName.GoldCollcet);
            DataManager.SetFishHunger(fishType, fishGo[fishType].Peek().GetComponent<Fish>().fishIndex, 0);
            DataManager.SetFishTimer(fishType, fishGo[fishType].Peek().GetComponent<Fish>().fishIndex);
            DataManager.SetFishUsedTimer(fishType, fishGo[fishType].Peek().GetComponent<Fish>().fishIndex, DataManager.fishProcuceTime);
            fishList.Remove(fishGo[fishType].Peek());
            // Indicators are separate objects parented to the tank, not to the fish, so they are
            // hidden before the fish is destroyed.
            fishGo[fishType].Peek().GetComponent<Fish>().HideFood();
            fishGo[fishType].Peek().GetComponent<Fish>().HideGold();
            fishGo[fishType].Peek().GetComponent<Fish>().HideHunger();
            Destroy(fishGo[fishType].Pop());
            // The refund is a third of the buy price, using integer division: 100 refunds 33.
            DataManager.ChangeGoldCount(PanelFish.buyPriceValue[fishType] / 3);
            DataManager.SetFishCount(fishType, -1);
        } 
    }

    /// <summary>
    /// Creates the gold indicator lazily, once per fish. A second call while the fish still holds
    /// one does nothing. ShowFood, FeedFood and ShowHunger follow the same pattern.
    /// </summary>
    public void ShowGold(GameObject fish)
    {
        if (fish.GetComponent<Fish>().fishGold == null)
        {
            GameObject tempGold = Instantiate(fishGoldPrefab);
            tempGold.transform.SetParent(transform);
            tempGold.transform.localScale = Vector3.one;
            fish.GetComponent<Fish>().fishGold = tempGold;
        }
    }

    public void ShowFood(GameObject fish, int index)
    {
        // At version 1.3 or lower every fish uses the first food prefab, whatever index was
        // passed.
        if (PlayerPrefs.GetFloat("Version") <= 1.3f)
        {
            index = 0;
        }
        if (fish.GetComponent<Fish>().fishFood == null)
        {
            GameObject tempFood = Instantiate(fishFoodPrefab[index]);
            tempFood.transform.SetParent(transform);
            tempFood.transform.localScale = Vector3.one;
            fish.GetComponent<Fish>().fishFood = tempFood;
        }
    }

    public void FeedFood(GameObject fish, int index)
    {
        if (fish.GetComponent<Fish>().feedFood == null)
        {
            GameObject feedFood = Instantiate(feedFoodPrefab[index]);
            feedFood.transform.SetParent(transform);
            feedFood.transform.localScale = Vector3.one;
            fish.GetComponent<Fish>().feedFood = feedFood;
        }
    }

    public void ShowHunger(GameObject fish)
    {
        if (fish.GetComponent<Fish>().fishHunger == null)
        {
            GameObject tempHunger = Instantiate(fishhungerPrefab);
            tempHunger.transform.SetParent(transform);
            tempHunger.transform.localScale = Vector3.one;
            fish.GetComponent<Fish>().fishHunger = tempHunger;
        }
    }

    /// <summary>
    /// Does nothing unless at least one fish can collect. After each fish collects, onCollect lets
    /// listeners refresh, and then the button's visibility is recomputed.
    /// </summary>
    public void Collect()
    {
        if (CanCollect())
        {
            SystemPorting.SendStatisticsToAndroid("fish_tank_collect_taped");
            AudioManager.instance.PlaySound(SoundName.ButtonClick);
            for (int i = 0; i < fishList.Count; i++)
            {
                fishList[i].GetComponent<Fish>().Collect();
            }
            if (onCollect != null)
            {
                onCollect();
            }
            SetCollectButton();
        }
    }

    private bool CanCollect()
    {
        for (int i = 0; i < fishList.Count; i++)
        {
            if (fishList[i].GetComponent<Fish>().canCollect)
            {
                return true;
            }
        }
        return false;
    }

     /// <summary>
     /// The collect button is visible exactly when some fish has canCollect set.
     /// </summary>
     public void SetCollectButton()
    {
        if (CanCollect())
        {
            collectButton.gameObject.SetActive(true);
        }
        else
        {
            collectButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Feeds at most one fish, the first whose CanFeed is true, because of the break. For that fish
    /// it zeroes the used time, restarts the timer, adds hunger to its saved hunger and sets its
    /// produce value, then starts the fish's Feed coroutine. If no fish can feed, nothing changes.
    /// </summary>
    public void Feed(int index, float hunger)
    {
        if (PlayerPrefs.GetFloat("Version") > 1.3f)
        {
            List<GameObject> tempList = new List<GameObject>();
            tempList.AddRange(fishGo[index]);
            for (int j = 0; j < tempList.Count; j++)
            {
                if (tempList[j].GetComponent<Fish>().CanFeed())
                {
                    int t_fishType = tempList[j].GetComponent<Fish>().fishType;
                    int t_fishIndex = tempList[j].GetComponent<Fish>().fishIndex;
                    DataManager.SetFishUsedTimer(t_fishType, t_fishIndex, 0);
                    DataManager.SetFishTimer(t_fishType, t_fishIndex);
                    DataManager.SetFishHunger(t_fishType, t_fishIndex, DataManager.GetFishHunger(t_fishType, t_fishIndex) + hunger);
                    // In this branch only the chosen food type's fish are searched, and the
                    // produce value is set to 0.
                    DataManager.SetFishProduceValue(t_fishType, t_fishIndex, 0);
                    tempList[j].GetComponent<Fish>().ShowStatusOnFeed();
                    StartCoroutine(tempList[j].GetComponent<Fish>().Feed(index));
                    break;
                }
            }
        }
        else
        {
            // In this branch fishList is searched in insertion order, so the oldest feedable fish
            // of any type is fed. The food index is stored as its produce value.
            for (int j = 0; j < fishList.Count; j++)
            {
                if (fishList[j].GetComponent<Fish>().CanFeed())
                {
                    int t_fishType = fishList[j].GetComponent<Fish>().fishType;
                    int t_fishIndex = fishList[j].GetComponent<Fish>().fishIndex;
                    DataManager.SetFishUsedTimer(t_fishType, t_fishIndex, 0);
                    DataManager.SetFishTimer(t_fishType, t_fishIndex);
                    DataManager.SetFishHunger(t_fishType, t_fishIndex, DataManager.GetFishHunger(t_fishType, t_fishIndex) + hunger);
                    DataManager.SetFishProduceValue(t_fishType, t_fishIndex, index);
                    fishList[j].GetComponent<Fish>().ShowStatusOnFeed();
                    StartCoroutine(fishList[j].GetComponent<Fish>().Feed(index));
                    break;
                }
            }
        }
    }
}
