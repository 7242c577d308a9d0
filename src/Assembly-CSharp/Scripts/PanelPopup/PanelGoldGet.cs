/*
 * Shows a short reward banner with the static goldValue, which callers set before entering.
 * OnEnter does its own entry work: it loads data lazily, caches the CanvasGroup and slides the
 * panel from y 800 down to 465 over half a second. After two seconds it leaves through
 * PanelManager, and OnExit slides the panel back up, deactivating it only once that tween
 * completes.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelGoldGet : PanelBase {

    public Text goldValueText;

    public static int goldValue;

    public override void OnEnter()
    {
        AudioManager.instance.PlaySound(SoundName.BonusGet);
        if (!isGetData) {
            GetData();
        }
        if (canvas == null) {
            canvas = gameObject.GetComponent<CanvasGroup>();
        }
        // If the banner is already showing, it exits first and the pending auto-exit is stopped,
        // so a new reward restarts the two-second timer.
        if (gameObject.activeSelf) {
            PanelManager.instance.ExitPanel();
            StopAllCoroutines();
        }
        // Finishing any running tween first keeps an old slide from overwriting the reset start
        // position.
        panel.DOComplete();
        panel.transform.localPosition = new Vector3(0, 800, 0);
        panel.transform.DOLocalMove(new Vector3(0, 465, 0), 0.5f).SetEase(Ease.OutQuad).Play();
        gameObject.SetActive(true);
        ShowGoldValue();
        StartCoroutine(AutoExit());
    }

    public void ShowGoldValue() 
    {
        goldValueText.text = goldValue.ToString();
    }

    public void Exit() 
    {
        PanelManager.instance.ExitPanel();
    }

    public override void OnExit()
    {
        panel.transform.DOLocalMove(new Vector3(0, 800, 0), 0.5f).SetEase(Ease.OutQuad).Play().OnComplete(() => {
            panel.transform.localScale = Vector3.one;
            gameObject.SetActive(false);
        });
    }

    IEnumerator AutoExit() 
    {
        yield return new WaitForSeconds(2.0f);
        Exit();
    }
}
