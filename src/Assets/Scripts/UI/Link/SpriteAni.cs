/*
 * Loops the sprite array on this object's SpriteRenderer, holding each frame for time seconds, and
 * starts a new loop on each enable.
 */
using UnityEngine;
using System.Collections;

public class SpriteAni : MonoBehaviour {
    private SpriteRenderer spriteRenderer;
    public Sprite[] sprite;
    public float time;
    void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine(Ani());
    }
    IEnumerator Ani()
    {
        for(int i=0;i<sprite.Length;i++)
        {
            spriteRenderer.sprite = sprite[i];
            yield return new WaitForSeconds(time);
        }
        // Once the last frame has shown, a fresh coroutine restarts the sequence from frame 0.
        StartCoroutine(Ani());
    }
}
