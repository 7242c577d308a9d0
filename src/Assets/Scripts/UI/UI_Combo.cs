/*
 * Shows the running combo as digit sprites, slides a combo banner in from 3 and out below it, and
 * lights fire objects from 5. At milestone combos it plays a sound, flashes a congratulation image
 * and starts a bonus coroutine on GameManager. Which milestones give which bonus depends on
 * whether the stored Version preference exceeds 1.28. ResetData passes 0 without bonus to hide
 * everything.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UI_Combo : MonoBehaviour {

    public GameObject comboGo;
    public GameObject[] fireGo;
    public Image[] numImage;
    public Sprite[] numSprite;
    public float width;

    public Image congratulateImage;
    public Image congratulateLightImage;
    public Sprite[] congratulateSprite;
    /// <summary>
    /// Local positions the banner slides between.
    /// </summary>
    Vector3 showPos = new Vector3(210, 250, 0);
    Vector3 hidePos = new Vector3(800, 250, 0);

    //顯示連擊效果
    public void ShowCombo(int comboValue, bool canBonus)
    {
        ShowComboValue(comboValue);

        if (comboValue >= 3)
        {
            // Killing the running slide first keeps fast combo changes from leaving two tweens
            // fighting over the banner.
            comboGo.transform.DOKill();
            comboGo.transform.DOLocalMove(showPos, 0.5f).Play().SetEase(Ease.InOutQuad);

            comboGo.SetActive(true);
        }
        else
        {
            // When hiding, the banner is deactivated at once and then moved back to hidePos, so
            // the next show slides in from the side.
            comboGo.SetActive(false);
            comboGo.transform.DOKill();
            comboGo.transform.DOLocalMove(hidePos, 0.5f).Play().SetEase(Ease.InOutQuad);
        }

        // Under the first rule only combo 20 gives a normal bonus. Under the other rule every
        // multiple of 5 from 15 gives one: multiples of 10 such as 20 and 30 get a joker bonus,
        // while 15, 25 and 35 get a normal bonus.
        if (PlayerPrefs.GetFloat("Version") > 1.28f)
        {
            if (canBonus)
            {
                if (comboValue == 20)
                {
                    StartCoroutine(GameManager.instance.ComboBonusNormal(1, 1));
                }
                ShowCongratulate(comboValue);
            }
        }
        else
        {
            if (canBonus)
            {
                if (comboValue >= 15 && comboValue % 5 == 0)
                {
                    if (comboValue % 10 == 0)
                    {
                        StartCoroutine(GameManager.instance.ComboBonusJoker(1));
                    }
                    else
                    {
                        StartCoroutine(GameManager.instance.ComboBonusNormal(1,1));
                    }
                }
                ShowCongratulate(comboValue);
            }
        }


        // Fire shows from combo 5 upward.
        for (int i = 0; i < fireGo.Length; i++)//控制火焰的顯示與否
        {
            fireGo[i].SetActive(comboValue >= 5);
        }
    }

    //顯示連擊值
    private void ShowComboValue(int comboValue)
    {
        // Two digits are shown as tens and ones, so 37 uses numSprite[3] and numSprite[7].
        if (comboValue >= 10)
        {
            numImage[0].gameObject.SetActive(true);
            numImage[1].gameObject.SetActive(true);
            numImage[0].sprite = numSprite[comboValue / 10];
            numImage[1].sprite = numSprite[comboValue % 10];
            if (comboValue <= 45 && comboValue % 5 == 0)
            {
                // Multiples of 5 from 10 to 45 step through consecutive sounds; for example, 25
                // plays good1 + 3.
                AudioManager.instance.PlaySound(SoundName.good1 + (comboValue - 10) / 5);
            }
        }
        else
        {
            numImage[1].gameObject.SetActive(false);
            numImage[0].gameObject.SetActive(true);
            numImage[0].sprite = numSprite[comboValue];
        }
    }

    //重置值
    public void ResetData()
    {
        ShowCombo(0, false);
    }

    public void ShowCongratulate(int comboValue)
    {
        if (comboValue > 45)
        {
            return;
        }

        // Sprite index is comboValue / 5 - 2, so 10 uses entry 0 and 45 uses entry 7.
        if (comboValue >= 10 && comboValue % 5 ==0)
        {
            congratulateImage.color = new Color(1, 1, 1, 0);
            congratulateLightImage.color = new Color(1, 1, 1, 0);

            congratulateImage.transform.localScale = Vector3.one * 0.5f;
            congratulateImage.gameObject.SetActive(true);
            congratulateImage.sprite = congratulateSprite[comboValue / 5 - 2];
            congratulateImage.SetNativeSize();

            // The image grows from 0.5x to 1.8x over 1.4 s while fading in for 0.6 s. It holds for
            // 0.5 s, fades out over 0.3 s and is then deactivated, and the light image fades
            // alongside it.
            congratulateImage.transform.DOScale(Vector3.one * 1.8f, 1.4f).Play();
            congratulateImage.DOFade(1, 0.6f).Play().OnComplete(()=> {
                congratulateImage.DOFade(0, 0.3f).SetDelay(0.5f).Play().OnComplete(()=> {
                    congratulateImage.gameObject.SetActive(false);
                });
            });
            congratulateLightImage.DOFade(1, 0.6f).Play().OnComplete(() => {
                congratulateLightImage.DOFade(0, 0.3f).SetDelay(0.5f).Play();
            });
        }
    }
}
