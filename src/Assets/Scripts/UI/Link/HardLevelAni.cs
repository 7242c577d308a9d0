/*
 * From 1 second after Start and every 2 seconds after that, the object grows to 1.25, returns to
 * 1, and then gives a small inward punch.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HardLevelAni : MonoBehaviour
{
    private void Start()
    {
        InvokeRepeating("Ani", 1f, 2f);
    }

    private void Ani()
    {
        transform.DOScale(Vector3.one * 1.25f, 0.15f).SetEase(Ease.OutQuad).Play().OnComplete(() =>
        {
            transform.DOScale(Vector3.one * 1f , 0.15f).SetEase(Ease.InQuad).Play().OnComplete(()=> {
                transform.DOPunchScale(Vector3.one*-0.05f, 0.4f, 10).Play();
            });
        });
    }
}
