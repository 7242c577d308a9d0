/*
 * Spawns short-lived visual effects: floating score numbers, tool animations, tool unlock icons, a
 * delayed joker light and a level tool that sweeps across the screen. Awake stores the scene
 * instance in a static field so other code can call these methods. Most methods instantiate a
 * prefab, animate it with DOTween tweens and schedule its destruction to match the animation
 * length. Positions and timing come from the caller, except where the code reads GameManager state
 * or parents the object under PanelManager's transform.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if several instances exist, the last one to wake overwrites the
    /// reference.
    /// </summary>
    public static EffectManager instance;
    public GameObject scorePrefab;
    public GameObject scoreBluePrefab;
    public GameObject tool2AniPrefab;
    public GameObject toolUnLockPrefab;
    public Sprite[] toolSprite;
    public GameObject jokerLightPrefab;
    public GameObject levelTool1Prefab;

    public GameObject passGameHandEffect;
    public GameObject passGameBossEffect;
    public GameObject goldAddEffect;

    void Awake()
    {
        instance = this;
    }

    public void ShowPickCardScoreEffect(int scoreValue, Vector3 pos, float moveDis, float time)
    {
        GameObject temp;
        // The blue score prefab is used only while currentBlueCard is above zero.
        if (GameManager.instance.currentBlueCard > 0)
        {
            temp = Instantiate(scoreBluePrefab);
        }
        else
        {
            temp = Instantiate(scorePrefab);
        }
        temp.transform.position = pos;
        Num_ShowScore num_ShowScore = temp.GetComponent<Num_ShowScore>();
        num_ShowScore.ShowScore(scoreValue, true);
        temp.transform.DOMoveY(temp.transform.position.y + moveDis, time).SetEase(Ease.OutQuad).Play();
        // The fade starts halfway and lasts half of time, so the digits are fully transparent when
        // Destroy fires; with time 1, the number rises for 1s and fades from 0.5s to 1s.
        for (int i = 0; i < num_ShowScore.image.Length; i++)
        {
            num_ShowScore.image[i].DOFade(0, time / 2).SetDelay(time / 2).Play();
        }
        Destroy(temp, time);
    }
    /// <summary>
    /// This overload always uses the normal prefab, keeps full opacity for the whole rise, then
    /// fades over fadeTime, so the object lives time plus fadeTime.
    /// </summary>
    public void ShowPickCardScoreEffect(int scoreValue, Vector3 pos, float moveDis, float time, float fadeTime)
    {
        GameObject temp = Instantiate(scorePrefab);
        temp.transform.position = pos;
        Num_ShowScore num_ShowScore = temp.GetComponent<Num_ShowScore>();
        num_ShowScore.ShowScore(scoreValue, true);
        temp.transform.DOMoveY(temp.transform.position.y + moveDis, time).SetEase(Ease.OutQuad).Play();
        for (int i = 0; i < num_ShowScore.image.Length; i++)
        {
            num_ShowScore.image[i].DOFade(0, fadeTime).SetDelay(time).Play();
        }
        Destroy(temp, time + fadeTime);
    }

    public void ShowHandCardScoreEffect(int scoreValue, Vector3 pos, float moveDis, float time)
    {
        GameObject temp = Instantiate(scorePrefab);
        // Hand-card scores are drawn at three times the prefab scale and rise at a constant speed.
        temp.transform.localScale = Vector3.one * 3;
        temp.transform.position = pos;
        Num_ShowScore num_ShowScore = temp.GetComponent<Num_ShowScore>();
        num_ShowScore.ShowScore(scoreValue, false);
        temp.transform.DOMoveY(temp.transform.position.y + moveDis, time).SetEase(Ease.Linear).Play();
        for (int i = 0; i < num_ShowScore.image.Length; i++)
        {
            num_ShowScore.image[i].DOFade(0, time * 0.5f).SetDelay(time / 2).SetEase(Ease.InQuad).Play();
        }
        Destroy(temp, time);
    }
    public void ShowTool2AniEffect(Vector3 pos, float time)
    {
        // The landing point is offset from pos; the object starts 2 units right of it and makes
        // one jump of height 2 onto it while adding 60 degrees of rotation.
        pos = pos + new Vector3(3, -2.5f, 0);
        GameObject temp = Instantiate(tool2AniPrefab, pos + new Vector3(2, 0, 0), Quaternion.identity);
        temp.transform.DOJump(pos, 2, 1, time).Play();
        temp.transform.DORotate(new Vector3(0, 0, 60), time, RotateMode.LocalAxisAdd).SetEase(Ease.InBack).Play();
        Destroy(temp, time + 0.3f);
    }

    public void ShowToolUnLockEffect(int toolIndex, Vector3 endPos, float aniTime, float delayTime, bool isHigh)
    {
        GameObject temp = GameObject.Instantiate(toolUnLockPrefab);
        // toolIndex must be a valid index into toolSprite.
        temp.GetComponent<UnityEngine.UI.Image>().sprite = toolSprite[toolIndex];
        temp.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
        // Parenting under the panel root and moving it to the last sibling draws the icon above
        // that root's other children.
        temp.transform.SetParent(PanelManager.instance.transform);
        temp.transform.SetAsLastSibling();
        if (!isHigh)
        {
            temp.transform.localPosition = new Vector3(0f, 117f, 0f);
        }
        else
        {
            temp.transform.localPosition = new Vector3(-3f, 180.5f, 0f);
        }
        temp.transform.localScale = Vector3.one;

        float aniscale = 0.45f;
        // Indices 0 and 1 shrink to 0.45, index 2 to 0.42, and any other index to 0.5.
        if (toolIndex <= 1)
        {
            aniscale = 0.45f;
        }
        else if (toolIndex == 2)
        {
            aniscale = 0.42f;
        }
        else
        {
            aniscale = 0.5f;
        }
        temp.transform.DOScale(Vector3.one * aniscale, aniTime).SetDelay(delayTime).Play();
        // Destroyed only when the move completes, so the icon lives delayTime plus aniTime.
        temp.transform.DOMove(endPos, aniTime).SetEase(Ease.OutQuad).SetDelay(delayTime).Play().OnComplete(() =>
        {
            Destroy(temp);
        });
    }
    public void ShowJokerLight(float time)
    {
        StartCoroutine(ShowJokerLightDelay(time));
    }
    /// <summary>
    /// Spawns the light near GameManager.usedPos, shifted 0.07 left, after the delay; nothing here
    /// destroys it.
    /// </summary>
    IEnumerator ShowJokerLightDelay(float time)
    {
        yield return new WaitForSeconds(time);
        var temp = Instantiate(jokerLightPrefab);
        temp.transform.position = GameManager.instance.usedPos + new Vector3(-0.07f, 0, 0);
    }

    public void ShowLevelTool1()
    {
        var temp = Instantiate(levelTool1Prefab);
        temp.transform.position = new Vector3(12, 2.8f, 0);
        // Moves from x 12 to x -15 over one second, then is destroyed two seconds after arriving.
        temp.transform.DOMoveX(-12 - 3, 1).SetEase(Ease.Linear).Play().OnComplete(() =>
        {
            Destroy(temp, 2);
        });
    }

    /// <summary>
    /// After two seconds the effect is moved far above the scene and deactivated rather than
    /// destroyed.
    /// </summary>
    IEnumerator RecyclePickEffect(GameObject effect)
    {
        yield return new WaitForSeconds(2);
        effect.transform.position = new Vector3(0, 1000, 0);
        effect.SetActive(false);
    }
}
