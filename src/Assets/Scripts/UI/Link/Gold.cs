/*
 * Shows the gold balance and pulses the text whenever DataManager reports a nonzero change. The
 * Start call with 0 only sets the text. The ani flag keeps a second pulse from starting while one
 * is still running.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Gold : MonoBehaviour
{
    public Text goldText;

    private void Awake()
    {
        DataManager.OnGoldChange += ShowGold;
    }

    private void Start()
    {
        ShowGold(0);
    }

    private bool ani;
    private void ShowGold(int count)
    {
        if (!ani && count != 0)
        {
            ani = true;
            // The pulse target comes from this component's transform scale, not from goldText's
            // scale.
            goldText.transform.DOScale(transform.localScale + Vector3.one * 0.2f, 0.15f).Play().OnComplete(()=> {
                goldText.transform.DOScale(transform.localScale, 0.15f).Play().OnComplete(() =>
                {
                    ani = false;
                });
            });
        }
        goldText.text = DataManager.GetGoldCount().ToString();
    }

    public void ButtonAdd()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.GoldShop);
    }
}
