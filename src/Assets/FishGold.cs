/*
 * Plays the collect effect for a fish's gold. It spawns the gold prefab, raises and fades its
 * number label, and flies its icon along a curve to FishSpawn's goldPos. Only when the icon
 * arrives does it play the sound, show an effect and credit the gold through DataManager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FishGold : MonoBehaviour {
    public GameObject gold;
    public void AddGold(int goldValue)
    {
        GameObject goldGo = Instantiate(gold);
        // The prefab must have the number label as child 0 and the icon as child 1.
        Transform value = goldGo.transform.GetChild(0);
        Transform icon = goldGo.transform.GetChild(1);
        value.GetComponent<ShowNumber>().ShowNumberValue(goldValue);
        goldGo.transform.SetParent( transform.parent);
        goldGo.transform.localScale = Vector3.one;
        goldGo.transform.localPosition = transform.localPosition + new Vector3(38,60,0);
        value.transform.DOLocalMoveY(value.transform.localPosition.y+80, Random.Range(0.6f, 1f)).SetEase(Ease.InQuad).Play();
        // Both the target and the path start are world positions, so the flight does not depend on
        // the icon's parent.
        Vector3 goldPos = FishSpawn.instance.goldPos.transform.position + new Vector3(0, 0, 0);
        Vector3[] path = MyTool.GetCurve(icon.transform.position, goldPos, Random.Range(0.031f, 0.79f), 20, Random.Range(-1f, 1f) > 0);
        icon.transform.DOPath(path, Random.Range(0.8f, 1.2f), PathType.CatmullRom, PathMode.Full3D).Play().SetEase(Ease.InQuad).OnComplete(()=> {
            AudioManager.instance.PlaySound(SoundName.GoldCollcet);
            GameObject effect = Instantiate(EffectManager.instance.goldAddEffect);
                effect.transform.position = icon.transform.position;
                Destroy(effect, 0.5f);
                Destroy(goldGo);
            DataManager.ChangeGoldSilverCount(goldValue);
        });
        // The label fades over 0.2 s after a 0.75 s delay, while the icon spins once in half a
        // second.
        value.GetComponent<Text>().DOFade(0, 0.2f).Play().SetDelay(0.75f);
        icon.DOLocalRotate(new Vector3(0, 360, 0), 0.5f, RotateMode.LocalAxisAdd ).Play();
    }
}
