/*
 * Plays one level of a card-matching game. Initialize reads the level's XML from Resources, deals
 * table cards onto a layer/row/column grid, deals the hand, and turns the last hand card over as
 * the first card of the used pile. Update maps each click to a move; every move first pushes a
 * Move snapshot, so UnDo can reverse it, then ends in AfterMove and CheckEnd, which decide between
 * a win and running out of moves. Cards come from a pool that RecycleAllCard refills, and that
 * also clears every list and the move history. The static map and tableCardIsPressedList hold the
 * dealt grid for the level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using DG.Tweening;

public class GameManager : MonoBehaviour {
    /// <summary>
    /// Set in Awake; every other script reaches the game through it.
    /// </summary>
    public static GameManager instance;
    /// <summary>
    /// Holds 1 where a card was dealt at [layer, row, column] and 0 elsewhere; its size comes from
    /// the largest indices in the level data.
    /// </summary>
    public static int[,,] map;
    /// <summary>
    /// The card dealt at each grid cell; it stays null where map is 0.
    /// </summary>
    public static Card[,,] tableCardIsPressedList;
    public static int kelpMax = 3;

    /// <summary>
    /// Cloned by GetCard only when the pool is empty.
    /// </summary>
    public GameObject cardPrefab;
    public StartTip startTip;
    public FallPuzzle fallPuzzle;
    public GameObject eventSystem;
    public BoxCollider saveSlot;
    /// <summary>
    /// tablePos is the centre of the table grid, and cardSpace is the column and row spacing that
    /// TableSpot uses.
    /// </summary>
    public Vector3 tablePos = new Vector3(0f, 2.5f, 0f);
    public Vector2 cardSpace = new Vector2(0.8f, 1.1f);
    /// <summary>
    /// handPos, usedPos and savePos are the places for the hand stack, the used pile and the save
    /// slot.
    /// </summary>
    public Vector3 handPos = new Vector3(-2.5f, -4f, 0f);
    public Vector3 usedPos = new Vector3(0f, -4f, 0f);
    public Vector3 savePos = new Vector3(2.5f, -4f, 0f);

    /// <summary>
    /// targetCard counts gold cards on the table, and blueCardCount counts cards whose fourth data
    /// field is 69 or 70. Both are set while dealing, and IsWin checks against them.
    /// </summary>
    public int targetScore;
    public int targetCombo;
    public int targetCard;
    public int blueCardCount;
    public int currentScore;
    public int currentStarCount;
    public int currentTargetCard;
    public int currentBlueCard;
    public int currentCombo;
    /// <summary>
    /// The best combo reached this level, as opposed to currentCombo, which a hand pick resets.
    /// </summary>
    public int currentTargetCombo;
    public bool canTouch;
    public bool isGameOver;

    /// <summary>
    /// Colliders of every card taken from the pool. ShowStartTips and UseTool2 switch them all off,
    /// and GetCard switches each one back on when the card is reused.
    /// </summary>
    public List<BoxCollider> allCardList = new List<BoxCollider>();
    public List<GameObject> tableCardList = new List<GameObject>();
    /// <summary>
    /// The top of the pile is Peek(); its value is what table cards must match.
    /// </summary>
    public Stack<GameObject> usedCardList = new Stack<GameObject>();
    /// <summary>
    /// The last entry is the top of the hand, the one that PickHandCard plays.
    /// </summary>
    internal List<Card> handCardList = new List<Card>();
    /// <summary>
    /// Null while the save slot is empty.
    /// </summary>
    internal GameObject savedCard;

    /// <summary>
    /// A snapshot taken before a move changes anything. The counter fields hold the values to
    /// restore, and the arrays run parallel, one entry per table card at that moment.
    /// </summary>
    private class Move {
        public int kind;//0 table card, 1 hand card, 2 save, 3 take back the saved card, 4 obstacle broken
        public Card card;
        public int score, combo, best, gold, blue;
        public Card[] cards;
        public int[] values, specials;
        public bool[] locks, backs;
    }

    /// <summary>
    /// Cleared whenever cards are added outside a move (the joker tool, combo bonuses) and on
    /// recycle, since no Move describes those additions and undo could not reverse them.
    /// </summary>
    private Stack<Move> history = new Stack<Move>();
    /// <summary>
    /// Recycled cards are reused last-in, first-out.
    /// </summary>
    private Stack<Card> pool = new Stack<Card>();
    private List<Card> activeCards = new List<Card>();
    /// <summary>
    /// While tool2Mode is on, only clicks on cards in tool2Cards do anything.
    /// </summary>
    private List<GameObject> tool2Cards = new List<GameObject>();
    private bool tool2Mode;
    /// <summary>
    /// Makes the first move of a level hide the start tip once.
    /// </summary>
    private bool moved;
    /// <summary>
    /// True while OutOfMoves is waiting, so CheckEnd does not start a second copy.
    /// </summary>
    private bool waitStuck;
    /// <summary>
    /// 0 means no tip; 1 is the stage-1 pick tip and 2 the stage-2 save-area tip, which AfterMove
    /// closes twice.
    /// </summary>
    private int tipStep;

    private void Awake() {
        instance = this;
    }

    #region Deal
    public void Initialize() {
        // Recycling comes first, so the previous level's cards are back in the pool before
        // dealing. Stopping coroutines ends any pending ShowBooster, OutOfMoves or ShowWin from
        // the last level.
        RecycleAllCard();
        StopAllCoroutines();
        currentScore = currentStarCount = currentTargetCard = currentBlueCard = currentCombo = currentTargetCombo = 0;
        moved = waitStuck = tool2Mode = false;
        tipStep = 0;

        // The stage is padded to three digits, so stage 7 loads Map/Level007. A missing file
        // leaves text null, and the next line then throws.
        TextAsset text = Resources.Load("Map/Level" + DataManager.stage.ToString("D3")) as TextAsset;
        XmlDocument document = new XmlDocument();
        document.LoadXml(EncryptData.DecryptString(text.text, "CHANGEME"));
        XmlNode node = document.SelectSingleNode("LevelData");
        targetScore = int.Parse(node.SelectSingleNode("targetScore").InnerText);
        targetCombo = int.Parse(node.SelectSingleNode("targetCombo").InnerText);
        int handCount = int.Parse(node.SelectSingleNode("handCount").InnerText);
        // Entries are separated by ';' and empty ones are dropped, so a trailing ';' is harmless.
        // Each entry is "layer,row,column,value".
        string[] items = node.SelectSingleNode("cards").InnerText.Split(new char[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries);

        int[,] data = new int[items.Length, 4];
        int layers = 0, rows = 0, cols = 0;
        blueCardCount = 0;
        for (int i = 0; i < items.Length; i++) {
            string[] v = items[i].Split(',');
            for (int j = 0; j < 4; j++) {
                data[i, j] = int.Parse(v[j]);
            }
            // The first pass only sizes the grid. For example, cards on layers 0 and 2 give layers
            // = 3, and the unused layer 1 stays all zero.
            layers = System.Math.Max(layers, data[i, 0] + 1);
            rows = System.Math.Max(rows, data[i, 1] + 1);
            cols = System.Math.Max(cols, data[i, 2] + 1);
            if (data[i, 3] == 69 || data[i, 3] == 70) {
                blueCardCount++;
            }
        }
        // Runs only after both targetCombo and blueCardCount are known.
        IsFishLevel();

        map = new int[layers, rows, cols];
        tableCardIsPressedList = new Card[layers, rows, cols];
        targetCard = 0;
        for (int i = 0; i < items.Length; i++) {
            Card card = GetCard();
            card.x = data[i, 0];
            card.y = data[i, 1];
            card.z = data[i, 2];
            map[card.x, card.y, card.z] = 1;
            tableCardIsPressedList[card.x, card.y, card.z] = card;
            card.SetCard(data[i, 3]);
            card.transform.position = TableSpot(card);
            card.transform.eulerAngles = new Vector3(0f, card.isBack ? 180f : 0f, 0f);
            tableCardList.Add(card.gameObject);
            if (card.isGold) {
                targetCard++;
            }
        }
        // This runs in a second loop, after every card is placed in tableCardIsPressedList, so
        // each card's call sees the whole layout.
        for (int i = 0; i < tableCardList.Count; i++) {
            tableCardList[i].GetComponent<Card>().SetSelfPressed(0);
        }

        // The chosen boosters are copied, then cleared on PanelLevel, so each one applies to this
        // deal only.
        bool[] booster = new bool[3];
        for (int i = 0; i < 3; i++) {
            booster[i] = PanelLevel.isUseLevelTool[i];
            PanelLevel.isUseLevelTool[i] = false;
        }
        if (booster[2]) {
            handCount += 5;
        }
        for (int i = 0; i < handCount; i++) {
            AddHandCard(-1, false);
        }
        // The last hand card dealt becomes the first pile card; for example, handCount 20 leaves
        // 19 in the hand. A joker from booster 0 then lands on top of it.
        Card first = handCardList[handCardList.Count - 1];
        handCardList.RemoveAt(handCardList.Count - 1);
        PushUsed(first);
        if (booster[0]) {
            AddJoker();
        }
        // Booster 1 removes every overlay and opens every lock, chain and kelp before play starts.
        if (booster[1]) {
            EffectManager.instance.ShowLevelTool1();
            for (int i = 0; i < tableCardList.Count; i++) {
                Card card = tableCardList[i].GetComponent<Card>();
                if (HasOverlay(card)) {
                    SetOverlay(card, false);
                }
                if (card.cardType == CardType.Lock && card.isLock) {
                    card.SetLock(false, true, card.specialValue);
                }
                if (card.cardType == CardType.Chain && card.isChain) {
                    card.SetChain(0);
                }
                if (card.cardType == CardType.Kelp && card.isKelp) {
                    card.SetKelp(0);
                }
            }
        }

        isGameOver = false;
        DataManager.isEndGame = false;
        canTouch = true;
        GameUIManager.instance.Initialize();
        GameUIManager.instance.ShowHandCardCount(handCardList.Count);
        GameUIManager.instance.ShowBossCardCount(tableCardList.Count);
        startTip.ShowStartTip(targetCard);
        GameUIManager.instance.toolInPlay.UnLockTool();
        SystemPorting.EnterStage(DataManager.stage);
        GameUIManager.instance.saveArea.ani.Play();
        // ShowBooster and ShowStartTips both start at once, so the booster panels appear on top of
        // any start tip.
        StartCoroutine(ShowBooster(booster));
        ShowStartTips();
    }

    public void IsFishLevel() {
        // A fish level has neither a combo target nor blue cards.
        DataManager.isFishLevel = targetCombo == 0 && blueCardCount == 0;
    }

    /// <summary>
    /// Each chosen booster waits 0.6 s, shows its tip panel, then waits 1 s. For example, boosters
    /// 0 and 2 show their tips at 0.6 s and 2.2 s.
    /// </summary>
    private IEnumerator ShowBooster(bool[] booster) {
        for (int i = 0; i < booster.Length; i++) {
            if (booster[i]) {
                yield return new WaitForSeconds(0.6f);
                PanelToolUseTip.toolIndex = i;
                PanelManager.instance.canEnterPanel = true;
                PanelManager.instance.EnterPanel(PanelType.ToolUseTip);
                yield return new WaitForSeconds(1f);
            }
        }
    }

    private void ShowStartTips() {
        // Stage 1 points at the table cards that match the pile top right now, and turns off every
        // card collider; the tip is skipped when no card matches. Stage 2 shows the save-area tip.
        if (DataManager.stage == 1) {
            List<GameObject> cards = new List<GameObject>();
            for (int i = 0; i < tableCardList.Count; i++) {
                Card card = tableCardList[i].GetComponent<Card>();
                if (CanPick(card, TopValue())) {
                    cards.Add(card.gameObject);
                }
            }
            if (cards.Count > 0) {
                Vector3[] pos = new Vector3[cards.Count];
                for (int i = 0; i < cards.Count; i++) {
                    pos[i] = cards[i].transform.position;
                }
                for (int i = 0; i < allCardList.Count; i++) {
                    allCardList[i].enabled = false;
                }
                tipStep = 1;
                TipManager.instance.ShowTip(cards.ToArray(), pos);
            }
        } else if (DataManager.stage == 2) {
            tipStep = 2;
            TipManager.instance.ShowSaveAreaTip();
        } else if (targetCombo > 0 && PlayerPrefs.GetInt("ComboTip") == 0) {
            PlayerPrefs.SetInt("ComboTip", 1);
            TipManager.instance.ShowComboTip(new GameObject[0], new Vector3[0], true);
        } else if (blueCardCount > 0 && PlayerPrefs.GetInt("BlueTip") == 0) {
            PlayerPrefs.SetInt("BlueTip", 1);
            TipManager.instance.ShowBlueTip();
        }
    }
    #endregion

    #region Cards
    private Card GetCard() {
        // Every reused card has its object and collider switched back on, since tips and tool 2
        // may have switched colliders off.
        Card card = pool.Count > 0 ? pool.Pop() : Instantiate(cardPrefab).GetComponent<Card>();
        card.gameObject.SetActive(true);
        card.GetComponent<BoxCollider>().enabled = true;
        activeCards.Add(card);
        allCardList.Add(card.GetComponent<BoxCollider>());
        return card;
    }

    /// <summary>
    /// Kills the tweens on each card and its effects before pooling, so no running tween moves a
    /// card after it is reused.
    /// </summary>
    public void RecycleAllCard() {
        for (int i = 0; i < activeCards.Count; i++) {
            Card card = activeCards[i];
            card.transform.DOKill();
            card.topEffect.DOKill();
            card.bottomEffect.DOKill();
            card.OnRecycle();
            pool.Push(card);
        }
        activeCards.Clear();
        tableCardList.Clear();
        usedCardList.Clear();
        handCardList.Clear();
        allCardList.Clear();
        history.Clear();
        savedCard = null;
    }

    private Vector3 TableSpot(Card card) {
        // Columns are centred around tablePos, rows run downward, and higher layers sit nearer the
        // camera. For example, with 5 columns and 4 rows, the card at column 0, row 0 is offset
        // (-1.6, 1.65).
        float x = (card.z - (map.GetLength(2) - 1) / 2f) * cardSpace.x;
        float y = ((map.GetLength(1) - 1) / 2f - card.y) * cardSpace.y;
        return tablePos + new Vector3(x, y, -card.x * DataManager.cardHigh);
    }

    private Vector3 HandSpot(int index) {
        // Each later hand card sits 0.05 further left and one cardHigh further forward in z.
        return handPos + new Vector3(-0.05f * index, 0f, -index * DataManager.cardHigh);
    }

    private void PushUsed(Card card) {
        card.isUsed = true;
        usedCardList.Push(card.gameObject);
        card.transform.DOComplete();
        // DOComplete first finishes any running tween. The z offset grows with the pile's size, so
        // the newest card lands in front.
        card.transform.DOMove(usedPos + new Vector3(0f, 0f, -usedCardList.Count * DataManager.cardHigh), 0.3f).SetEase(Ease.OutQuad).Play();
        card.transform.DORotate(Vector3.zero, 0.3f).Play();
    }

    private void AddHandCard(int index, bool isAni) {
        Card card = GetCard();
        card.SetCard(index);
        handCardList.Add(card);
        Vector3 pos = HandSpot(handCardList.Count - 1);
        // A joker is dealt face up and every other hand card face down. With isAni set, the card
        // slides up from 4 units below its spot.
        card.transform.eulerAngles = new Vector3(0f, card.cardType == CardType.Joker ? 0f : 180f, 0f);
        card.transform.position = isAni ? pos + new Vector3(0f, -4f, 0f) : pos;
        if (isAni) {
            card.transform.DOMove(pos, 0.3f).SetEase(Ease.OutQuad).Play();
            GameUIManager.instance.ShowHandCardCount(handCardList.Count);
        }
    }

    private void AddJoker() {
        Card card = GetCard();
        card.SetCard(5);
        // The joker starts 3 units above the pile and tweens onto it as the new top.
        card.transform.position = usedPos + new Vector3(0f, 3f, 0f);
        PushUsed(card);
        EffectManager.instance.ShowJokerLight(0.3f);
    }

    private int TopValue() {
        // Returns -1 for an empty pile, and Match treats -1 as matching nothing.
        return usedCardList.Count > 0 ? usedCardList.Peek().GetComponent<Card>().cardValue : -1;
    }

    private static bool Match(int a, int b) {
        // 100 matches anything. Otherwise two values match when they differ by 1 or by 12, so 3
        // and 4 match, 0 and 12 match, and 3 and 5 do not.
        if (a < 0 || b < 0) return false;
        if (a == 100 || b == 100) return true;
        int d = System.Math.Abs(a - b);
        return d == 1 || d == 12;
    }

    private static bool HasOverlay(Card card) {
        switch (card.cardType) {
            case CardType.Bandage: return card.isbandage;
            case CardType.Moss: return card.isMoss;
            case CardType.Leaf: return card.isLeaf;
            case CardType.Vine: return card.isVine;
            case CardType.MossUpDown: return card.isMossUpDown;
            case CardType.VineUpDown: return card.isVineUpDown;
        }
        return false;
    }

    private static bool Blocked(Card card) {
        // A card is blocked while it has an overlay or is locked, chained or wrapped in kelp; tool
        // 2 can pick any card that is uncovered and not blocked.
        return HasOverlay(card) || (card.cardType == CardType.Lock && card.isLock)
            || (card.cardType == CardType.Chain && card.isChain) || (card.cardType == CardType.Kelp && card.isKelp);
    }

    private static bool CanPick(Card card, int top) {
        // A card can be picked when it is uncovered, not blocked, and matches the given top value.
        return !card.isPressed && !Blocked(card) && Match(top, card.cardValue);
    }

    private static void SetOverlay(Card card, bool show) {
        // Running effect tweens are finished first, so the overlay change starts from a settled
        // card.
        card.topEffect.DOComplete();
        card.bottomEffect.DOComplete();
        switch (card.cardType) {
            case CardType.Bandage: card.SetBandage(show, true); break;
            case CardType.Moss: card.SetMoss(show, true, card.specialValue); break;
            case CardType.Leaf: card.SetLeaf(show, true, card.specialValue); break;
            case CardType.Vine: card.SetVine(show, true, card.specialValue); break;
            case CardType.MossUpDown: card.SetMossUpDown(show, true, card.specialValue, card.upDownValue); break;
            case CardType.VineUpDown: card.SetVineUpDown(show, true, card.specialValue, card.upDownValue); break;
        }
    }
    #endregion

    #region Input
    private void Update() {
        // Each mouse-down fires one raycast. Clicks are ignored while canTouch is false or after
        // the game ends.
        if (!canTouch || isGameOver || !Input.GetMouseButtonDown(0)) {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (!Physics.Raycast(ray, out hit)) {
            return;
        }
        Card card = hit.transform.GetComponent<Card>();
        if (tool2Mode) {
            // In tool 2 mode every click is consumed, and a highlighted card is taken without any
            // Match check.
            if (card != null && tool2Cards.Contains(card.gameObject)) {
                tool2Mode = false;
                EffectManager.instance.ShowTool2AniEffect(card.transform.position, 0.5f);
                TipManager.instance.EixtTool2Tip();
                eventSystem.SetActive(true);
                PickTableCard(card);
            }
            return;
        }
        // The save slot toggles: an empty slot saves the pile top, and a full one gives its card
        // back.
        if (saveSlot != null && hit.transform == saveSlot.transform) {
            if (savedCard == null) {
                SaveCard();
            } else {
                TakeSavedCard();
            }
        } else if (card == null) {
            return;
        } else if (card.gameObject == savedCard) {
            TakeSavedCard();
        } else if (usedCardList.Count > 0 && card.gameObject == usedCardList.Peek()) {
            if (savedCard == null) {
                SaveCard();
            }
        } else if (handCardList.Contains(card)) {
            PickHandCard();
        } else if (tableCardList.Contains(card.gameObject)) {
            TapTableCard(card);
        }
    }

    private void TapTableCard(Card card) {
        // Tapping an uncovered card that has an overlay clears the overlay as its own undoable
        // move (kind 4) instead of picking the card.
        if (!card.isPressed && HasOverlay(card)) {
            Record(4, card);
            SetOverlay(card, false);
            AfterMove();
        } else if (CanPick(card, TopValue())) {
            PickTableCard(card);
        } else {
            AudioManager.instance.PlaySound(SoundName.CantPickCard);
        }
    }
    #endregion

    #region Moves
    private void Record(int kind, Card card) {
        Move m = new Move();
        m.kind = kind;
        m.card = card;
        m.score = currentScore;
        m.combo = currentCombo;
        m.best = currentTargetCombo;
        m.gold = currentTargetCard;
        m.blue = currentBlueCard;
        int n = tableCardList.Count;
        m.cards = new Card[n];
        m.values = new int[n];
        m.specials = new int[n];
        m.locks = new bool[n];
        m.backs = new bool[n];
        // backs records only cards that are both face down and pressed, so undo flips back just
        // those.
        for (int i = 0; i < n; i++) {
            Card c = tableCardList[i].GetComponent<Card>();
            m.cards[i] = c;
            m.values[i] = c.cardValue;
            m.specials[i] = c.specialValue;
            m.locks[i] = c.isLock;
            m.backs[i] = c.isBack && c.isPressed;
        }
        history.Push(m);
        GameUIManager.instance.unDoButton.OpenUnDo();
    }

    private void PickTableCard(Card card) {
        // Recorded before the card leaves tableCardList, so the snapshot still includes it.
        Record(0, card);
        tableCardList.Remove(card.gameObject);
        card.SetOtherPressed(true);
        Vector3 pos = card.transform.position;
        PushUsed(card);

        if (card.cardType == CardType.Key && card.isKey) {
            card.SetKey(false, true, card.specialValue);
        }
        for (int i = 0; i < tableCardList.Count; i++) {
            Card c = tableCardList[i].GetComponent<Card>();
            // A picked key opens every locked card with the same specialValue.
            if (card.cardType == CardType.Key && c.cardType == CardType.Lock && c.isLock && c.specialValue == card.specialValue) {
                c.SetLock(false, true, c.specialValue);
            }
            if (c.cardType == CardType.Chain && c.isChain) {
                // Every table pick counts each chained card down by one.
                c.SetChain(c.specialValue - 1);
            }
            if (c.cardType == CardType.UpDown || c.cardType == CardType.MossUpDown || c.cardType == CardType.VineUpDown) {
                // UpDown cards step their value after every table pick, up when upDownValue is 0
                // and down otherwise, wrapping mod 13: 12 goes up to 0, and 0 goes down to 12.
                c.SetValue(c.upDownValue == 0 ? (c.cardValue + 1) % 13 : (c.cardValue + 12) % 13);
            }
        }

        currentCombo++;
        if (currentCombo > currentTargetCombo) {
            currentTargetCombo = currentCombo;
        }
        // Each card in a run scores 50 more than the one before: combo 1 scores 100 and combo 4
        // scores 250.
        int score = 100 + 50 * (currentCombo - 1);
        currentScore += score;
        if (card.isGold) {
            currentTargetCard++;
            AudioManager.instance.PlaySound(SoundName.GoldCollcet);
            GameUIManager.instance.ShowTargetCard(currentTargetCard, true);
        }
        if (card.isBlue) {
            currentBlueCard++;
            GameUIManager.instance.ShowBlueCard(currentBlueCard, true);
        }
        EffectManager.instance.ShowPickCardScoreEffect(score, pos, 1f, 1f);
        ShowProgress(true);
        AudioManager.instance.PlaySound(SoundName.PickTableCard);
        // The combo sound rises with the combo but stops at the tenth sound.
        AudioManager.instance.PlaySound(SoundName.PickCombo1 + (System.Math.Min(currentCombo, 10) - 1));
        AfterMove();
    }

    private void PickHandCard() {
        Card card = handCardList[handCardList.Count - 1];
        Record(1, card);
        handCardList.RemoveAt(handCardList.Count - 1);
        // A run of 3 or more that a hand pick ends adds one to CompleteCombo; UnDo subtracts it
        // again.
        if (currentCombo >= 3) {
            PlayerPrefs.SetInt("CompleteCombo", PlayerPrefs.GetInt("CompleteCombo") + 1);
        }
        currentCombo = 0;
        for (int i = 0; i < tableCardList.Count; i++) {
            Card c = tableCardList[i].GetComponent<Card>();
            // Each hand pick counts kelp cards down by one; table picks do not.
            if (c.cardType == CardType.Kelp && c.isKelp) {
                c.SetKelp(c.specialValue - 1);
            }
        }
        PushUsed(card);
        AudioManager.instance.PlaySound(SoundName.PickHandCard);
        GameUIManager.instance.ShowCurrentCombo(0, false);
        GameUIManager.instance.ShowTargetCombo();
        GameUIManager.instance.ShowHandCardCount(handCardList.Count);
        AfterMove();
    }

    private void SaveCard() {
        // Nothing happens when the pile is empty.
        if (usedCardList.Count == 0) {
            return;
        }
        Card card = usedCardList.Peek().GetComponent<Card>();
        Record(2, card);
        usedCardList.Pop();
        savedCard = card.gameObject;
        card.transform.DOComplete();
        // The card moves to the slot, one cardHigh in front of savePos.
        card.transform.DOMove(savePos + new Vector3(0f, 0f, -DataManager.cardHigh), 0.3f).SetEase(Ease.OutQuad).Play();
        AudioManager.instance.PlaySound(SoundName.PickHandCard);
        AfterMove();
    }

    private void TakeSavedCard() {
        Card card = savedCard.GetComponent<Card>();
        Record(3, card);
        savedCard = null;
        // The saved card goes back on top of the pile.
        PushUsed(card);
        AudioManager.instance.PlaySound(SoundName.PickHandCard);
        AfterMove();
    }

    private void AfterMove() {
        if (!moved) {
            moved = true;
            startTip.HideStartTip();
        }
        if (tipStep > 0) {
            TipManager.instance.ExitTip(true, true);
            // Tip step 2 calls ExitTip twice.
            if (tipStep == 2) {
                TipManager.instance.ExitTip(true, true);
            }
            tipStep = 0;
        }
        CheckEnd();
    }

    private void ShowProgress(bool canBonus) {
        GameUIManager.instance.ChangeScore(currentScore);
        GameUIManager.instance.ShowCurrentCombo(currentCombo, canBonus);
        GameUIManager.instance.ShowTargetCombo();
        GameUIManager.instance.ShowBossCardCount(tableCardList.Count);
    }

    public bool UnDo() {
        if (history.Count == 0 || isGameOver || tool2Mode) {
            return false;
        }
        // The Move is popped before anything is restored, so a failed branch cannot be retried.
        Move m = history.Pop();
        Card card = m.card;
        if (m.kind == 0) {
            // Kind 0 returns the picked card from the pile to its table spot and unpresses the
            // cards around it. A key card also gets its key shown again.
            usedCardList.Pop();
            card.isUsed = false;
            tableCardList.Add(card.gameObject);
            card.SetOtherPressed(false);
            card.transform.DOComplete();
            card.transform.DOMove(TableSpot(card), 0.3f).SetEase(Ease.OutQuad).Play();
            if (card.cardType == CardType.Key) {
                card.topEffect.DOComplete();
                card.bottomEffect.DOComplete();
                card.SetKey(true, true, card.specialValue);
            }
            // Compares the snapshot with the current count to see whether this pick raised the
            // gold counter, and if so shows it counting back down.
            if (m.gold < currentTargetCard) {
                GameUIManager.instance.ShowTargetCard(currentTargetCard, false);
            }
            if (m.blue < currentBlueCard) {
                GameUIManager.instance.ShowBlueCard(currentBlueCard, false);
            }
        } else if (m.kind == 1) {
            // Kind 1 puts the card back on top of the hand and turns it face down, unless it is a
            // joker.
            usedCardList.Pop();
            card.isUsed = false;
            handCardList.Add(card);
            card.transform.DOComplete();
            card.transform.DOMove(HandSpot(handCardList.Count - 1), 0.3f).Play();
            card.transform.DORotate(new Vector3(0f, card.cardType == CardType.Joker ? 0f : 180f, 0f), 0.3f).Play();
            // m.combo is the combo before the hand pick, so a value of 3 or more means the pick
            // added one to CompleteCombo.
            if (m.combo >= 3) {
                PlayerPrefs.SetInt("CompleteCombo", PlayerPrefs.GetInt("CompleteCombo") - 1);
            }
        } else if (m.kind == 2) {
            // Kind 2 takes the saved card back onto the pile; kind 3 returns it to the slot; any
            // other kind puts the removed overlay back.
            savedCard = null;
            PushUsed(card);
        } else if (m.kind == 3) {
            usedCardList.Pop();
            savedCard = card.gameObject;
            card.transform.DOComplete();
            card.transform.DOMove(savePos + new Vector3(0f, 0f, -DataManager.cardHigh), 0.3f).Play();
        } else {
            SetOverlay(card, true);
        }

        // Other table cards are reset to the snapshot: locks closed again, chain and kelp
        // counters, UpDown values, and face-down cards turned back. The moved card is skipped
        // because its own branch above handled it.
        for (int i = 0; i < m.cards.Length; i++) {
            Card c = m.cards[i];
            if (c == card) {
                continue;
            }
            c.topEffect.DOComplete();
            c.bottomEffect.DOComplete();
            if (m.locks[i] && !c.isLock) {
                c.SetLock(true, true, c.specialValue);
            }
            if (c.cardType == CardType.Chain && c.specialValue != m.specials[i]) {
                c.SetChain(m.specials[i]);
            }
            if (c.cardType == CardType.Kelp && c.specialValue != m.specials[i]) {
                c.SetKelp(m.specials[i]);
            }
            if (c.cardValue != m.values[i]) {
                c.SetValue(m.values[i]);
            }
            if (m.backs[i]) {
                c.transform.DOComplete();
                c.isBack = true;
                c.transform.eulerAngles = new Vector3(0f, 180f, 0f);
            }
        }

        // The counters come back from the snapshot. ShowProgress(false) redraws them, passing
        // false where a pick passes true.
        currentScore = m.score;
        currentCombo = m.combo;
        currentTargetCombo = m.best;
        currentTargetCard = m.gold;
        currentBlueCard = m.blue;
        ShowProgress(false);
        GameUIManager.instance.ShowHandCardCount(handCardList.Count);
        if (history.Count == 0) {
            GameUIManager.instance.unDoButton.CloseUnDo();
        }
        return true;
    }
    #endregion

    #region End of game
    private bool IsWin() {
        // A level with no targets is won only by clearing the table; otherwise every target must
        // be met. For example, with 3 gold cards and a combo target of 5, both counts must be
        // reached.
        if (targetCard + blueCardCount + targetCombo == 0) {
            return tableCardList.Count == 0;
        }
        return currentTargetCard >= targetCard && currentBlueCard >= blueCardCount && currentTargetCombo >= targetCombo;
    }

    private bool IsStuck() {
        // Never stuck while the hand still has cards.
        if (handCardList.Count > 0) {
            return false;
        }
        List<int> tops = new List<int>();
        // ToArray lists the stack from its top, so used[0] is the pile top. If the slot is empty,
        // the second pile card counts too, since saving the top would expose it.
        GameObject[] used = usedCardList.ToArray();
        if (used.Length > 0) {
            tops.Add(used[0].GetComponent<Card>().cardValue);
        }
        if (savedCard != null) {
            tops.Add(savedCard.GetComponent<Card>().cardValue);
        } else if (used.Length > 1) {
            tops.Add(used[1].GetComponent<Card>().cardValue);
        }
        for (int i = 0; i < tableCardList.Count; i++) {
            Card card = tableCardList[i].GetComponent<Card>();
            // A removable overlay on an uncovered card still counts as a move.
            if (!card.isPressed && HasOverlay(card)) {
                return false;
            }
            for (int j = 0; j < tops.Count; j++) {
                if (CanPick(card, tops[j])) {
                    return false;
                }
            }
        }
        return true;
    }

    private void CheckEnd() {
        if (isGameOver) {
            return;
        }
        if (IsWin()) {
            Win();
        } else if (!waitStuck && IsStuck()) {
            StartCoroutine(OutOfMoves());
        }
    }

    private IEnumerator OutOfMoves() {
        waitStuck = true;
        yield return new WaitForSeconds(0.5f);
        // After half a second, the coroutine waits while touch is off, for example while UseTool3
        // deals cards, then checks again. A move or a tool may have ended the stuck state in the
        // meantime.
        while (!canTouch && !isGameOver) {
            yield return null;
        }
        waitStuck = false;
        if (isGameOver || !IsStuck()) {
            yield break;
        }
        // If tool 2 is in stock the Continue panel offers one of it; otherwise it offers 5 at
        // price 36.
        PanelContinue.useTool = DataManager.GetToolCount(2) > 0;
        PanelContinue.tool = PanelContinue.useTool ? new int[] { 0, 0, 1 } : new int[] { 0, 0, 5 };
        if (!PanelContinue.useTool) {
            PanelContinue.price = 36;
        }
        PanelManager.instance.canEnterPanel = true;
        PanelManager.instance.EnterPanel(PanelType.Continue);
    }

    private void Win() {
        isGameOver = true;
        canTouch = false;
        // Each card left in the hand adds 500; for example, 4 cards add 2000.
        currentScore += 500 * handCardList.Count;
        GameUIManager.instance.ChangeScore(currentScore);
        // When DataManager.GetStageStatus(stage + 1) is true, one puzzle piece is unlocked and
        // shown per win. Puzzles 0–2 have 4 pieces and the rest 9; setting m to the length ends
        // the outer loop once a piece is found.
        if (DataManager.GetStageStatus(DataManager.stage + 1) && fallPuzzle != null) {
            for (int m = 0; m < fallPuzzle.sprite.Length; m++) {
                int pieces = m < 3 ? 4 : 9;
                for (int p = 0; p < pieces; p++) {
                    if (PlayerPrefs.GetInt("Puzzle" + m + "-" + p) == 0) {
                        PlayerPrefs.SetInt("Puzzle" + m + "-" + p, 1);
                        fallPuzzle.ShowPuzzle(m);
                        m = fallPuzzle.sprite.Length;
                        break;
                    }
                }
            }
        }
        StartCoroutine(ShowWin());
    }

    private IEnumerator ShowWin() {
        yield return new WaitForSeconds(0.5f);
        // The leftover hand cards shrink away from the top down, one every 0.2 s, then the Pass
        // panel opens after another second.
        for (int i = handCardList.Count - 1; i >= 0; i--) {
            EffectManager.instance.ShowHandCardScoreEffect(500, handCardList[i].transform.position, 1f, 1f);
            handCardList[i].transform.DOScale(Vector3.zero, 0.3f).Play();
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(1f);
        PanelManager.instance.canEnterPanel = true;
        PanelManager.instance.EnterPanel(PanelType.Pass);
    }

    public IEnumerator Fail() {
        // A public coroutine, so its caller must start it; it locks input at once and opens the
        // Fail panel after 0.5 s.
        isGameOver = true;
        canTouch = false;
        yield return new WaitForSeconds(0.5f);
        PanelManager.instance.canEnterPanel = true;
        PanelManager.instance.EnterPanel(PanelType.Fail);
    }
    #endregion

    #region Tools and bonuses
    public void UseTool(int index) {
        // Index 0 adds a joker and wipes the undo history, index 1 starts tool 2, and any other
        // index deals 5 hand cards, one second apart.
        if (index == 0) {
            AddJoker();
            history.Clear();
            GameUIManager.instance.unDoButton.CloseUnDo();
            CheckEnd();
        } else if (index == 1) {
            UseTool2();
        } else {
            StartCoroutine(UseTool3(5, 0, 1));
        }
    }

    public void UseTool2() {
        if (tool2Mode) {
            return;
        }
        // Candidates are uncovered, unblocked table cards. With none, the tool does not start and
        // the end is checked instead; otherwise the event system and every card collider are
        // switched off while the tip shows.
        tool2Cards.Clear();
        for (int i = 0; i < tableCardList.Count; i++) {
            Card card = tableCardList[i].GetComponent<Card>();
            if (!card.isPressed && !Blocked(card)) {
                tool2Cards.Add(card.gameObject);
            }
        }
        if (tool2Cards.Count == 0) {
            CheckEnd();
            return;
        }
        tool2Mode = true;
        eventSystem.SetActive(false);
        for (int i = 0; i < allCardList.Count; i++) {
            allCardList[i].enabled = false;
        }
        TipManager.instance.ShowTool2Tip(tool2Cards);
    }

    public IEnumerator UseTool3(int count, int delay, int interval) {
        // delay and interval are whole seconds. canTouch is turned back on only after the last
        // card is dealt.
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < count; i++) {
            AddHandCard(-1, true);
            yield return new WaitForSeconds(interval);
        }
        canTouch = true;
    }

    public IEnumerator ComboBonusNormal(int count, int type) {
        // Clears the undo history first, since the cards dealt here are not recorded as moves;
        // each card follows the last after 0.2 s.
        history.Clear();
        GameUIManager.instance.unDoButton.CloseUnDo();
        for (int i = 0; i < count; i++) {
            AddHandCard(-1, true);
            yield return new WaitForSeconds(0.2f);
        }
    }

    public IEnumerator ComboBonusJoker(int count) {
        history.Clear();
        GameUIManager.instance.unDoButton.CloseUnDo();
        for (int i = 0; i < count; i++) {
            AddHandCard(5, true);
            yield return new WaitForSeconds(0.2f);
        }
    }
    #endregion

    #region Reset
    public void ResetData() {
        // Coroutines are stopped before recycling, so none of them touches a card after it returns
        // to the pool. The event system is switched back on if tool 2 mode left it off.
        StopAllCoroutines();
        RecycleAllCard();
        if (tool2Mode) {
            tool2Mode = false;
            eventSystem.SetActive(true);
        }
        currentScore = currentStarCount = currentTargetCard = currentBlueCard = currentCombo = currentTargetCombo = 0;
        GameUIManager.instance.ResetData();
        TipManager.instance.ResetData();
    }
    #endregion
}
