/*
 * Shows a short tool-reward popup: the sprite picked by the static toolIndex appears under an
 * endlessly spinning light, and the panel closes itself one second after entering, shrinking away
 * before it deactivates.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class PanelBonusGet : PanelBase
{
    public GameObject toolLight;
    public Image toolImage;
    public Sprite[] toolSprite;
    public static int toolIndex;
    public override void GetData()
    {
        base.GetData();
        // One full turn every 4 seconds, linear and looping forever, so the glow spins at a steady
        // rate.
        toolLight.transform.DOLocalRotate(new Vector3(0, 0, -360f),4, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).Play();

    }
    public override void OnEnter()
    {
        AudioManager.instance.PlaySound(SoundName.BonusGet);
        toolImage.sprite = toolSprite[toolIndex];
        toolImage.SetNativeSize();
        base.OnEnter();
        Invoke("Exit", 1);
    }
    void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
    public override void OnExit()
    {
        // Scale goes back to one after the shrink so the next showing starts at full size.
        panel.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).Play().OnComplete(() =>
        {
            panel.transform.localScale = Vector3.one;
            gameObject.SetActive(false);
        });
        for (int i = 0; i < sequence.Length; i++)
        {
            sequence[i].Complete();
        }
    }
}
