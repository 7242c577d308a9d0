/*
 * Plays out a box reward in a fixed order: gold coins fly to the counter and are credited one by
 * one, then an optional fish flies into the pool, then any granted tools rise into a row, and
 * finally the panel closes. The static bonus array drives all of it. Slot 0 is the coin count,
 * slots 1 to 3 are tool counts, and slot 4 is a fish type counted from 1, with 0 meaning no fish.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
public class PanelBoxBonusPanel : PanelBase
{
    public GameObject[] fishPrefab;
    public GameObject goldPrefab;
    public GameObject goldPos;
    GameObject fish;
    /// <summary>
    /// For example, the default {10, 1, 0, 0, 1} grants ten coins, one of the first tool and the
    /// first fish prefab.
    /// </summary>
    public static int[] bonus = { 10, 1, 0, 0, 1 };
    int[] fishScale = { 40, 40, 40, 40, 30, 40, 40, 40 };
    /// <summary>
    /// Set when the fish arrives while the pool is locked; Exit reads it to show the pool tip after
    /// closing.
    /// </summary>
    bool isTip;
    public GameObject[] bonusGo;
    public Text[] count;
    public override void OnEnter()
    {
        if (!isGetData)
        {
            GetData();
        }
        if (canvas == null)
        {
            canvas = GetComponent<CanvasGroup>();
        }
        gameObject.SetActive(true);
        // Each button starts squashed to zero width and waits 0.25 s plus 0.2 s per index, so
        // button 2 starts at 0.65 s. It then widens in 0.25 s and wobbles. sequence needs at least
        // as many slots as button.
        for (int i = 0; i < button.Length; i++)
        {
            button[i].transform.localScale = new Vector3(0, 1, 1);
            Tween scale = button[i].transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetEase(Ease.InQuad);
            Tween shake = button[i].transform.DOPunchScale(new Vector3(0.1f, 0, 0), 0.5f, 10);
            GameObject temp = button[i];
            System.Action callBack = () => {
                temp.transform.localScale = Vector3.one;
            };
            sequence[i] = DOTween.Sequence();
            sequence[i].AppendInterval(0.25f + 0.2f * i);
            sequence[i].Append(scale);
            sequence[i].Append(shake);
            sequence[i].OnComplete(() => { callBack(); });

            sequence[i].Play();
        }
        StartCoroutine(ShowBonus());
        // These are hidden after the coroutine starts, but ShowTool only runs after the gold and
        // fish waits, so it still finds them hidden.
        for (int i = 0; i < bonusGo.Length; i++)
        {
            bonusGo[i].SetActive(false);
        }
    }
    public IEnumerator ShowBonus()
    {
        yield return StartCoroutine(ShowGold());
        yield return StartCoroutine(ShowFish());
        StartCoroutine(ShowTool());
    }
    public IEnumerator ShowGold()
    {
        if (bonus[0] > 0)
        {
            // AddGold runs alongside this loop. Its 0.8 s delay matches the coin flight time and
            // its 0.1 s step matches the spawn spacing, so each coin is credited as it lands.
            StartCoroutine(AddGold());
            for (int i = 0; i < bonus[0]; i++)
            {
                GameObject goldTemp = Instantiate(goldPrefab);
                goldTemp.transform.SetParent(transform);
                goldTemp.transform.localPosition = Vector3.zero;
                goldTemp.transform.localScale = Vector3.one * 1.2f;
                Vector3[] path = MyTool.GetCurve(goldTemp.transform.position, goldPos.transform.position, 0.9f, 10, true);
                goldTemp.transform.DOPath(path, 0.8f, PathType.CatmullRom, PathMode.Full3D, 10, null).Play();
                Destroy(goldTemp, 0.8f);
                yield return new WaitForSeconds(0.1f);
            }
        }
        // This wait runs even with no gold, so the fish step always starts at least 0.5 s after
        // entering.
        yield return new WaitForSeconds(0.5f);
    }
    IEnumerator AddGold()
    {
        yield return new WaitForSeconds(0.8f);
        for (int i = 0; i < bonus[0]; i++)
        {
            GameObject effect = Instantiate(EffectManager.instance.goldAddEffect);
            effect.transform.position = goldPos.transform.position;
            Destroy(effect, 0.5f);
            DataManager.ChangeGoldCount(1);
            AudioManager.instance.PlaySound(SoundName.GoldCollcet);
            yield return new WaitForSeconds(0.1f);
        }
    }
    public IEnumerator ShowFish()
    {
        isTip = false;
        if (bonus[4] > 0)
        {
            // With a locked pool, the pool animation plays first and the fish waits one more
            // second.
            if (DataManager.GetPoolIsLock())
            {
                isTip = true;
                OpenFish.instance.ShowPoolAni();
                yield return new WaitForSeconds(1f);
            }
            fish = Instantiate(fishPrefab[bonus[4] - 1]);
            fish.transform.localPosition = new Vector3(-1, -0.6f, -15);
            fish.transform.localScale = Vector3.zero;
            fish.transform.DOScale(Vector3.one * 2, 0.5f).Play();
            fish.transform.DOMove(new Vector3(OpenFish.instance.transform.position.x, OpenFish.instance.transform.position.y, -15), 1.5f).Play();
            // The fish grows to double size in 0.5 s, then shrinks to half size over the next
            // second while its 1.5 s move runs, and it is destroyed as the move ends.
            fish.transform.DOScale(Vector3.one * 0.5f, 1f).Play().SetDelay(0.5f);
            Destroy(fish, 1.5f);


            yield return new WaitForSeconds(1.8f);
            OpenFish.instance.ShowStatus();
            // Fish type bonus[4] - 1 gets its timers set from its current count, with 30 passed to
            // the used timer, and is queued in FishSpawn.addFishType.
            DataManager.SetFishTimer(bonus[4] - 1, DataManager.GetFishCount(bonus[4] - 1));
            DataManager.SetFishUsedTimer(bonus[4] - 1, DataManager.GetFishCount(bonus[4] - 1), 30);
            FishSpawn.addFishType.Add(bonus[4] - 1);
        }
    }
    public IEnumerator ShowTool()
    {
        List<GameObject> tools = new List<GameObject>();
        // Slot i of bonus maps to bonusGo and count at i - 1. Each granted tool is added to the
        // stock and joins the list laid out below.
        for (int i = 1; i < 4; i++)
        {
            if (bonus[i] > 0)
            {
                bonusGo[i - 1].transform.localScale = Vector3.zero;
                bonusGo[i - 1].transform.localPosition = new Vector3(-36.5f, 0);
                bonusGo[i - 1].SetActive(true);
                tools.Add(bonusGo[i - 1]);
                count[i - 1].text = "x" + bonus[i];
                DataManager.ChangeToolCount(i - 1, bonus[i]);
            }
            else
            {
                bonusGo[i - 1].SetActive(false);
            }
        }
        // Granted tools rise to y = 250 at 0.6 scale, spread 160 units apart around x = 0. With no
        // tools the panel closes at once.
        if (tools.Count == 1)
        {
            tools[0].transform.DOLocalMove(new Vector3(0, 250), 0.5f).Play();
            tools[0].transform.DOScale(Vector3.one * 0.6f, 0.5f).Play();
            yield return new WaitForSeconds(1.5f);
        }
        else if (tools.Count == 2)
        {
            tools[0].transform.DOLocalMove(new Vector3(-80, 250), 0.5f).Play();
            tools[0].transform.DOScale(Vector3.one * 0.6f, 0.5f).Play();
            tools[1].transform.DOLocalMove(new Vector3(80, 250), 0.5f).Play();
            tools[1].transform.DOScale(Vector3.one * 0.6f, 0.5f).Play();
            yield return new WaitForSeconds(1.5f);
        }
        else if (tools.Count == 3)
        {
            tools[0].transform.DOLocalMove(new Vector3(-160, 250), 0.5f).Play();
            tools[0].transform.DOScale(Vector3.one * 0.6f, 0.5f).Play();
            tools[1].transform.DOLocalMove(new Vector3(0, 250), 0.5f).Play();
            tools[1].transform.DOScale(Vector3.one * 0.6f, 0.5f).Play();
            tools[2].transform.DOLocalMove(new Vector3(160, 250), 0.5f).Play();
            tools[2].transform.DOScale(Vector3.one * 0.6f, 0.5f).Play();
            yield return new WaitForSeconds(1.5f);
        }
        Exit();
    }
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
        if (isTip)
        {
            isTip = false;
            // The pool tip is delayed 0.4 s after the panel starts closing.
            Invoke("PoolTip", 0.4f);
        }
    }
    void PoolTip()
    {

        OpenFish.instance.PoolTip();
    }
}
