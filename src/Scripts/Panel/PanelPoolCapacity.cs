/*
 * Tank-expansion dialog: it shows stars and capacity numbers from DataManager's pool capacity,
 * plus the price for the current pool level. Expand spends that price and passes 1 to the capacity
 * and level setters, or opens the gold shop when gold is short.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
public class PanelPoolCapacity : PanelBase
{
    public GameObject[] star;
    public Text[] capacityText;
    public Text priceText;
    /// <summary>
    /// Price per pool level 0 to 9. Expand stops below level 9, so '????' is shown but never
    /// parsed.
    /// </summary>
    string[] priceValue = { "0", "200", "400", "800", "1600", "2400", "3200", "4800", "6000", "????" };
    public override void OnEnter()
    {
        SystemPorting.OpenSmall(true);
        SystemPorting.SendStatisticsToAndroid("fish_tank_expend_dialog_open");
        base.OnEnter();
        ShowStar();
        ShowCapacity();
        ShowPrice();
    }
    public void ShowStar()
    {
        for (int i = 0; i < star.Length; i++)
        {
            // One star per ten capacity, plus one: capacity 25 gives 25 / 10 + 1 = 3 stars.
            star[i].SetActive(i < DataManager.GetFishPoolCapacity() / 10 + 1);
        }
    }
    public void ShowCapacity()
    {
        for (int i = 0; i < capacityText.Length; i++)
        {
            // Each label shows capacity plus its index, e.g. 10, 11, 12.
            capacityText[i].text = (DataManager.GetFishPoolCapacity() + i).ToString();
        }
    }
    public void ShowPrice()
    {
        priceText.text = priceValue[DataManager.GetFishPoolLevel()];
        // Level 0 costs '0' and is displayed as Free.
        if (DataManager.GetFishPoolLevel() == 0)
            priceText.text = "Free";
    }
    public void Expand()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        if (DataManager.GetFishPoolLevel() < 9)
        {
            if (DataManager.GetGoldCount() >= int.Parse(priceValue[DataManager.GetFishPoolLevel()]))
            {
                SystemPorting.SendStatisticsToAndroid("fish_tank_expend" + (DataManager.GetFishPoolLevel() + 1).ToString() + "_taped");
                DataManager.ChangeGoldCount(-int.Parse(priceValue[DataManager.GetFishPoolLevel()]));
                DataManager.SetFishPoolCapacity(1);
                DataManager.SetFishPoolLevel(1);
                ShowCapacity();
            }
            else
            {
                PanelManager.instance.EnterPanel(PanelType.GoldShop);
            }
            ShowPrice();
        }
    }
    public void Exit()
    {
        FishSpawn.instance.FishBonus();
        PanelManager.instance.ExitPanel();
    }

}
