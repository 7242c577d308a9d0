/*
 * Writes the hand card count into a text label; ResetData sets the label back to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HandCardCount : MonoBehaviour {

    public Text handCount;

    //顯示手牌數量
    public void ShowHandCount(int count)
    {
        handCount.text = count.ToString();
    }

    //重置值
    public void ResetData()
    {
        handCount.text = "0";
    }
}
