/*
 * Plays the clip "Take 001" in bursts: after delayTime it plays for aniTime, pauses for
 * intervalTime, and repeats. Flow restarts that cycle, and Swim stops it and just plays the clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FishAniPlay : MonoBehaviour {
    Animation ani;
    public float aniTime, intervalTime,delayTime;
    // Use this for initialization
    void Awake () {
        ani = GetComponent<Animation>();
	}

    private void OnEnable()
    {
        Flow();
    }

    public IEnumerator PlayAni()
    {
        yield return new WaitForSeconds(delayTime);
        StartCoroutine(Ani());
    }

    public IEnumerator Ani()
    {
        ani.Play("Take 001");
        yield return new WaitForSeconds(aniTime);
        ani.Stop("Take 001");
        yield return new WaitForSeconds(intervalTime);
        StartCoroutine(Ani());
    }

    public void Flow()
    {
        // Ani restarts itself forever, so stopping coroutines first keeps a single burst loop.
        StopAllCoroutines();
        StartCoroutine(PlayAni());
    }

    public void Swim()
    {
        StopAllCoroutines();
        ani.Play("Take 001");
    }
}
