/*
 * Drives one aquarium fish: its random swimming, its feeding run, and the gold, food and hunger
 * overlays that follow it. Production timers live in DataManager per fishType and fishIndex, and
 * ShowStatus turns them into collectable gold, a food prompt, or nothing. ShowStatus runs on
 * enable and then repeatedly through InvokeRepeating. Collect credits the computed gold and
 * advances the used timer, and Feed pauses the refresh while the fish swims to food.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class Fish : MonoBehaviour {
    public int fishType;
    internal int fishIndex;
    bool isLeft;
    /// <summary>
    /// Overlays that follow the fish; null means the overlay is not shown, which Update and the
    /// Hide methods check.
    /// </summary>
    internal GameObject fishGold, fishFood, fishHunger;
    internal FishHunger fishHungerScript;
    int goldValue;
    public bool canCollect;
    bool canChangeHungerValue = true;
    int passedTime, usedTime;
    public static System.Action onShowStatus;
    internal GameObject feedFood;
    // Use this for initialization
    void Start () {
        // OnEnable runs before Start, so its first ShowStatus finds no hunger bar. The zero-delay
        // InvokeRepeating calls ShowStatus again at once, then every 60 seconds, or every second
        // in test mode.
        ShowHunger();
        InvokeRepeating("ShowStatus", 0, DataManager.isTest ? 1 : 60);
    }

    private void OnEnable()
    {
        canChangeHungerValue = true;
        ShowStatus();
        StartCoroutine(PlayAni());
    }

    IEnumerator PlayAni()
    {
        Animation ani = GetComponentInChildren<Animation>();
        yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 2f));
        ani.Play();
    }

    public void SwimStart() {
        // isLeft pairs a 0-degree yaw with targets at negative x and a 180-degree yaw with
        // positive x.
        isLeft = UnityEngine.Random.Range(-1f, 1f) > 0;
        transform.localEulerAngles = new Vector3(0, isLeft ? 0 : 180, 0);
        StartCoroutine(Swim());
    }

    IEnumerator Swim()
    {
        float time = UnityEngine.Random.Range(5f, 10f);
        transform.DOLocalMove(new Vector3(isLeft ? UnityEngine.Random.Range(-300, -200) : UnityEngine.Random.Range(200, 300), UnityEngine.Random.Range(-250, 250), UnityEngine.Random.Range(-100, -500)), time).Play().SetEase(Ease.Linear);
        // The fish turns back at 85% of the leg. The turn lasts 30% of the leg, so it overlaps the
        // next leg, which starts after the remaining 15%.
        yield return new WaitForSeconds(time * 0.85f);
        isLeft = !isLeft;
        transform.DOLocalRotate(new Vector3(0, isLeft ? 0 : 180, 0),0.3f* time, RotateMode.Fast).Play();
        yield return new WaitForSeconds(time * 0.15f);
        StartCoroutine(Swim());
    }

    public void ShowGold() {
        HideFood();
        FishSpawn.instance.ShowGold(gameObject);
    }

    public void HideGold()
    {
        if(fishGold!=null)
        {
            Destroy(fishGold);
            fishGold = null;
        }
    }

    public void ShowFood() {
        HideGold();
        FishSpawn.instance.ShowFood(gameObject,fishType);
    }

    public void HideFood()
    {
        if (fishFood != null)
        {
            Destroy(fishFood);
            fishFood = null;
        }
    }

    public void ShowHunger() {
        FishSpawn.instance.ShowHunger(gameObject);
        // FishSpawn.ShowHunger must leave fishHunger set, because it is dereferenced here.
        fishHungerScript = fishHunger.GetComponent<FishHunger>();
    }

    public void HideHunger()
    {
        if (fishHunger != null)
        {
            Destroy(fishHunger);
            fishHunger = null;
        }
    }
    void ShowHungerValue()
    {
        if (!canChangeHungerValue)
            return;
        // Share of the cycle still unspent: with a cycle of 100, a timer of 30 and a used time of
        // 20, the bar shows 0.5.
        float value = ((DataManager.fishProcuceTime - DataManager.GetFishTimer(fishType, fishIndex) - DataManager.GetFishUsedTimer(fishType, fishIndex)) / (DataManager.fishProcuceTime * 1f));
        fishHungerScript.ShowHunger(value);
    }

    // Update is called once per frame
    void Update () {
        if(fishGold != null)
        {
            // Overlays copy the fish's x and y every frame and sit at z -500.
            fishGold.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -500);
        }
        if (fishFood != null)
        {
            fishFood.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -500);
        }
        if (fishHunger != null)
        {
            fishHunger.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -500);
            if (fishType==2)
            {
                fishHunger.transform.localPosition = new Vector3(transform.localPosition.x+(isLeft?10:-10), transform.localPosition.y, -500);
            }
            ShowHungerValue();
        }
    }

    public void ShowStatus()
    {
        canCollect = false;
        passedTime = DataManager.GetFishTimer(fishType, fishIndex);
        usedTime = DataManager.GetFishUsedTimer(fishType, fishIndex);
        // When the cycle is fully used no gold shows: hunger below 1 shows the food prompt and the
        // bar, otherwise food, gold and bar are all hidden.
        if (usedTime>=DataManager.fishProcuceTime)
        {
            if (DataManager.GetFishHunger(fishType, fishIndex) < 1) {
                ShowFood();
                if (fishHunger != null)
                {
                    fishHunger.gameObject.SetActive(true);
                }
            }
            else
            {
                HideFood();
                HideGold();
                if (fishHunger != null)
                {
                    fishHunger.gameObject.SetActive(false);
                }
            }
            
        }else
        {
            float goldPercent = PanelFish.producingValue[DataManager.GetFishProduceValue(fishType, fishIndex), fishType] / (DataManager.fishProcuceTime * 1f);
            if((passedTime + usedTime) > DataManager.fishProcuceTime)
            {
                // Keeps passed plus used within the cycle. Example: with a cycle of 100, a
                // producing value of 50, passed 30 and used 80, passed becomes 20 and the gold is
                // (int)(20 × 0.5) = 10.
                passedTime = DataManager.fishProcuceTime-usedTime;
            }
            goldValue = (int)(passedTime*goldPercent);
            // A finished cycle pays at least 1 even when truncation gives 0.
            if ((passedTime + usedTime)>=DataManager.fishProcuceTime&&goldValue==0)
            {
                goldValue = 1;
            }
            if (goldValue>0)
            {
                canCollect = true;
                ShowGold();
            }
            else
            {
                HideFood();
                HideGold();
            }
        }
        if (onShowStatus != null)
            onShowStatus();
        FishSpawn.instance.SetCollectButton();
    }
    /// <summary>
    /// Same computation as ShowStatus, but apart from showing food when hungry it leaves the
    /// overlays alone and only updates canCollect, the cached timers and listeners.
    /// </summary>
    public void ShowStatusOnFeed()
    {
        canCollect = false;
        passedTime = DataManager.GetFishTimer(fishType, fishIndex);
        usedTime = DataManager.GetFishUsedTimer(fishType, fishIndex);
        if (usedTime >= DataManager.fishProcuceTime)
        {
            if (DataManager.GetFishHunger(fishType, fishIndex) < 1)
            {
                ShowFood();
            }
            else
            {
            }
        }
        else
        {
            float goldPercent = PanelFish.producingValue[DataManager.GetFishProduceValue(fishType, fishIndex), fishType] / (DataManager.fishProcuceTime * 1f);
            if ((passedTime + usedTime) > DataManager.fishProcuceTime)
            {
                passedTime = DataManager.fishProcuceTime - usedTime;
            }
            goldValue = (int)(passedTime * goldPercent);
            if((passedTime + usedTime)>=DataManager.fishProcuceTime && goldValue == 0)
            {
                goldValue = 1;
            }
            if (goldValue>0)
            {
                canCollect = true;
            }
            else
            {
            }
        }
        if (onShowStatus != null)
            onShowStatus();
        FishSpawn.instance.SetCollectButton();
    }
    public void Collect()
    {
        if(canCollect)
        {
            // goldValue and the timers come from the last status call.
            fishGold.GetComponent<FishGold>().AddGold(goldValue);
            // Storing passedTime + usedTime as the used time makes the ShowStatus clamp limit
            // later gold this cycle to what remains of fishProcuceTime.
            DataManager.SetFishUsedTimer(fishType, fishIndex, passedTime + usedTime);
            DataManager.SetFishTimer(fishType, fishIndex);        
            ShowStatus();
        }
    }

    public IEnumerator Feed(int index)
    {
        // Freezes the hunger bar and stops the periodic refresh until the fish reaches the food.
        canChangeHungerValue = false;
        CancelInvoke("ShowStatus");
        FishSpawn.instance.FeedFood(gameObject, index);
        // The call above must leave feedFood set.
        feedFood.transform.localPosition = new Vector3(UnityEngine.Random.Range(-200, 200), 300, -500);
        transform.DOKill();
        StopAllCoroutines();
        isLeft = transform.localPosition.x> feedFood.transform.localPosition.x;
        transform.DOLocalRotate(new Vector3(0, isLeft ? 0 : 180, 0), 0.5f, RotateMode.Fast).Play();
        feedFood.transform.DOLocalMoveY(UnityEngine.Random.Range(200, 100),1f).Play().OnComplete(()=>{
            float y = feedFood.transform.localPosition.y;
            feedFood.transform.DOLocalMoveY(y + 10, 0.5f).Play().SetLoops(-1, LoopType.Yoyo);
            // The fish swims at 100 units per second, and the food is destroyed when the fish is
            // 70 units short of it. Example: at a distance of 270 the swim takes 2.7 s and the
            // food goes after 200 / 270 × 2.7 = 2 s.
            float time = Vector3.Distance(feedFood.transform.localPosition, transform.localPosition)/100;
            Destroy(feedFood, (Vector3.Distance(feedFood.transform.localPosition, transform.localPosition)-70)/ Vector3.Distance(feedFood.transform.localPosition, transform.localPosition)*time);
            transform.DOLocalMove(new Vector3(feedFood.transform.localPosition.x, feedFood.transform.localPosition.y, transform.localPosition.z), time).Play().OnComplete(()=>{
                canChangeHungerValue = true ;
                feedFood = null;
                // On arrival the hunger bar resumes and the status refresh restarts every second.
                InvokeRepeating("ShowStatus", 0, DataManager.isTest ? 1 : 1);
            });
        });
        // The distance is taken before the food drops, so this wait roughly covers the one-second
        // drop plus the swim.
        yield return new WaitForSeconds(1+ Vector3.Distance(feedFood.transform.localPosition, transform.localPosition)/100);
        StartCoroutine(Swim());
    }

    public bool CanFeed()
    {
        bool canFeed = false;
        // Uses the usedTime cached by the last status call: feeding needs hunger at or below 0.9
        // and a fully used cycle.
        if(DataManager.GetFishHunger(fishType, fishIndex) <= 0.9f&&usedTime>=DataManager.fishProcuceTime)
        {
            canFeed = true;
        }
        return canFeed;
    }
}
