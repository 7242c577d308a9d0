/*
 * From Start, pulses the object's scale endlessly between its starting scale and targetScale.
 */
using DG.Tweening;
using UnityEngine;

public class ButtonAni : MonoBehaviour
{
    public Vector3 targetScale;
    public float time;
    public Ease ease;

    void Start()
    {
        // A loop count of -1 repeats forever, and Yoyo plays every other pass in reverse.
        transform.DOScale(targetScale, time).SetEase(ease).Play().SetLoops( -1, LoopType.Yoyo);
    }
}
