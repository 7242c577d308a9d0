/*
 * Animates the main menu each time it becomes active. The logo drops in from 300 units above and
 * then bobs, the play button pops in after 0.8 s and then wobbles about every three seconds, and
 * the more button pops in after 1 s unless DataManager.GetStageStatus(8) returns true. Start runs
 * the three panels' loading coroutines on PanelManager's instance, so they are tied to that object
 * rather than this one.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class UI_MainSceneAni : MonoBehaviour
{

    public PanelDownload download;
    public PanelMoreGame moreGame;
    public PanelPause pause;
    public GameObject logo;
    public GameObject playButton;
    public GameObject moreButton;
    private Vector3 logoPos;

    private void Awake()
    {
        // Saved once, because the bob loop leaves the logo displaced when the menu is closed.
        logoPos = logo.transform.localPosition;
    }

    private void Start()
    {
        PanelManager.instance.StartCoroutine(pause.LoadUrl());
        PanelManager.instance.StartCoroutine(download.LoadUrl());
        PanelManager.instance.StartCoroutine(moreGame.LoadText());
    }

    //開啟此頁時執行
    private void OnEnable()
    {
        // Kills the loops left over from the last opening and resets the logo, so that repeated
        // openings do not stack tweens or drift.
        logo.transform.DOKill();
        logo.transform.localPosition = logoPos;
        playButton.transform.DOKill();
        moreButton.transform.DOKill();
        Ani();
    }

    #region 動畫
    private void Ani()
    {
        float logoPosY = logo.transform.localPosition.y;
        // From makes the logo fall from 300 above into place. After that it loops 15 units down
        // and back, 2 s each way.
        logo.transform.DOLocalMoveY(logoPosY + 300, 0.75f).From().SetEase(Ease.OutQuad).Play().SetDelay(0.3f).OnComplete(() =>
        {
            logo.transform.DOLocalMoveY(logoPosY - 15, 2).SetEase(Ease.Linear).Play().SetLoops(-1, LoopType.Yoyo);
        });

        playButton.SetActive(false);
        moreButton.SetActive(false);
        StartCoroutine(Ani(playButton, 0.8f, true));

        if (!DataManager.GetStageStatus(8))
        {
            StartCoroutine(Ani(moreButton, 1f, false));
        }
    }

    /// <summary>
    /// Pop sequence 0.5x, 1.3x, 0.8x, 1.05x, 0.95x, 1x, which takes about 0.62 s. Only the play
    /// button goes on to the idle wobble, and only if this object is still active, since a
    /// coroutine cannot start on an inactive object.
    /// </summary>
    private IEnumerator Ani(GameObject go, float time, bool isAni)
    {
        yield return new WaitForSeconds(time);
        go.SetActive(true);
        go.transform.localScale = Vector3.one * 0.5f;
        go.transform.DOScale(Vector3.one * 1.3f, 0.13f).SetEase(Ease.Linear).Play().OnComplete(() =>
        {
            go.transform.DOScale(Vector3.one * 0.8f, 0.13f).SetEase(Ease.Linear).Play().OnComplete(() =>
            {
                go.transform.DOScale(Vector3.one * 1.05f, 0.12f).SetEase(Ease.Linear).Play().OnComplete(() =>
                {
                    go.transform.DOScale(Vector3.one * 0.95f, 0.12f).SetEase(Ease.Linear).Play().OnComplete(() =>
                    {
                        go.transform.DOScale(Vector3.one * 1f, 0.12f).SetEase(Ease.Linear).Play().OnComplete(() =>
                        {
                            if (isAni && gameObject.activeSelf)
                            {
                                StartCoroutine(ButtonAni(go));
                            }
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// With scale 0.08 the wobble goes to 1.08 by 0.96 and then 0.92 by 1.04, before easing back to
    /// 1 in about 0.85 s.
    /// </summary>
    public IEnumerator ButtonAni(GameObject go)
    {
        yield return new WaitForSeconds(1);
        float scale = 0.08f;
        go.transform.DOScale(new Vector3(1 + scale, 1 - scale / 2f, 1), 0.2f).Play().OnComplete(() =>
          {
              go.transform.DOScale(new Vector3(1 - scale, 1 + scale / 2, 1), 0.2f).Play().OnComplete(() =>
                {
                    go.transform.DOScale(new Vector3(1 + scale * 0.8f, 1 - scale / 2f, 1), 0.15f).Play().OnComplete(() =>
                            {
                                go.transform.DOScale(new Vector3(1 - scale * 0.8f, 1 + scale / 2f, 1), 0.15f).Play().OnComplete(() =>
                                {
                                    go.transform.DOScale(new Vector3(1, 1, 1), 0.15f).Play().OnComplete(() =>
                         {

                         });
                                });
                            });
                  });
          });
        // The 2 s wait starts as soon as the tweens are launched, so each cycle lasts about 3 s
        // before a fresh coroutine repeats it.
        yield return new WaitForSeconds(2);
        StartCoroutine(ButtonAni(go));
    }
    #endregion
}
