/*
 * Writes a count into a UI Text; ResetData puts "0" back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_BossCardCount : MonoBehaviour
{
    public Text bossCount;
    public void ShowBossCount(int count)
    {
        bossCount.text=count.ToString();
    }
    public void ResetData()
    {
        bossCount.text = "0";
    }
}
