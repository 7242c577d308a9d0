/*
 * Shows a paged help viewer. The static tipIndex keeps the current page between openings. ShowTip
 * sets the page sprite at native size and shows only the matching text, hiding Next on the last
 * page and Last on the first. Next and Last step the index and clamp it to the valid range.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PanelHelp : PanelBase {

    public Image tipImage;
    public Sprite[] tipSprite;
    public GameObject[] text;
    public GameObject lastButton;
    public GameObject nextButton;
    static int tipIndex = 0;

    public override void OnEnter()
    {
        SystemPorting.OpenMid(true);
        ShowTip();
        base.OnEnter();
    }

    public void Exit() 
    {
        PanelManager.instance.ExitPanel();
    }

    void ShowTip() 
    {
        // tipSprite needs at least as many entries as text, because the index never goes past the
        // last text page.
        tipImage.sprite = tipSprite[tipIndex];
        tipImage.SetNativeSize();
        for (int i = 0; i < text.Length; i++) {
            text[i].SetActive(i == tipIndex);
        }
        nextButton.SetActive(tipIndex != text.Length - 1);
        lastButton.SetActive(tipIndex != 0);
    }

    public void Next() 
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        tipIndex++;
        // The index is clamped to the last text page, so pressing Next repeatedly stays on that
        // page.
        if (tipIndex >= text.Length - 1) {
            tipIndex = text.Length - 1;
        }
        ShowTip();
    }

    public void Last() 
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        tipIndex--;
        if (tipIndex <= 0) {
            tipIndex = 0;
        }
        ShowTip();
    }
}
