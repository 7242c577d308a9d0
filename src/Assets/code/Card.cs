/*
 * Builds and updates one card in a stacked board: its rank, its face sprites, its covered state
 * and an optional overlay such as a gold frame, bandage, key, lock, moss, vine, arrows, chain,
 * kelp or leaf. SetCard must run first, because it caches the seven child renderers that every
 * other method draws through. Then it rolls a random rank and picks a type from a paired layout
 * index. The x, y and z fields are the card's cell in the shared GameManager.map grid.
 * SetOtherPressed writes that cell and makes each occupied cell in lower layers re-run
 * SetSelfPressed, which dims covered cards and flips uncovered face-down ones with DOTween.
 * OnRecycle puts every field back to its starting value so the object can be used again.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

/// <summary>
/// The overlay methods each write specialValue or upDownValue and swap the two effect sprites. If
/// asked, they fade the sprites in or out and punch the card's scale. On removal, the sprites are
/// cleared either right away or when the fade-out completes.
/// </summary>
public class Card : MonoBehaviour
{
    internal bool isGold;
    internal bool isBlue;
    /// <summary>
    /// True while the card lies face down. SetCard sets it from the parity of the layout index, and
    /// the flip tween in SetSelfPressed clears it only when the rotation completes.
    /// </summary>
    internal bool isBack;
    /// <summary>
    /// True when an occupied cell in a higher layer touches this card's cell, as computed by
    /// SetSelfPressed.
    /// </summary>
    internal bool isPressed;
    internal bool isUsed;
    internal CardType cardType;
    /// <summary>
    /// The rank, 0 to 12, from SetCard or SetValue; jokers hold 100.
    /// </summary>
    internal int cardValue;
    /// <summary>
    /// The overlay variant for keys, locks, moss, vines and leaves (0 to 4 as used here), or the
    /// remaining count for chains and kelp, where 0 means the overlay is gone.
    /// </summary>
    internal int specialValue;
    /// <summary>
    /// x is the layer index, which is the first dimension of GameManager.map. SetSelfPressed treats
    /// a larger x as lying on top, while y and z give the position inside a layer.
    /// </summary>
    internal int x;
    internal int y;
    internal int z;
    internal Vector3 endPos;
    internal Vector3 endAngle;

    /// <summary>
    /// SetCard fills these seven renderers by their position in GetComponentsInChildren, from 0 to
    /// 6. The prefab hierarchy must therefore keep them in this order, or a sprite lands on the
    /// wrong layer.
    /// </summary>
    internal SpriteRenderer bottomEffect;
    internal SpriteRenderer bottomKnife;
    internal SpriteRenderer bottom;
    internal SpriteRenderer mid;
    internal SpriteRenderer top;
    internal SpriteRenderer topKnife;
    internal SpriteRenderer topEffect;
    /// <summary>
    /// 0-12 -- 1-K 1st  
    /// 13-25-- 1-K 2nd
    /// 26   -- Joker 
    /// </summary>
    public Sprite[] valueSpriteA;

    /// <summary>
    /// Indexed by CardSkin + (1 - idx / 13), so each skin uses two neighbouring entries, chosen by
    /// which half of valueSpriteA the rank came from. Blue cards use entry 2 directly.
    /// </summary>
    public Sprite[] midSprite;

    /// <summary>
    /// Indexed by the CardSkin setting; blue cards use entry 1 directly.
    /// </summary>
    public Sprite[] bottomSprie;

    /// <summary>
    /// 0 - bottom 
    /// 1 - mid 
    /// </summary>
    public Sprite[] goldSprite;

    /// <summary>
    /// Only entry 0 is used, and only by SetGold on fish levels.
    /// </summary>
    public Sprite[] knife;
    public Sprite[] bandageSprite;
    internal bool isbandage;
    public Sprite[] keySprite;
    public GameObject keyPrefab;
    internal bool isKey;
    public Sprite[] lockSprite;
    internal bool isLock;
    public Sprite[] mossSprite;
    internal bool isMoss;
    public Sprite[] vineSprite;
    internal bool isVine;
    /// <summary>
    /// The arrow variant, set by SetUpDown, SetMossUpDown and SetVineUpDown; it is recorded even
    /// when the overlay is being hidden.
    /// </summary>
    internal int upDownValue;
    public Sprite[] upDownSprite;
    public Sprite[] chainSprite;
    internal bool isChain;
    public Sprite[] kelpSprite;
    internal bool isKelp;
    public Sprite[] leafSprite;
    internal bool isLeaf;
    /// <summary>
    /// SetMossUpDown reads this as a two-by-two table at mossIndex * 2 + upDownIndex, so it needs
    /// four entries for the indices 0 and 1. vineUpDownSprite below is read the same way.
    /// </summary>
    public Sprite[] mossUpDownSprite;
    internal bool isMossUpDown;
    public Sprite[] vineUpDownSprite;
    internal bool isVineUpDown;

    /// <summary>
    /// Holds the four key decorations that SetKey instantiates as children while a key is shown;
    /// hiding the key destroys them.
    /// </summary>
    List<GameObject> keyGo = new List<GameObject>();

    /// <summary>
    /// Set-up entry point. An even index gives a face-down card, and -1 % 2 is -1 in C#, so the
    /// hand card stays face up. From 1 upward, indices go in pairs: 2n-1 and 2n give the same type
    /// and overlay, one face up and one face down. An index outside every branch, such as 0, leaves
    /// cardType at its previous value. The branches are separate ifs, not else-ifs, but their index
    /// pairs never overlap, so at most one of them runs.
    /// </summary>
    public void SetCard(int index)
    {
        // GetComponentsInChildren searches this object and then its children depth-first, and each
        // line fetches the array again. Only the order of the result matters here.
        bottomEffect = this.GetComponentsInChildren<SpriteRenderer>()[0];
        bottomKnife = this.GetComponentsInChildren<SpriteRenderer>()[1];
        bottom = this.GetComponentsInChildren<SpriteRenderer>()[2];
        mid = this.GetComponentsInChildren<SpriteRenderer>()[3];
        top = this.GetComponentsInChildren<SpriteRenderer>()[4];
        topKnife = this.GetComponentsInChildren<SpriteRenderer>()[5];
        topEffect = this.GetComponentsInChildren<SpriteRenderer>()[6];

        // Random.Range with int arguments excludes the upper bound, so cardValue is 0 to 12.
        cardValue = UnityEngine.Random.Range(0, 13);
        // This picks one of the two sprite sets for the same rank. For example, cardValue 4 with a
        // second roll of 1 gives idx 4 + 13 = 17, and a second roll of 0 gives idx 4.
        int idx = cardValue + 13 * UnityEngine.Random.Range(0, 2);
        // Only CardSkin values 0 to 2 assign the top sprite, and each branch uses the same
        // valueSpriteA entry. The skin therefore changes only the mid and bottom sprites below.
        if (PlayerPrefs.GetInt("CardSkin") == 0)
        {
            top.sprite = valueSpriteA[idx];
        }
        else if (PlayerPrefs.GetInt("CardSkin") == 1)
        {
            top.sprite = valueSpriteA[idx];
        }
        else if (PlayerPrefs.GetInt("CardSkin") == 2)
        {
            top.sprite = valueSpriteA[idx];
        }
        else if (PlayerPrefs.GetInt("CardSkin") == 2)
        {
            top.sprite = valueSpriteA[idx];
        }
        // Worked example with skin 0: idx 4 gives 4 / 13 = 0, then 1 - 0 = 1, so midSprite[1]. idx
        // 17 gives 1 - 1 = 0, so midSprite[0]. With skin 1 and idx 4, the index is 1 + 1 = 2.
        mid.sprite = midSprite[PlayerPrefs.GetInt("CardSkin") + (1 - idx / 13)];
        bottom.sprite = bottomSprie[PlayerPrefs.GetInt("CardSkin")];

        isBack = index % 2 == 0;

        if (index == -1) cardType = CardType.Hand;
        if (index == 1 || index == 2)
        {
            cardType = CardType.Normal;
        }

        if (index == 3 || index == 4)
        {
            cardType = CardType.Normal;
            // SetGold then replaces the skin's mid and bottom sprites with the gold pair and sets
            // isGold. Because of that flag, SetValue keeps the gold mid sprite later.
            SetGold();
        }
        if (index == 5 || index == 6)
        {
            cardType = CardType.Joker;
            // The joker rank is 100, outside 0 to 12, so the joker sprite is set separately from
            // the rank sprites.
            cardValue = 100;
            // This reads the "CardType" setting, not "CardSkin". Values 0 to 3 all show
            // valueSpriteA[26]; any other value leaves the random rank sprite in place.
            if (PlayerPrefs.GetInt("CardType") == 0)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardType") == 1)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardType") == 2)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardType") == 3)
            {
                top.sprite = valueSpriteA[26];
            }
        }
        //奖励
        if (index == 7 || index == 8)//奖励 绷带
        {
            cardType = CardType.Bandage;
            // With no animation, the bandage sprite just appears at whatever alpha the effect
            // renderers already have. A fresh or recycled card has alpha 1.
            SetBandage(true, false);

        }
        if (index == 9 || index == 10) //金色奖励 绷带
        {
            cardType = CardType.Bandage;

            SetBandage(true, false);
            SetGold();
        }
        if (index == 11 || index == 12) //奖励 钥匙
        {
            cardType = CardType.Key;
            // Key variants 0 to 4 appear across these branches. The lock branches use the same 0
            // to 4 range for specialValue.
            SetKey(true, false, 0);
        }
        if (index == 13 || index == 14) //奖励 三角锁
        {
            cardType = CardType.Lock;
            SetLock(true, false, 0);

        }

        if (index == 15 || index == 16) //金色奖励 三角锁
        {
            // SetGold does not read cardType, so calling it before or after setting the type gives
            // the same result.
            SetGold();
            cardType = CardType.Lock;

            SetLock(true, false, 0);

        }
        if (index == 17 || index == 18) //奖励 钥匙
        {
            cardType = CardType.Key;
            SetKey(true, false, 1);
        }
        if (index == 19 || index == 20) //奖励 圆锁
        {
            cardType = CardType.Lock;

            SetLock(true, false, 1);
        }

        if (index == 21 || index == 22) //金色奖励 圆锁
        {
            SetGold();
            cardType = CardType.Lock;

            SetLock(true, false, 1);

        }
        if (index == 23 || index == 24) //奖励 钥匙
        {
            cardType = CardType.Key;
            SetKey(true, false, 2);
        }
        if (index == 25 || index == 26) //奖励 方锁
        {
            cardType = CardType.Lock;

            SetLock(true, false, 2);
        }

        if (index == 27 || index == 28) //金色奖励 方锁
        {
            SetGold();
            cardType = CardType.Lock;

            SetLock(true, false, 2);

        }
        if (index == 29 || index == 30) //奖励 钥匙 梯
        {
            cardType = CardType.Key;
            SetKey(true, false, 3);
        }
        if (index == 31 || index == 32) //奖励 梯锁
        {
            cardType = CardType.Lock;

            SetLock(true, false, 3);
        }

        if (index == 33 || index == 34) //金色奖励 梯锁
        {
            SetGold();
            cardType = CardType.Lock;

            SetLock(true, false, 3);

        }

        if (index == 35 || index == 36) //奖励 耙型钥匙
        {
            cardType = CardType.Key;
            SetKey(true, false, 4);
        }
        if (index == 37 || index == 38) //奖励 耙型锁
        {
            cardType = CardType.Lock;

            SetLock(true, false, 4);
        }

        if (index == 39 || index == 40) //金色奖励 耙型锁
        {
            SetGold();
            cardType = CardType.Lock;

            SetLock(true, false, 4);

        }

        if (index == 41 || index == 42) //奖励 苔藓
        {
            cardType = CardType.Moss;
            SetMoss(true, false, 0);
        }

        if (index == 43 || index == 44) //奖励 藤蔓
        {
            cardType = CardType.Vine;

            SetVine(true, false, 0);
        }
        if (index == 45 || index == 46) //金色奖励 藤蔓
        {
            SetGold();
            cardType = CardType.Vine;

            SetVine(true, false, 0);
        }
        if (index == 47 || index == 48) //奖励 苔藓
        {
            cardType = CardType.Moss;

            SetMoss(true, false, 1);
        }
        if (index == 49 || index == 50) //奖励 藤蔓
        {
            cardType = CardType.Vine;

            SetVine(true, false, 1);
        }
        if (index == 51 || index == 52) //金色奖励 藤蔓
        {
            SetGold();
            cardType = CardType.Vine;

            SetVine(true, false, 1);
        }
        if (index == 53 || index == 54) //奖励 上下箭头
        {
            cardType = CardType.UpDown;

            SetUpDown(true, false, 0);
        }
        if (index == 55 || index == 56) //奖励 上下箭头 藤蔓
        {
            cardType = CardType.UpDown;

            SetUpDown(true, false, 1);
        }
        if (index == 57 || index == 58) //奖励 锁链
        {
            cardType = CardType.Chain;

            // A chain starts at count 4. On a fresh or recycled card specialValue is 0, so
            // SetChain sees a change and plays its fade-in and punch even during set-up.
            SetChain(4);
        }
        if (index == 59 || index == 60) //金色奖励 锁链
        {
            SetGold();
            cardType = CardType.Chain;

            SetChain(4);

        }
        if (index == 61 || index == 62) //奖励 海带
        {
            cardType = CardType.Kelp;

            // Kelp starts at GameManager.kelpMax and shows kelpSprite[kelpMax - 1]. The sprite
            // array must therefore hold at least kelpMax entries.
            SetKelp(GameManager.kelpMax);
        }
        if (index == 63 || index == 64) //金色奖励 海带
        {
            SetGold();
            cardType = CardType.Kelp;

            SetKelp(GameManager.kelpMax);

        }
        if (index == 65 || index == 66) //奖励 树叶
        {
            cardType = CardType.Leaf;

            SetLeaf(true, false, 0);

        }
        if (index == 67 || index == 68) //金色奖励 树叶
        {
            SetGold();
            cardType = CardType.Leaf;

            SetLeaf(true, false, 0);

        }
        // A blue card overrides the skin-based bottom and mid sprites with fixed entries. It keeps
        // its random rank.
        if (index == 69 || index == 70) //奖励 蓝色卡牌
        {
            cardType = CardType.Normal;
            isBlue = true;
            bottom.sprite = bottomSprie[1];
            mid.sprite = midSprite[2];
        }

        if (index == 71 || index == 72) //奖励 金色苔藓
        {
            SetGold();
            cardType = CardType.Moss;

            SetMoss(true, false, 0);
        }

        if (index == 73 || index == 74) //奖励 金色苔藓
        {
            SetGold();
            cardType = CardType.Moss;

            SetMoss(true, false, 1);
        }
        if (index == 75 || index == 76) //奖励 苔藓上下箭头  OI
        {
            cardType = CardType.MossUpDown;

            // Moss index 0 with arrow index 0 reads mossUpDownSprite[0]. The later pairs reach
            // entries 1, 2 and 3, for example 1 * 2 + 1 = 3.
            SetMossUpDown(true, false, 0, 0);
        }
        if (index == 77 || index == 78) //奖励 苔藓上下箭头 OI 非反转
        {
            cardType = CardType.MossUpDown;

            SetMossUpDown(true, false, 0, 1);
        }
        if (index == 79 || index == 80) //奖励 苔藓上下箭头  IO
        {
            cardType = CardType.MossUpDown;
            SetMossUpDown(true, false, 1, 0);
        }
        if (index == 81 || index == 82) //奖励 苔藓上下箭头 IO 非反转
        {
            cardType = CardType.MossUpDown;

            SetMossUpDown(true, false, 1, 1);
        }
        if (index == 83 || index == 84) //奖励 藤蔓上下箭头  OI
        {
            cardType = CardType.VineUpDown;

            SetVineUpDown(true, false, 0, 0);
        }
        if (index == 85 || index == 86) //奖励 藤蔓上下箭头 OI 非反转
        {
            cardType = CardType.VineUpDown;

            SetVineUpDown(true, false, 0, 1);
        }
        if (index == 87 || index == 88) //奖励 藤蔓上下箭头 IO 
        {
            cardType = CardType.VineUpDown;

            SetVineUpDown(true, false, 1, 0);
        }
        if (index == 89 || index == 90) //奖励 藤蔓上下箭头 IO 非反转
        {
            cardType = CardType.VineUpDown;

            SetVineUpDown(true, false, 1, 1);
        }
    }

    /// <summary>
    /// Sets the rank of a card that already exists. A value of 1000 makes the card a joker. If the
    /// card was a joker, any other value turns it back into a Normal card; other types such as Lock
    /// keep their type. A non-joker value is used directly as the rank and the sprite base, so it
    /// must be 0 to 12 for idx to stay within 0 to 25.
    /// </summary>
    public void SetValue(int index)
    {
        // This resets the joker type before the 1000 check, so a joker given a rank becomes a
        // normal card. A joker given 1000 again simply stays a joker.
        if (cardType == CardType.Joker)
        {
            cardType = CardType.Normal;
        }
        if (index == 1000)
        {
            cardType = CardType.Joker;
        }

        cardValue = index;
        if (cardType == CardType.Joker)
        {
            cardValue = 100;
            if (PlayerPrefs.GetInt("CardSkin") == 0)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardSkin") == 1)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardSkin") == 2)
            {
                top.sprite = valueSpriteA[26];
            }
            else if (PlayerPrefs.GetInt("CardSkin") == 2)
            {
                top.sprite = valueSpriteA[26];
            }
            // A joker returns here, so the mid sprite stays as it was.
            return;
        }

        // As in SetCard, a random second roll picks one of the two sprite sets. SetValue(12) shows
        // entry 12 or entry 25.
        int idx = cardValue + 13 * UnityEngine.Random.Range(0, 2);
        if (PlayerPrefs.GetInt("CardSkin") == 0)
        {
            top.sprite = valueSpriteA[idx];
        }
        else if (PlayerPrefs.GetInt("CardSkin") == 1)
        {
            top.sprite = valueSpriteA[idx];
        }
        else if (PlayerPrefs.GetInt("CardSkin") == 2)
        {
            top.sprite = valueSpriteA[idx];
        }
        else if (PlayerPrefs.GetInt("CardSkin") == 2)
        {
            top.sprite = valueSpriteA[idx];
        }

        // Gold cards keep the gold mid sprite that SetGold assigned.
        if (!isGold)
        {
            mid.sprite = midSprite[PlayerPrefs.GetInt("CardSkin") + (1 - idx / 13)];
        }
    }

    /// <summary>
    /// Works out whether this card is covered by scanning every higher layer (i &gt; x) within one
    /// cell of (y, z) on each side. A covered card is tinted grey. An uncovered face-down card is
    /// flipped, with its start delayed by overturnIndex so that a batch of cards turns one after
    /// another.
    /// </summary>
    public void SetSelfPressed(int overturnIndex)
    {
        isPressed = false;

        for (int i = x + 1; i < GameManager.map.GetLength(0); i++)
        {
            for (int j = y - 1; j < y + 2; j++)
            {
                for (int k = z - 1; k < z + 2; k++)
                {
                    // At the grid edges, j or k can be -1 or one past the end. Indexing the array
                    // then throws IndexOutOfRangeException, and the empty catch skips that
                    // neighbour.
                    try
                    {
                        if (GameManager.map[i, j, k] > 0)
                        {
                            isPressed = true;
                            break;
                        }
                    }
                    catch { }
                }
            }
        }

        if (!isPressed && isBack)
        {
            // DOComplete jumps any running tweens on this transform to their end. The scale bump
            // then starts from a settled scale, not from the middle of an earlier bump.
            transform.DOComplete();
            // The card grows by 0.175 over 0.15 s and yoyos back, taking 0.3 s in all. For
            // overturnIndex 2, it starts after 0.2 s.
            transform.DOScale(transform.localScale + Vector3.one * 0.175f, 0.15f)
                .SetEase(Ease.InOutQuad)
                .SetLoops(2, LoopType.Yoyo)
                .Play()
                .SetDelay(0.1f * overturnIndex);

            // The half-turn about the local Y axis begins 0.15 s after the scale bump starts, at
            // the peak of the bump, and lasts 0.2 s. isBack only becomes false on completion, so
            // the card still counts as face down during the flip.
            transform.DORotate(new Vector3(0, -180f, 0f), 0.2f, RotateMode.LocalAxisAdd)
                .SetEase(Ease.Linear)
                .SetDelay(0.1f * overturnIndex + 0.15f)
                .Play()
                .OnComplete(() =>
                {
                    isBack = false;
                });

        }

        // The tint goes to every child renderer, overlays and knife layers included. Alpha is
        // forced to 1 in both cases, which also brings back any effect renderer left at 0 by an
        // earlier fade-out.
        var spriteRenderers = this.GetComponentsInChildren<SpriteRenderer>();
        if (isPressed)
        {
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].color = new Color(0.7f, 0.7f, 0.7f, 1f);
            }
        }
        else
        {
            for (int i = 0; i < spriteRenderers.Length; i++)
            {
                spriteRenderers[i].color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Call this when the card is picked (isPick true) or put back. It writes the card's own cell
    /// first, so the re-checks below already see the new state. It then walks the lower layers from
    /// x - 1 down to 0, within one cell of (y, z), and tells each occupied cell's card to recompute
    /// its covered state. Example: picking a card at x = 2 re-checks the occupied neighbours in
    /// layer 1, then those in layer 0.
    /// </summary>
    public void SetOtherPressed(bool isPick)
    {
        if (isPick)
        {
            GameManager.map[x, y, z] = 0;
        }
        else
        {
            GameManager.map[x, y, z] = 1;
        }
        int overTurnIndex = 0;
        for (int i = x - 1; i >= 0; i--)
        {
            for (int j = y - 1; j < y + 2; j++)
            {
                for (int k = z - 1; k < z + 2; k++)
                {
                    try
                    {
                        if (GameManager.map[i, j, k] > 0)
                        {
                            // tableCardIsPressedList must hold the Card for every cell where map
                            // is positive. overTurnIndex counts the cards in visit order, so cards
                            // in nearer layers flip first.
                            GameManager.tableCardIsPressedList[i, j, k].SetSelfPressed(overTurnIndex);
                            overTurnIndex++;
                        }
                    }
                    catch { }
                }
            }
        }
    }

    /// <summary>
    /// Marks the card gold and swaps in the gold bottom and mid sprites. The knife layers get a
    /// sprite only on fish levels and are cleared otherwise.
    /// </summary>
    void SetGold()
    {
        isGold = true;
        mid.sprite = goldSprite[1];
        bottom.sprite = goldSprite[0];
        if (DataManager.isFishLevel)
        {
            topKnife.sprite = knife[0];
            bottomKnife.sprite = knife[0];
        }
        else
        {
            topKnife.sprite = null;
            bottomKnife.sprite = null;
        }
    }
    /// <summary>
    /// showBandage true sets both effect layers to the bandage sprite and fades them to full alpha
    /// if animated. false plays the break sound even without animation, then clears the sprites,
    /// either at once or when the fade-out completes. After an animated removal, the effect
    /// renderers stay at alpha 0 until a fade-in, SetSelfPressed or OnRecycle resets their colour.
    /// </summary>
    public void SetBandage(bool showBandage, bool isAni)
    {
        isbandage = showBandage;
        if (showBandage)
        {
            topEffect.sprite = bandageSprite[0];
            bottomEffect.sprite = bandageSprite[0];
            if (isAni)
            {

                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakBandage);
            if (isAni)
            {

                // The punch scales the whole card by 0.1 with 10 vibrations over 0.5 s and returns
                // it to its starting scale. It runs alongside the 0.25 s fade.
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite = null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;

            }
        }
    }
    /// <summary>
    /// Showing a key also creates four rotating key decorations as children of the card; hiding
    /// destroys them. Hiding reads keyGo[0] to keyGo[3], so it needs an earlier show on the same
    /// card. Without one, the list is too short and indexing it throws.
    /// </summary>
    public void SetKey(bool showKey, bool isAni, int keyIndex)
    {
        specialValue = keyIndex;
        isKey = showKey;
        if (showKey)
        {
            // The list is only cleared here, not destroyed, so calling show twice in a row leaves
            // the first four objects under the card without a reference to them.
            keyGo.Clear();
            topEffect.sprite = keySprite[keyIndex];
            bottomEffect.sprite = keySprite[keyIndex];
            if (isAni)
            {
                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
            }

            for (int i = 0; i < 4; i++)
            {
                var go = GameObject.Instantiate<GameObject>(keyPrefab);
                go.transform.SetParent(this.transform);
                keyGo.Add(go);

                // Each decoration swings 60 degrees about its local Z axis over 1.5 s, back and
                // forth without end (-1 loops).
                go.transform.DORotate(new Vector3(0f, 0f, -60), 1.5f, RotateMode.LocalAxisAdd)
                       .SetLoops(-1, LoopType.Yoyo)
                       .Play();
            }
            // There are two spots, upper right and lower left, and each holds one object at z
            // -0.025 and one at z +0.025. So at each spot one object sits on each side of the
            // card's plane.
            keyGo[0].transform.localPosition = new Vector3(0.7f, 1.9f, -0.025f);
            keyGo[1].transform.localPosition = new Vector3(-0.6f, -0.5f, -0.025f);
            keyGo[2].transform.localPosition = new Vector3(-0.6f, -0.5f, 0.025f);
            keyGo[3].transform.localPosition = new Vector3(0.7f, 1.9f, 0.025f);
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.PickKey);
            if (isAni)
            {

                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite = null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;

            }

            for (int i = 0; i < 4; i++)
            {
                GameObject.Destroy(keyGo[i]);
            }
            keyGo.Clear();
        }
    }

    /// <summary>
    /// Shows or removes a lock using the same pattern as SetBandage. lockIndex picks the sprite and
    /// is stored in specialValue even when the lock is removed.
    /// </summary>
    public void SetLock(bool showLock, bool isAni, int lockIndex)
    {
        isLock = showLock;
        specialValue = lockIndex;
        if (showLock)
        {
            topEffect.sprite = lockSprite[lockIndex];
            bottomEffect.sprite = lockSprite[lockIndex];
            if (isAni)
            {
                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakLock);
            if (isAni)
            {

                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite = null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;

            }
        }
    }

    /// <summary>
    /// Moss overlay; same show and remove pattern, with mossIndex stored in specialValue and used
    /// as the sprite index.
    /// </summary>
    public void SetMoss(bool showMoss, bool isAni, int mossIndex)
    {
        specialValue = mossIndex;
        isMoss = showMoss;
        if (showMoss)
        {
            topEffect.sprite = mossSprite[mossIndex];
            bottomEffect.sprite = mossSprite[mossIndex];
            if (isAni)
            {
                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakMoss);

            if (isAni)
            {

                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite = null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;

            }
        }
    }
    /// <summary>
    /// Vine overlay; same pattern, with vineIndex stored in specialValue and the vine break sound
    /// on removal.
    /// </summary>
    public void SetVine(bool showVine, bool isAni, int vineIndex)
    {
        specialValue = vineIndex;
        isVine = showVine;
        if (showVine)
        {
            topEffect.sprite = vineSprite[vineIndex];
            bottomEffect.sprite = vineSprite[vineIndex];
            if (isAni)
            {
                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakVine);

            if (isAni)
            {

                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite = null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;

            }
        }
    }

    /// <summary>
    /// Arrow overlay. Unlike the other overlays, it sets no visibility flag and plays no sound when
    /// removed.
    /// </summary>
    public void SetUpDown(bool showUpDown, bool isAni, int upDownIndex)
    {
        upDownValue = upDownIndex;

        if (showUpDown)
        {
            topEffect.sprite = upDownSprite[upDownIndex];
            bottomEffect.sprite = upDownSprite[upDownIndex];
            if (isAni)
            {
                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
            }
        }
        else
        {
            if (isAni)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                  .SetEase(Ease.Linear)
                  .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite = null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }

    /// <summary>
    /// Drives a chain as a countdown: ChainIndex is the remaining count, and 0 removes it. The
    /// change check compares against the old specialValue before it is overwritten, so repeating
    /// the same count neither fades nor punches again. Example: going from 4 to 3 shows
    /// chainSprite[2] with a fade-in and a punch on the effect layers. Going from 1 to 0 punches
    /// the card and fades the chain out. Going from 0 to 0 clears the sprites at once.
    /// </summary>
    public void SetChain(int ChainIndex)
    {
        bool indexChanged = !(specialValue == ChainIndex);
        specialValue = ChainIndex;

        isChain = ChainIndex > 0;
        if (specialValue > 0)
        {
            topEffect.sprite = chainSprite[specialValue - 1];
            bottomEffect.sprite = chainSprite[specialValue - 1];
            if (indexChanged)
            {
                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                // The punch is applied to the effect renderers' own transforms, and on completion
                // their scale is set back to one. A punch cut short by another punch therefore
                // still ends at its normal size.
                topEffect.transform.DOPunchScale(Vector3.one * 0.05f, 0.5f, 10, 1f)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.transform.localScale = Vector3.one;
                    }); ;
                bottomEffect.transform.DOPunchScale(Vector3.one * 0.05f, 0.5f, 10, 1f)
                    .Play()
                    .OnComplete(() =>
                    {
                        bottomEffect.transform.localScale = Vector3.one;
                    }); ;
            }
        }
        else
        {
            if (indexChanged)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                  .SetEase(Ease.Linear)
                  .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite = null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }

    }

    /// <summary>
    /// Kelp countdown, with the same change check and animations as SetChain. The sprite for count
    /// n is kelpSprite[n - 1].
    /// </summary>
    public void SetKelp(int kelpIndex)
    {
        isKelp = kelpIndex > 0;
        bool indexChanged = !(specialValue == kelpIndex);

        specialValue = kelpIndex;
        if (specialValue > 0)
        {
            topEffect.sprite = kelpSprite[specialValue - 1];
            bottomEffect.sprite = kelpSprite[specialValue - 1];
            if (indexChanged)
            {
                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();

                topEffect.transform.DOPunchScale(Vector3.one * 0.05f, 0.5f, 10, 1f)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.transform.localScale = Vector3.one;
                    }); ;
                bottomEffect.transform.DOPunchScale(Vector3.one * 0.05f, 0.5f, 10, 1f)
                    .Play()
                    .OnComplete(() =>
                    {
                        bottomEffect.transform.localScale = Vector3.one;
                    }); ;

            }
        }
        else
        {
            if (indexChanged)
            {
                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                  .SetEase(Ease.Linear)
                  .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite = null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;
            }
        }
    }
    /// <summary>
    /// Leaf overlay; same show and remove pattern, using the moss break sound on removal.
    /// </summary>
    public void SetLeaf(bool showLeaf, bool isAni, int leafIndex)
    {
        specialValue = leafIndex;
        isLeaf = showLeaf;
        if (showLeaf)
        {
            topEffect.sprite = leafSprite[leafIndex];
            bottomEffect.sprite = leafSprite[leafIndex];
            if (isAni)
            {
                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakMoss);

            if (isAni)
            {

                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite = null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;

            }
        }
    }

    /// <summary>
    /// Combined moss and arrow overlay. The sprite index is mossIndex * 2 + upDownIndex; for
    /// example, moss 1 with arrow 0 gives entry 2. Both indices are stored even when the overlay is
    /// removed.
    /// </summary>
    public void SetMossUpDown(bool showMoss, bool isAni, int mossIndex, int upDownIndex)
    {
        specialValue = mossIndex;
        upDownValue = upDownIndex;

        isMossUpDown = showMoss;
        if (showMoss)
        {
            topEffect.sprite = mossUpDownSprite[mossIndex * 2 + upDownIndex];
            bottomEffect.sprite = mossUpDownSprite[mossIndex * 2 + upDownIndex];

         
            if (isAni)
            {
                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakMoss);

            if (isAni)
            {

                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite=null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;

            }
        }
    }
    /// <summary>
    /// Combined vine and arrow overlay. Its sprite table and index math match SetMossUpDown, and it
    /// plays the vine break sound on removal.
    /// </summary>
    public void SetVineUpDown(bool showVine, bool isAni, int vineIndex, int upDownIndex)
    {
        specialValue = vineIndex;
        upDownValue = upDownIndex;

        isVineUpDown = showVine;
        if (showVine)
        {
            topEffect.sprite = vineUpDownSprite[vineIndex * 2 + upDownIndex];
            bottomEffect.sprite = vineUpDownSprite[vineIndex * 2 + upDownIndex];

            if (isAni)
            {
                topEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(1f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
            }
        }
        else
        {
            AudioManager.instance.PlaySound(SoundName.BreakVine);

            if (isAni)
            {

                transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1f)
                    .Play();

                topEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play();
                bottomEffect.DOFade(0f, 0.25f)
                    .SetEase(Ease.Linear)
                    .Play()
                    .OnComplete(() =>
                    {
                        topEffect.sprite = null;
                        bottomEffect.sprite = null;
                    });
            }
            else
            {
                topEffect.sprite = null;
                bottomEffect.sprite = null;

            }
        }
    }

    /// <summary>
    /// Puts the card back to a neutral state so the object can be used again. It deactivates and
    /// detaches the card, then parks it at height 1000 with a half-turn about Y. It also clears
    /// every flag, coordinate, sprite and tint. Resetting each colour to opaque white undoes the
    /// grey from SetSelfPressed and any alpha left at 0 by fade-outs. SetCard has to run again
    /// before the card is used.
    /// </summary>
    public void OnRecycle()
    {
        this.gameObject.SetActive(false);
        this.transform.SetParent(null);
        this.transform.localScale = Vector3.one;
        this.transform.position = new Vector3(0f, 1000f, 0f);
        this.transform.eulerAngles = new Vector3(0f, 180f, 0f);

        isGold = false;
        isBlue = false;
        isBlue = false;
        isBack = false;
        isPressed = false;
        isUsed = false;
        cardType = CardType.Hand;
        cardValue = 0;
        specialValue = 0;
        x = 0;
        y = 0;
        z = 0;
        endPos = Vector3.zero;
        endAngle = Vector3.zero;

        bottomEffect.color = new Color(1f, 1f, 1f, 1f);
        bottomEffect.sprite = null;
        bottomKnife.color = new Color(1f, 1f, 1f, 1f);
        bottomKnife.sprite = null;
        bottom.color = new Color(1f, 1f, 1f, 1f);
        bottom.sprite = null;
        mid.color = new Color(1f, 1f, 1f, 1f);
        mid.sprite = null;
        top.color = new Color(1f, 1f, 1f, 1f);
        top.sprite = null;
        topKnife.color = new Color(1f, 1f, 1f, 1f);
        topKnife.sprite = null;
        topEffect.color = new Color(1f, 1f, 1f, 1f);
        topEffect.sprite = null;

        isbandage = false;
        isKey = false;
        // Destroys the key decorations that an unremoved key left behind.
        if (keyGo.Count>0)
        {
            for (int i = 0; i < keyGo.Count; i++)
            {
                Destroy(keyGo[i]);
            }
           
        }
        isLock = false;
        isMoss = false;
        isVine = false;
        isChain = false;
        isKelp = false;
        isLeaf = false;
        isMossUpDown = false;
        isVineUpDown = false;
        upDownValue = 0;
    }

    /// <summary>
    /// Gives five of the seven renderers the same sorting order. The two knife renderers keep their
    /// own order.
    /// </summary>
    public void SetLayer(int index)
    {
        bottomEffect.sortingOrder = index;
        bottom.sortingOrder = index;
        mid.sortingOrder = index;
        top.sortingOrder = index;
        topEffect.sortingOrder = index;
    }
}
