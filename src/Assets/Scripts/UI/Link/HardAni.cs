/*
 * When enabled, the object starts hidden at double scale. After a 0.5 second delay the image and
 * text appear as it shrinks to normal over 0.25 seconds, and then it plays a small punch.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HardAni : MonoBehaviour
{
    public Image image;
    public Text text;

    private void OnEnable()
    {
        image.enabled = false;
        text.enabled = false;
        transform.localScale = Vector3.one *2f;
        transform.DOScale(Vector3.one,0.25f).SetEase(Ease.InQuad).Play().SetDelay(0.5f).OnStart(() =>
        {
            image.enabled = true;
            text.enabled = true;
        }).OnComplete(() => {
            transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10).Play();
        });
    }
}
