/*
 * Controls the pool entry on the map and sets the static instance in Awake. ShowPool shows or
 * hides the images, text and icon layout from DataManager.GetPoolIsLock; test mode forces the
 * shown look. When shown, it starts ShowStatus every 60 seconds. ShowStatus checks eight fish
 * kinds and shows a gold marker for collectable coins, or else a food marker for feeding. PoolAni
 * plays the unlock tween and clears the lock. PoolTip starts a highlight that OpenFishScene stops
 * before loading the fish scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OpenFish : MonoBehaviour
{
    public GameObject[] icons;
    public Image[] image;
    public Text poolText;
    public static OpenFish instance;
    bool isTip;
    public GameObject mask;
    public GameObject goldGo;
    public GameObject foodGo;
    /// <summary>
    /// Only ShowPool's shown branches set this; until then ShowStatus does nothing.
    /// </summary>
    bool isActive;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ShowPool();
    }

    void OnEnable()
    {
        goldGo.SetActive(false);
        foodGo.SetActive(false);
    }

    public void ShowPool()
    {
        if (!DataManager.GetPoolIsLock())
        {
            isActive = true;
            for (int i = 0; i < image.Length; i++)
            {
                image[i].enabled = true;
            }
			poolText.enabled = true;
            // The first ShowStatus runs immediately and then repeats every 60 seconds.
            InvokeRepeating("ShowStatus", 0, 60);
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
            }
        } else {
            for (int i = 0; i < image.Length; i++)
            {
                image[i].enabled = false;
            }
            poolText.enabled = false;
            for (int i = 0; i < icons.Length; i++)
            {
                // With the pool hidden, the icons move up to y 130.
                icons[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 130, 0);
            }
            if (DataManager.isTest)
            {
                isActive = true;
                for (int i = 0; i < image.Length; i++)
                {
                    image[i].enabled = true;
                }
                poolText.enabled = true;
                InvokeRepeating("ShowStatus", 0, 60);
                for (int i = 0; i < icons.Length; i++)
                {
                    icons[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
                }
            }
        }
    }

    public void ShowPoolAni()
    {
        StartCoroutine(PoolAni());
    }

    /// <summary>
    /// Moves to the front sorting layer and shrinks to 0.2 scale. It then grows to 0.88 over 0.5 s
    /// while anchoring at the origin over 1 s. On completion it clears the pool lock and returns to
    /// the Default layer.
    /// </summary>
    public IEnumerator PoolAni()
    {
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i].GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 0, 0);
        }
        Canvas canvas = GetComponent<Canvas>();
        canvas.sortingLayerName = "UIFront";
        for (int i = 0; i < image.Length; i++)
        {
            image[i].enabled = false;
        }
        poolText.enabled = false;
		transform.localScale = Vector3.one * 0.2f;
        transform.localPosition = new Vector3(0, 0, 0);
		for (int i = 0; i < image.Length; i++)
		{
			image[i].enabled = true;
		}
		poolText.enabled = true;
        transform.DOScale(Vector3.one * 0.88f, 0.5f).Play();
        transform.GetComponent<RectTransform>().
        DOAnchorPos3D(new Vector3(0, 0, 0), 1).
           OnComplete(() => 
           {
               DataManager.SetPoolIsLock(false);
				for (int i = 0; i < image.Length; i++)
				{
					image[i].enabled = true;
				}
				poolText.enabled = true;
			    canvas.sortingLayerName = "Default";
           })
           .Play();
        // The 2 s wait outlasts the 1 s move, so the lock is already cleared when ShowPool runs
        // and the shown branch is taken.
        yield return new WaitForSeconds(2);
        ShowPool();
    }

    /// <summary>
    /// Loops the scale between its current value and 0.95 forever, on the front layer with the mask
    /// shown. isTip lets OpenFishScene undo all of this.
    /// </summary>
    public void PoolTip()
    {
        isTip = true;
        mask.SetActive(true);
        Canvas canvas = GetComponent<Canvas>();
        canvas.sortingLayerName = "UIFront";
        transform.DOScale(Vector3.one * 0.95f, 0.5f).SetEase(Ease.OutQuad)
                 .SetLoops(-1, LoopType.Yoyo).Play();
    }

    public void OpenFishScene()
    {
        if (isTip)
        {
            isTip = false;
            mask.SetActive(false);
            Canvas canvas = GetComponent<Canvas>();
			canvas.sortingLayerName = "Default";
            // Killing the endless yoyo first lets the scale tween settle back to 1.
            transform.DOKill();
            transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutQuad).Play();
        }
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Level, SceneType.Fish);
    }

    /// <summary>
    /// Fish numbers are 1-based within each kind. Returns true at the first fish whose used time
    /// has reached fishProcuceTime and whose hunger is below 1.
    /// </summary>
    public bool GetFeedStatus()
    {
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < DataManager.GetFishCount(i); j++)
            {
                var usedTimer = DataManager.GetFishUsedTimer(i, j + 1);
                if (usedTimer >= DataManager.fishProcuceTime)
                {
                    if (DataManager.GetFishHunger(i, j + 1) < 1)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    bool GetCollectStatus()
    {
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < DataManager.GetFishCount(i); j++)
            {
                var timer = DataManager.GetFishTimer(i, j + 1);
                var usedTimer = DataManager.GetFishUsedTimer(i, j + 1);
                if (usedTimer < DataManager.fishProcuceTime)
                {
                    // Coins per time unit: the producing value for this fish and kind divided by
                    // fishProcuceTime.
                    var goldPercent = PanelFish.producingValue[DataManager.GetFishProduceValue(i, j + 1), i] / (DataManager.fishProcuceTime * 1f);
                    // Caps elapsed time to what is left of the production window. For example, a
                    // window of 100 with used 80 and timer 50 gives 20.
                    if (timer + usedTimer > DataManager.fishProcuceTime)
                    {
                        timer = DataManager.fishProcuceTime - usedTimer;
                    }
                    var tempGold = (int)(timer * goldPercent);
                    // Truncation can leave 0 coins. A fish that has filled its window still counts
                    // one, so it always reports collectable.
                    if (timer + usedTimer >= DataManager.fishProcuceTime && tempGold == 0)
                    {
                        tempGold = 1;
                    }
                    if (tempGold > 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public void ShowStatus()
    {
        if (!isActive)
        {
            return;
        }
        // Gold takes priority over food, and at most one marker is active at a time.
        if (GetCollectStatus())
        {
            goldGo.SetActive(true);
            foodGo.SetActive(false);
        }  else if (GetFeedStatus()) {
            goldGo.SetActive(false);
            foodGo.SetActive(true);
        } else {
            goldGo.SetActive(false);
			foodGo.SetActive(false);
        }
    }
}
