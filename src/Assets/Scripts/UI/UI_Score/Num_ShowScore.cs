/*
 * Shows an integer as digit sprites laid out centred on this object, optionally pulsing a light
 * sprite once.
 */
using DG.Tweening;
using UnityEngine;

public class Num_ShowScore : MonoBehaviour
{
    public SpriteRenderer[] image;
    public Sprite[] sprite;
    public float width;
    public SpriteRenderer lightSprite;
    public void ShowScore(int value, bool showLight)
    {
        int length = value.ToString().Length;
        for (int i = 0; i < image.Length; i++)
        {
            image[i].gameObject.SetActive(i < length);
        }
        for (int i = 0; i < length; i++)
        {
            // Takes digit i from the left; for 407 (length 3), i = 0 gives 407 % 1000 / 100 =
            // 4.07, cast to 4.
            image[i].sprite = sprite[(int)(value % (Mathf.Pow(10, length - i)) / Mathf.Pow(10, (length - i - 1)))];
        }
        for (int i = 0; i < length; i++)
        {
            // Centres the digits; with 3 digits the offsets are -1, 0 and 1 times width.
            image[i].transform.localPosition = new Vector3((i - (length / 2f) + 0.5f) * width, 0, 0);
        }
        if (showLight)
        {
            lightSprite.DOFade(1, 0.2f).Play().SetLoops(2, LoopType.Yoyo);
        }
        else
        {
            lightSprite.DOFade(0, 0).Play();
        }
    }
}
