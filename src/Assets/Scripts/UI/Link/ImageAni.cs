/*
 * Flips the Image through the sprite array, holding each sprite for the set time. The coroutine
 * starts itself again after the last frame, so the cycle repeats while the object is active.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageAni : MonoBehaviour
{
    private Image image;
    public Sprite[] sprite;
    public float time;

    private void OnEnable()
    {
        image = GetComponent<Image>();
        StartCoroutine(Ani());
    }

    private IEnumerator Ani()
    {
        for (int i = 0; i < sprite.Length; i++)
        {
            image.sprite = sprite[i];
            yield return new WaitForSeconds(time);
        }
        StartCoroutine(Ani());
    }
}
