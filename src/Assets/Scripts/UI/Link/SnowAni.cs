/*
 * Spawns maxSnowCount flake images under this object at Start and keeps each one falling with
 * DOTween. Every drop gives the flake a random sprite at native size, a scale of 0.4 to 0.8 and an
 * x between -360 and 360. The first drop starts inside heightRange, and each later drop restarts
 * at resetPos when the previous tween completes. The same flakes are reused, so no objects are
 * created after Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SnowAni : MonoBehaviour {
    public float fallSpeed;
    public int maxSnowCount;
    public Vector2 heightRange;
    public float fallDistance;
    public float resetPos;
    public GameObject snowPrefab;
    public Sprite[] snowSprite;
	void Start () {
        SetSnow();
	}
    void SetSnow()
    {
        for(int i=0;i<maxSnowCount;i++)
        {
            GameObject snow = GameObject.Instantiate(snowPrefab);
            snow.transform.SetParent(this.transform);
            snow.transform.GetComponent<Image>().sprite = snowSprite[UnityEngine.Random.Range(0, snowSprite.Length)];
            snow.transform.GetComponent<Image>().SetNativeSize();
            snow.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.4f, 0.8f);
            snow.transform.localPosition = new Vector3(UnityEngine.Random.Range(-360, 360),
                                                            UnityEngine.Random.Range(heightRange.x,heightRange.y),
                                                                 0);
            SnowFall(snow);
        }
    }
    public void SnowFall(GameObject snow)
    {
        // Each drop picks a speed between 80% and 100% of fallSpeed, so the flakes spread out over
        // time.
        float speed = fallSpeed * UnityEngine.Random.Range(0.8f, 1f);
        // The duration is distance over speed, so the fall speed does not depend on start height;
        // from y=200 to -600 with fallDistance 600 at speed 100, the drop takes 800 / 100 = 8
        // seconds.
        snow.transform
            .DOLocalMoveY(-fallDistance,
                        Mathf.Abs(snow.transform.localPosition.y + fallDistance) / speed)
             .Play()
             .OnComplete(()=> {
                 snow.transform.GetComponent<Image>().sprite = snowSprite[UnityEngine.Random.Range(0, snowSprite.Length)];
                 snow.transform.GetComponent<Image>().SetNativeSize();
                 snow.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.4f, 0.8f);
                 snow.transform.localPosition = new Vector3(UnityEngine.Random.Range(-360, 360),
                                                                 resetPos,
                                                                      0);
                 // Calling SnowFall again from OnComplete chains a new tween after each drop, so
                 // each flake always has one fall in progress.
                 SnowFall(snow);
             });
    }
}
