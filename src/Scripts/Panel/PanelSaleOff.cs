/*
 * Starter-pack offer: on entry it calls SystemPorting.OpenSmall(true), shows goldShopValue[6] and
 * logs an open event. Buy logs a tap and requests item 7 through SystemPorting.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSaleOff : PanelBase
{
    public Text goldText;
    public override void OnEnter()
    {
        SystemPorting.OpenSmall(true);
        base.OnEnter();
        ShowText();
        SystemPorting.SendStatisticsToAndroid("starter_pack_dialog_open");
    }
    public void ShowText()
    {
        goldText.text = DataManager.goldShopValue[6].ToString();
    }
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
    public void Buy()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SystemPorting.SendStatisticsToAndroid("starter_pack_buy_taped");
        // In test mode it also calls notifyItemBought("7") directly on the object named
        // SystemNotify, then still calls BuyItem(7).
        if (DataManager.isTest)
        {
            GameObject.Find("SystemNotify").GetComponent<SystemNotify>().notifyItemBought("7");
        }
        SystemPorting.BuyItem(7);
    }
}
