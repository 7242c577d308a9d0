/*
 * Lets the player pick one of three boxes. Entering puts the three boxes and their lights back in
 * a row at x = -180, 0 and 180 at their start scales. Picking one hides the other two, grows the
 * chosen box at the centre, then swaps this panel for the box reward panel. A callback stored in
 * the static Exit runs once when the panel closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
public class PanelBoxBonus : PanelBase
{
    /// <summary>
    /// One-shot hook: OnExit invokes it and then clears it, so a caller must set it again before
    /// every showing.
    /// </summary>
    public static Action Exit;
    public GameObject[] light;
    public Image[] box;
    public Sprite[] boxSprite;

    public override void OnEnter()
    {
        base.OnEnter();
        light[0].transform.localPosition = new Vector3(-180, 0);
        light[1].transform.localPosition = new Vector3(0, 0);
        light[2].transform.localPosition = new Vector3(180, 0);
        box[0].transform.localPosition = new Vector3(-180, 0);
        box[1].transform.localPosition = new Vector3(0, 0);
        box[2].transform.localPosition = new Vector3(180, 0);
        light[0].transform.localScale = Vector3.one * 0.6f;
        light[1].transform.localScale = Vector3.one * 0.6f;
        light[2].transform.localScale = Vector3.one * 0.6f;
        box[0].transform.localScale = Vector3.one;
        box[1].transform.localScale = Vector3.one;
        box[2].transform.localScale = Vector3.one;
        box[0].gameObject.SetActive(true);
        box[1].gameObject.SetActive(true);
        box[2].gameObject.SetActive(true);
        light[0].gameObject.SetActive(true);
        light[1].gameObject.SetActive(true);
        light[2].gameObject.SetActive(true);
    }
    public override void OnExit()
    {
        base.OnExit();
        if (Exit != null)
        {
            Exit();
            Exit = null;
        }
    }
    public void OpenBonus(int index)
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // Only indices 0 to 2 are visited. The chosen box moves to the centre and doubles in size
        // over 0.5 s, while the other boxes and lights are hidden; the panel swap waits for that
        // scale to finish.
        for (int i = 0; i < 3; i++)
        {
            if (i == index)
            {
                light[index].gameObject.SetActive(false);
                box[index].transform.DOLocalMove(Vector3.zero, 0.5f).Play();
                box[index].transform.DOScale(Vector3.one * 2, 0.5f).Play().OnComplete(() =>
                    {
                        PanelManager.instance.ExitPanel();
                        PanelManager.instance.EnterPanel(PanelType.BoxBonusPanel);
                    }
                );

            }
            else
            {
                box[i].gameObject.SetActive(false);
                light[i].gameObject.SetActive(false);
            }
        }

    }
}
