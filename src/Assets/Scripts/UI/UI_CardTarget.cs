/*
 * Sets up and animates the goal row of a card-matching level: a combo slot plus card goals, or a
 * row of ice-locked fish on fish levels. Initialize chooses which inspector objects are in play
 * and appends them to the private lists, which ShowMark and ShowBlue then index to stamp or clear
 * a goal. Fish goals run FishAni instead, which flies a hammer from the top used card, breaks the
 * ice and throws the fish off. ResetData clears the lists and restores fish transforms, and it
 * must run between two Initialize calls because Initialize only appends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class UI_CardTarget : MonoBehaviour
{
    /// <summary>
    /// Goals in play for the current level, in display order. The goal indexes passed to ShowMark
    /// and ShowBlue are positions in these lists.
    /// </summary>
    private List<GameObject> targetSlotList = new List<GameObject>();
    private List<GameObject> targetCardList = new List<GameObject>();
    private List<GameObject> targetMarkList = new List<GameObject>();
    private List<GameObject> targetIceList = new List<GameObject>();
    private List<GameObject> targetFishList = new List<GameObject>();

    /// <summary>
    /// Goals sit after the combo entry at a fixed offset: with a combo goal they start at index 2,
    /// without one at index 1. Initialize walks targetMark by targetCard's length and targetIce by
    /// targetFish's length, so each of those arrays must be at least as long as its partner.
    /// </summary>
    public GameObject[] targetSlot;
    public GameObject[] targetCard;
    public GameObject[] targetFish;
    public GameObject[] targetIce;
    public GameObject[] targetMark;
    /// <summary>
    /// Index 0 is the normal card face and index 1 the blue card face.
    /// </summary>
    public Sprite[] cardSprite;
    /// <summary>
    /// Filled by Initialize and used to put fish back after a throw, both in ShowMark with false
    /// and in ResetData.
    /// </summary>
    Vector3[] fishOriginalPos;
    Vector3[] fishOriginalScale;
    public GameObject harmmer;
    public GameObject harmmerEffect;
    public GameObject fallPos;
    /// <summary>
    /// One running FishAni per fish goal, stored at the goal index minus one so that hiding the
    /// goal can stop it.
    /// </summary>
    Coroutine[] fishAniCoroutine = new Coroutine[5];

    public Text targetComboText;

    //初始化目標預設值
    public IEnumerator Initialize(int targetCombo, int targetLength)
    {
        GameManager.instance.IsFishLevel();//是否是釣魚關卡
        // Blue cards take extra slots ahead of the goals, so 3 goals and 2 blue cards fill 5
        // slots.
        targetLength += GameManager.instance.blueCardCount;//目標數量+藍牌數量

        #region 紀錄魚初始位置
        // The positions are saved again on every call, so fish must already be back in place
        // before this runs. Otherwise the off-screen throw position would be saved as the
        // original.
        fishOriginalPos = new Vector3[targetFish.Length];
        fishOriginalScale = new Vector3[targetFish.Length];

        for (int i = 0; i < fishOriginalPos.Length; i++)
        {
            fishOriginalPos[i] = targetFish[i].transform.localPosition;
            fishOriginalScale[i] = targetFish[i].transform.localScale;
        }
        #endregion

        #region //初始化
        // Starts from a blank row: no cards, stamps, fish or ice are shown.
        for (int i = 0; i < targetCard.Length; i++)
        {
            targetCard[i].SetActive(false);
            targetMark[i].SetActive(false);
        }
        for (int i = 0; i < targetFish.Length; i++)
        {
            targetFish[i].transform.localEulerAngles = new Vector3(0, 359, 0);
            targetFish[i].SetActive(false);
            targetIce[i].SetActive(false);
        }
        #endregion

        #region //add target list
        // Example with targetLength 3: with a combo goal the lists get entry 0 and then 2, 3 and
        // 4; without one they get 1, 2 and 3, and targetSlot[1] serves as both the shown slot and
        // the first goal.
        if (targetCombo > 0)
        {
            targetSlot[0].SetActive(true);
            targetSlot[1].SetActive(false);
            targetSlotList.Add(targetSlot[0]);
            targetCardList.Add(targetCard[0]);
            targetMarkList.Add(targetMark[0]);
            for (int i = 0; i < targetLength; i++)
            {
                targetSlotList.Add(targetSlot[i + 2]);
                targetCardList.Add(targetCard[i + 2]);
                targetMarkList.Add(targetMark[i + 2]);
            }
        }
        else
        {
            targetSlot[1].SetActive(true);
            targetSlot[0].SetActive(false);
            for (int i = 0; i < targetLength; i++)
            {
                // On fish levels only the fish and ice lists are filled, so the card lists stay
                // empty.
                if (DataManager.isFishLevel)
                {
                    targetFishList.Add(targetFish[i]);
                    targetIceList.Add(targetIce[i]);
                }
                else
                {
                    targetSlotList.Add(targetSlot[i + 1]);
                    targetCardList.Add(targetCard[i + 1]);
                    targetMarkList.Add(targetMark[i + 1]);
                }
            }
        }
        // Index 0 is left alone because it belongs to the combo card.
        for (int i = 1; i < targetCard.Length; i++)
        {
            targetCard[i].GetComponent<Image>().sprite = cardSprite[0];
        }
        #endregion

        #region get target list
        //将卡牌设为蓝色
        if (GameManager.instance.blueCardCount > 0)
        {
            // Blue cards take the first goal positions. With a combo goal and 2 blue cards,
            // targetCard[2] and [3] turn blue; without a combo goal, [1] and [2] do.
            for (int i = 1; i <= GameManager.instance.blueCardCount; i++)
            {
                targetCard[GameManager.instance.targetCombo > 0 ? i + 1 : i].GetComponent<Image>().sprite = cardSprite[1];
            }
        }


        if (!DataManager.isFishLevel)
        {
            for (int i = 0; i < targetCardList.Count; i++)
            {
                targetCardList[i].SetActive(true);
                // Each card is activated and its spin and grow-in tweens are played after a
                // one-second wait. Because of that wait, four cards keep this coroutine running
                // for about four seconds.
                Tween rotateAni = targetCardList[i].transform.DORotate(new Vector3(0, 0, 360), 0.5f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuad);
                Tween scaleAni = targetCardList[i].transform.DOScale(Vector3.zero, 0.5f).From();
                yield return new WaitForSeconds(1);
                rotateAni.Play();
                scaleAni.Play();
            }
        }
        else
        {
            // Fish and their ice are all shown at once, with no intro animation.
            for (int i = 0; i < targetFishList.Count; i++)
            {
                targetFishList[i].SetActive(true);
                targetIceList[i].SetActive(true);
            }
        }
        #endregion
        ShowTargetCombo();
    }

    //顯示圖章
    public void ShowMark(int index, bool isShow)
    {
        //最後的index由主遊戲提供 是否有藍牌的數量
        if (DataManager.isFishLevel)
        {
            if (isShow)
            {
                // Goal indexes are 1-based here. The coroutine handle is kept so that un-marking
                // the same goal can stop the hammer sequence partway.
                targetFishList[index - 1].GetComponentInChildren<FishAniPlay>().Swim();
                fishAniCoroutine[index - 1] = StartCoroutine(FishAni(targetFishList[index - 1], index - 1));
            }
            else
            {
                // Undoes a mark: stops the hammer sequence, shows the ice again, kills the fish
                // tweens and restores the saved position, upright rotation and scale.
                targetFishList[index - 1].GetComponentInChildren<FishAniPlay>().Flow();
                StopCoroutine(fishAniCoroutine[index - 1]);
                targetIceList[index - 1].SetActive(true);
                targetFishList[index - 1].transform.DOKill();
                targetFishList[index - 1].transform.localPosition = fishOriginalPos[index - 1];
                targetFishList[index - 1].transform.localEulerAngles = new Vector3(0, 359, 0);
                targetFish[index - 1].transform.localScale = fishOriginalScale[index - 1];
            }
        }
        else
        {
            // Skips past the blue-card slots. Example: with a combo goal and 2 blue cards, goal 1
            // becomes list entry 3, which is targetMark[4], the first slot after the blue cards.
            index += GameManager.instance.blueCardCount;
            if (isShow)
            {
                if (GameManager.instance.targetCombo > 0)
                {
                    // Stamp pop: the mark starts at 3x size, shrinks to 1x over 0.3 s, then gives
                    // a small punch.
                    targetMarkList[index].transform.localScale = Vector3.one * 3;
                    targetMarkList[index].transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InQuad).Play().OnComplete(() =>
                    {
                        targetMarkList[index].transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1).Play();
                    });
                    targetMarkList[index].SetActive(true);
                }
                else
                {
                    // Without a combo entry at list position 0, the goal index is shifted down by
                    // one.
                    targetMarkList[index - 1].transform.localScale = Vector3.one * 3;
                    targetMarkList[index - 1].transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InQuad).Play().OnComplete(() =>
                   {
                       targetMarkList[index - 1].transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1).Play();
                   });
                    targetMarkList[index - 1].SetActive(true);
                }
            }
            else
            {
                if (GameManager.instance.targetCombo > 0)
                {
                    targetMarkList[index].SetActive(false);
                }
                else
                {
                    targetMarkList[index - 1].SetActive(false);
                }
            }
        }
    }

    //顯示藍牌
    public void ShowBlue(int index, bool isShow)
    {
        // Only indexes 1 to blueCardCount are accepted. No blue-card offset is added, so index 1
        // with a combo goal lands on list entry 1, the first blue slot.
        if (index > GameManager.instance.blueCardCount)
            return;

        if (isShow)
        {
            if (GameManager.instance.targetCombo > 0)
            {
                targetMarkList[index].transform.localScale = Vector3.one * 3;
                targetMarkList[index].transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InQuad).Play().OnComplete(() =>
                {
                    targetMarkList[index].transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1).Play();
                });
                targetMarkList[index].SetActive(true);
            }
            else
            {
                targetMarkList[index - 1].transform.localScale = Vector3.one * 3;
                targetMarkList[index - 1].transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InQuad).Play().OnComplete(() =>
               {
                   targetMarkList[index - 1].transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1).Play();
               });
                targetMarkList[index - 1].SetActive(true);
            }
        }
        else
        {
            if (GameManager.instance.targetCombo > 0)
            {
                targetMarkList[index].SetActive(false);
            }
            else
            {
                targetMarkList[index - 1].SetActive(false);
            }
        }
    }

    #region Fish ani
    public IEnumerator FishAni(GameObject fish, int index)
    {
        // The hammer is spawned at the x and y of the card returned by usedCardList.Peek, with z
        // -4, and flies in 0.8 s to a point offset from this fish's ice. It then hops and swings
        // back to -45 degrees and forward to 10 degrees.
        GameObject hammer = Instantiate(harmmer);
        hammer.transform.localScale = Vector3.one;
        hammer.transform.position = new Vector3(GameManager.instance.usedCardList.Peek().transform.position.x, GameManager.instance.usedCardList.Peek().transform.position.y, -4);
        hammer.transform.DOMove(targetIceList[index].transform.position + new Vector3(2, -2, -2), 0.8f).SetEase(Ease.InQuart).Play().OnComplete(() =>
        {
            hammer.transform.DOLocalJump(hammer.transform.localPosition, hammer.transform.localPosition.y + 1, 1, 1).Play();
            hammer.transform.DOLocalRotate(new Vector3(0, 0, -45), 0.5f, RotateMode.Fast).SetEase(Ease.OutQuad).Play().OnComplete(() =>
            {
                hammer.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.3f, RotateMode.Fast).SetEase(Ease.InQuad).Play().OnComplete(() =>
                {
                });
            });
        });
        // The wait covers the hammer flight and swing before the hit effect appears at the ice.
        yield return new WaitForSeconds(1.6f);


        GameObject tempHarmmerEffect = Instantiate(harmmerEffect);
        tempHarmmerEffect.transform.localScale = Vector3.one * 2;
        tempHarmmerEffect.transform.position = targetIceList[index].transform.position;
        yield return new WaitForSeconds(0.5f);

        // Half a second after the hit, the hammer and effect are destroyed and the ice hidden. The
        // fish then jumps toward fallPos and is finally parked 5000 units up, out of view.
        Destroy(hammer);
        Destroy(tempHarmmerEffect);
        targetIceList[index].SetActive(false);
        fish.transform.DOJump(fallPos.transform.position, fish.transform.position.y + 4, 1, 1f).Play().OnComplete(() =>
        {
            fish.transform.position = new Vector3(0, 5000, 0);
        });


        // The spin is set while the jump runs: the first two fish are also pushed 200 local units
        // in z, and only the fifth fish (index 4) faces 0 instead of 180 degrees.
        if (index < 2)
        {
            fish.transform.localPosition += new Vector3(0, 0, -200);
            fish.transform.localEulerAngles = new Vector3(0, 180, -45);
            fish.transform.DOLocalRotate(new Vector3(0, 0, 100), 0.7f, RotateMode.LocalAxisAdd).Play();
        }
        else
        {
            fish.transform.localEulerAngles = new Vector3(0, index == 4? 0:180, -45);
            fish.transform.DOLocalRotate(new Vector3(0, 0, 100), 0.7f, RotateMode.LocalAxisAdd).Play();
        }
    }
    #endregion

    #region 顯示目標連擊
    public void ShowTargetCombo()
    {
        // Does nothing when the level has no combo goal.
        if (GameManager.instance.targetCombo > 0)
        {
            // Example: with target 5 and currentTargetCombo 6 the text reads 6/5 and the stamp is
            // shown. The activeSelf check keeps the pop from replaying on later calls.
            if (GameManager.instance.currentTargetCombo >= GameManager.instance.targetCombo)
            {
                targetComboText.text = GameManager.instance.currentTargetCombo + "/" + GameManager.instance.targetCombo;
                if (!targetMark[0].activeSelf)
                {
                    targetMark[0].transform.localScale = Vector3.one * 3;
                    targetMark[0].transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InQuad).Play().OnComplete(() =>
                    {
                        targetMark[0].transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1).Play();
                    });
                    targetMark[0].SetActive(true);
                }
            }
            else
            {
                // Below the target the text shows currentCombo, not currentTargetCombo, and the
                // stamp is removed again.
                targetComboText.text = GameManager.instance.currentCombo + "/" + GameManager.instance.targetCombo;
                if (targetMark[0].activeSelf)
                {
                    targetMark[0].SetActive(false);
                }
            }
        }
    }
    #endregion

    #region 重置值
    /// <summary>
    /// Needs Initialize to have run first, because fishOriginalPos is only created there. Fish
    /// rotation and ice are not restored here; the next Initialize handles them.
    /// </summary>
    public void ResetData()
    {
        targetSlotList.Clear();
        targetCardList.Clear();
        targetMarkList.Clear();
        targetFishList.Clear();
        targetIceList.Clear();
        for (int i = 0; i < targetCard.Length; i++)
        {
            targetCard[i].SetActive(false);
            targetMark[i].SetActive(false);
        }
        targetComboText.text = "0/0";
        for (int i = 0; i < fishOriginalPos.Length; i++)
        {
            targetFish[i].transform.DOKill();
            targetFish[i].transform.localPosition = fishOriginalPos[i];
            targetFish[i].transform.localScale = fishOriginalScale[i];
        }

    }
    #endregion
}
