/*
 * On start, plays the Spine "enter" animation once and then loops "standby", while sliding the
 * animal from x 300 to x -100 over one second.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class MainPenguinAni : MonoBehaviour
{
    public SkeletonAnimation sg;
    public GameObject animal;

    // Use this for initialization
    void Start()
    {
        sg.AnimationState.SetAnimation(0, "enter", false);
        sg.AnimationState.AddAnimation(0, "standby", true, 0);
        animal.GetComponent<RectTransform>().anchoredPosition = new Vector3(300, -405, 0);
        animal.GetComponent<RectTransform>().DOAnchorPos(new Vector3(-100, -405, 0), 1).SetEase(Ease.OutQuad).Play();
    }
}
