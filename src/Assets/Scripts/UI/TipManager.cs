/*
 * Runs on-screen hint overlays. A shared mask image is faded in, and the highlighted card sprites
 * or slot canvases are moved to the "Tip" sorting layer so they draw above it. Glow objects are
 * taken from a stack pool and placed over target positions with looping or one-shot fades. Each
 * Show method sets up one kind of hint and, for some kinds, a flag. The matching exit runs either
 * from a mouse click in Update or through ExitTip; it fades the mask back, restores the "Card" or
 * "Default" layers and returns glows to the pool, while ResetData does the same cleanup at once,
 * without tweens.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TipManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so whichever TipManager woke last is the one other scripts reach.
    /// </summary>
    public static TipManager instance;
    public Image mask;
    /// <summary>
    /// These flags decide which exit runs: ExitTip checks the save-area and combo flags first, and
    /// Update watches the combo and blue flags for a click.
    /// </summary>
    private bool isSaveAreaTip;
    private bool isComboTip;
    private bool isBlueTip;
    public GameObject buleTipGo1;
    public GameObject buleTipGo2;
    public GameObject tipLightPrefab;
    public GameObject scaleTip;
    List<GameObject> tipLightList = new List<GameObject>();
    /// <summary>
    /// Holds every card whose sorting layer was raised, so the exit methods can put it back; only
    /// ResetData empties it, so later exits also restore cards from earlier hints.
    /// </summary>
    List<GameObject> tipCards = new List<GameObject>();
    /// <summary>
    /// Glows that are hidden and waiting for reuse; GetTipLight pops from here and RecycleTipLight
    /// pushes back.
    /// </summary>
    Stack<GameObject> tipLightPool = new Stack<GameObject>();
    /// <summary>
    /// Kept apart from tipLightList so the tool-2 glows stay up until EixtTool2Tip recycles them
    /// after ExitTip.
    /// </summary>
    List<GameObject> tool2TipLight = new List<GameObject>();

    private void Awake()
    {
        instance = this;
    }
    private void Update()
    {
        // The flag is cleared first so a later ExitTip call does not run the combo exit a second
        // time.
        if (isComboTip&&Input.GetMouseButtonDown(0))
        {
            isComboTip = false;
            ExitComboTip();
        }
        // The flag is not cleared here; ExitBlueTip clears it only on its second, closing click.
        if (isBlueTip && Input.GetMouseButtonDown(0))
        {
            ExitBlueTip();
        }
    }
    /// <summary>
    /// cards and pos are parallel, and pos needs at least cards.Length entries. Only the first
    /// card's glow pulses forever and shows its child 0 marker; with 3 cards, glows 1 and 2 just
    /// fade in once and stay lit.
    /// </summary>
    public void ShowTip(GameObject[] cards,Vector3[]pos)
    {
        tipCards.AddRange(cards);
        for (int i = 0; i < cards.Length; i++)
        {
            SpriteRenderer[] spriteRenderer = cards[i].GetComponentsInChildren<SpriteRenderer>();
            for(int j = 0; j < spriteRenderer.Length; j++)
            {
                // Order 2 on the "Tip" layer draws the card above the darkened mask.
                spriteRenderer[j].sortingLayerName="Tip";
                spriteRenderer[j].sortingOrder = 2;
            }
        }
        mask.DOFade(0.5f,0.5f).Play();
        mask.gameObject.SetActive(true);
        for(int i=0;i< cards.Length; i++)
        {
            // Turns the collider back on so the highlighted card can receive clicks while the mask
            // is up.
            cards[i].GetComponent<BoxCollider>().enabled=true;
            var g=GetTipLight();
            g.transform.GetChild(0).gameObject.SetActive(i==0);
            // The glow is a root object, so copying the card's world scale into localScale makes
            // the two the same size.
            g.transform.localScale = cards[i].transform.lossyScale;
            g.SetActive(true);
            g.transform.position = pos[i];
            g.transform.GetChild(1).transform.eulerAngles = cards[i].transform.eulerAngles;
            tipLightList.Add(g);
            // SetLoops(-1) pulses the first glow forever; a count of 1 makes the others fade to
            // full once.
            g.transform.GetChild(1).GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(i==0? -1: 1, LoopType.Yoyo).Play();
        }
    }
    /// <summary>
    /// If a save-area or combo hint is active, that exit runs instead and the arguments are
    /// ignored. Otherwise isFade fades the mask to 0 and hides it, or holds it at 0.5; canTouch is
    /// written to every card in allCardList once the fade ends.
    /// </summary>
    public void ExitTip(bool canTouch,bool isFade)
    {
        if (isSaveAreaTip)
        {
            isSaveAreaTip = false;
            ExitSaveAreaTip();
            return;
        }
        if (isComboTip)
        {
            isComboTip = false;
            ExitComboTip();
            return;
        }
        mask.DOFade(isFade?0:0.5f,0.25f).Play().OnComplete(()=> {
            mask.gameObject.SetActive(!isFade);
            for (int i = 0; i < GameManager.instance.allCardList.Count; i++)
            {
                GameManager.instance.allCardList[i].enabled = canTouch;
            }
            for (int i = 0; i < tipCards.Count; i++)
            {
                SpriteRenderer[] spriteRenderer = tipCards[i].GetComponentsInChildren<SpriteRenderer>();
                for (int j = 0; j < spriteRenderer.Length; j++)
                {
                    spriteRenderer[j].sortingLayerName = "Card";
                    spriteRenderer[j].sortingOrder = 0;
                }
            }
            for (int i = 0; i < tipCards.Count; i++)
            {
                SpriteRenderer[] spriteRenderer = tipCards[i].GetComponentsInChildren<SpriteRenderer>();
                for (int j = 0; j < spriteRenderer.Length; j++)
                {
                    spriteRenderer[j].sortingLayerName = "Card";
                    spriteRenderer[j].sortingOrder = 0;
                }
            }
        });
        // Glows are recycled right away, before the 0.25 s mask fade ends.
        for (int i = 0; i < tipLightList.Count; i++)
        {
            RecycleTipLight(tipLightList[i]);
        }
        tipLightList.Clear();
    }
    public void ShowSaveAreaTip()
    {
        isSaveAreaTip = true;
        // Peek reads the top used card without removing it, so usedCardList must not be empty.
        var usedCard = GameManager.instance.usedCardList.Peek();
        tipCards.Add(usedCard);
        SpriteRenderer[] spriteRenderer = usedCard.GetComponentsInChildren<SpriteRenderer>();
        for (int j = 0; j < spriteRenderer.Length; j++)
        {
            spriteRenderer[j].sortingLayerName = "Tip";
            spriteRenderer[j].sortingOrder = 2;
        }
        mask.DOFade(0.5f, 0.5f).Play();
        mask.gameObject.SetActive(true);
        usedCard.GetComponent<BoxCollider>().enabled = true;
        // Two glows: the one at usedPos has no marker and fades in once, and the one at savePos
        // shows the marker and pulses forever, pointing at where the card should go.
        var usedTipLight = GetTipLight();
        usedTipLight.transform.GetChild(0).gameObject.SetActive(false);
        usedTipLight.transform.localScale = usedCard.transform.lossyScale;
        usedTipLight.SetActive(true);
        usedTipLight.transform.position = GameManager.instance.usedPos;
        tipLightList.Add(usedTipLight);
        usedTipLight.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(1, LoopType.Yoyo).Play();
        var saveTipLight = GetTipLight();
        saveTipLight.transform.GetChild(0).gameObject.SetActive(true);
        saveTipLight.transform.localScale = usedCard.transform.lossyScale;
        saveTipLight.SetActive(true);
        saveTipLight.transform.position = GameManager.instance.savePos;
        tipLightList.Add(saveTipLight);
        saveTipLight.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).Play();
    }
    public void ExitSaveAreaTip()
    {
        // The mask stays visible at 0.5 here; once the tween ends, only the card sorting layers
        // are restored.
        mask.DOFade(0.5f, 0.25f).Play().OnComplete(() => {
            for (int i = 0; i < tipCards.Count; i++)
            {
                SpriteRenderer[] spriteRenderer = tipCards[i].GetComponentsInChildren<SpriteRenderer>();
                for (int j = 0; j < spriteRenderer.Length; j++)
                {
                    spriteRenderer[j].sortingLayerName = "Card";
                    spriteRenderer[j].sortingOrder = 0;
                }
            }
        });
        for (int i = 0; i < tipLightList.Count; i++)
        {
            RecycleTipLight(tipLightList[i]);
        }
        tipLightList.Clear();
    }
    /// <summary>
    /// Only targetSlot[0]'s canvas is raised above the mask; the cards, pos and isCanHideComboTip
    /// arguments are not read.
    /// </summary>
    public void ShowComboTip(GameObject[] cards, Vector3[] pos,bool isCanHideComboTip)
    {
        isComboTip = true;
        var canvas = GameUIManager.instance.cardTarget.targetSlot[0].GetComponent<Canvas>();
        canvas.sortingLayerName = "Tip";
        canvas.sortingOrder = 5;
        mask.DOFade(0.5f, 0.5f).Play();
        mask.gameObject.SetActive(true);
    }
    /// <summary>
    /// Once the fade ends, all cards are enabled again and the mask is hidden, even if ExitTip got
    /// here from a call that wanted cards disabled.
    /// </summary>
    public void ExitComboTip()
    {
        var canvas = GameUIManager.instance.cardTarget.targetSlot[0].GetComponent<Canvas>();
        canvas.sortingLayerName = "Default";
        canvas.sortingOrder = 5;
        mask.DOFade(0.0f, 0.25f).Play().OnComplete(() => {
            for (int i = 0; i < GameManager.instance.allCardList.Count; i++)
            {
                GameManager.instance.allCardList[i].enabled = true;
            }
            for (int i = 0; i < tipCards.Count; i++)
            {
                SpriteRenderer[] spriteRenderer = tipCards[i].GetComponentsInChildren<SpriteRenderer>();
                for (int j = 0; j < spriteRenderer.Length; j++)
                {
                    spriteRenderer[j].sortingLayerName = "Card";
                    spriteRenderer[j].sortingOrder = 0;
                }
            }
            mask.gameObject.SetActive(false);
        });
        for (int i = 0; i < tipLightList.Count; i++)
        {
            RecycleTipLight(tipLightList[i]);
        }
        tipLightList.Clear();

    }
    /// <summary>
    /// First step of a two-click hint: panel 1 is shown and targetSlot[1] is raised above the mask.
    /// </summary>
    public void ShowBlueTip()
    {
        isBlueTip = true;
        buleTipGo1.SetActive(true);
        var canvas = GameUIManager.instance.cardTarget.targetSlot[1].GetComponent<Canvas>();
        canvas.sortingLayerName = "Tip";
        canvas.sortingOrder = 5;
        mask.DOFade(0.5f, 0.5f).Play();
        mask.gameObject.SetActive(true);
    }
    /// <summary>
    /// The first click swaps panel 1 for panel 2 and moves the highlight from slot 1 to the target
    /// slots; the next click hides panel 2 and fades the mask out.
    /// </summary>
    public void ExitBlueTip()
    {
        if (buleTipGo1.activeSelf)
        {
            buleTipGo1.SetActive(false);
            buleTipGo2.SetActive(true);
            var canvas = GameUIManager.instance.cardTarget.targetSlot[1].GetComponent<Canvas>();
            canvas.sortingLayerName = "Default";
            canvas.sortingOrder = 5;
            // The target slots follow slot 0, slot 1 and the blue-card slots; with blueCardCount 2
            // and targetCard 3, slots 3, 4 and 5 are raised.
            for (int i = 1+GameManager.instance.blueCardCount; i < 1 + GameManager.instance.blueCardCount + GameManager.instance.targetCard; i++)
            {
                var tagertCanvans= GameUIManager.instance.cardTarget.targetSlot[i].GetComponent<Canvas>();
                tagertCanvans.sortingLayerName = "Tip";
                tagertCanvans.sortingOrder = 5;
            }
        }
        else
        {
            isBlueTip = false;
            buleTipGo2.SetActive(false);
            mask.DOFade(0.0f, 0.25f).Play().OnComplete(() => {
                for (int i = 1 + GameManager.instance.blueCardCount; i < 1 + GameManager.instance.blueCardCount + GameManager.instance.targetCard; i++)
                {
                    var tagertCanvans = GameUIManager.instance.cardTarget.targetSlot[i].GetComponent<Canvas>();
                    tagertCanvans.sortingLayerName = "Default";
                    tagertCanvans.sortingOrder = 5;
                }
                mask.gameObject.SetActive(false);
            });
        }
     
    }
    /// <summary>
    /// A pooled glow comes back inactive with alpha 0; callers position it, then activate it.
    /// </summary>
    GameObject GetTipLight()
    {
        if (tipLightPool.Count > 0)
        {
            return tipLightPool.Pop();
        }
        return Instantiate(tipLightPrefab);
    }
    void RecycleTipLight(GameObject tipLight)
    {
       
        // DOKill(false) stops the looping fades without jumping them to their end, and the alpha
        // is set to 0 just after, so the next fade-in starts from transparent.
        tipLight.GetComponent<SpriteRenderer>().DOKill(false);
        tipLight.transform.GetChild(1).GetComponent<SpriteRenderer>().DOKill(false);
        tipLight.SetActive(false);
        // Parks the glow far off-screen while it waits in the pool.
        tipLight.transform.position =new Vector3(0,1000,0);
        tipLight.transform.eulerAngles =new Vector3(0,-180,0);
        tipLight.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        tipLight.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        tipLightPool.Push(tipLight);
    }
    /// <summary>
    /// Cleans up at once, with no tween, so it also covers hints that were interrupted partway; it
    /// is the only place tipCards is emptied.
    /// </summary>
    public void ResetData()
    {
        mask.gameObject.SetActive(false);

        for (int i = 0; i < GameManager.instance.allCardList.Count; i++)
        {
            GameManager.instance.allCardList[i].enabled = true;
        }
        for (int i = 0; i < tipCards.Count; i++)
        {
            SpriteRenderer[] spriteRenderer = tipCards[i].GetComponentsInChildren<SpriteRenderer>();
            for (int j = 0; j < spriteRenderer.Length; j++)
            {
                spriteRenderer[j].sortingLayerName = "Card";
                spriteRenderer[j].sortingOrder = 0;
            }
        }

        for (int i = 0; i < tipLightList.Count; i++)
        {
            RecycleTipLight(tipLightList[i]);
        }
        tipLightList.Clear();
        tipCards.Clear();
        mask.gameObject.SetActive(false);

        scaleTip.SetActive(false);
    }

    /// <summary>
    /// Glows are placed at each card's own position and rotation rather than given positions, and
    /// every one of them pulses forever.
    /// </summary>
    public void ShowTool2Tip(List<GameObject> cards)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            var g = GetTipLight();
            // Clears the rotation that ShowTip may have left on child 1 of a reused glow.
            g.transform.GetChild(1).transform.localEulerAngles = Vector3.zero;
            g.transform.GetChild(0).gameObject.SetActive(false);
            g.transform.localScale = cards[i].transform.lossyScale;
            g.SetActive(true);
            g.transform.position = cards[i].transform.position;
            g.transform.rotation = cards[i].transform.rotation;
            tool2TipLight.Add(g);
            g.transform.GetChild(1).GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).Play();
        }

        tipCards.AddRange(cards);
        for (int i = 0; i < cards.Count; i++)
        {
            SpriteRenderer[] spriteRenderer = cards[i].GetComponentsInChildren<SpriteRenderer>();
            for (int j = 0; j < spriteRenderer.Length; j++)
            {
                spriteRenderer[j].sortingLayerName = "Tip";
                spriteRenderer[j].sortingOrder = 2;
            }
        }
        mask.DOFade(0.5f, 0.5f).Play();
        mask.gameObject.SetActive(true);
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].GetComponent<BoxCollider>().enabled = true;
           
        }
    }
    /// <summary>
    /// ExitTip(true, true) fades the mask out and enables every card (unless a save-area or combo
    /// hint is active); the tool-2 glows are then recycled separately.
    /// </summary>
    public void EixtTool2Tip()
    {
        ExitTip(true, true);
        for (int i = 0; i < tool2TipLight.Count; i++)
        {
            RecycleTipLight(tool2TipLight[i]);
        }
        tool2TipLight.Clear();
    }

    /// <summary>
    /// Showing first sets the mask to fully transparent black so the fade always runs from 0 to
    /// 0.5; hiding is instant.
    /// </summary>
    public void ShowScaleTip(bool show)
    {
        if(show)
        {
            mask.color=new Color(0,0,0,0);
            mask.DOFade(0.5f, 0.5f).Play();
        }
        mask.gameObject.SetActive(show);
        scaleTip.SetActive(show);
    }
}
