/*
 * Sets up to eight purchase slots, each showing its price from PanelFish.buyPriceValue and marked
 * open or locked by a stage check. The result is kept in the static canClick array, and clicking a
 * slot opens the fish panel for that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishSlot : MonoBehaviour {
    public Button[] slot;
    public GameObject[] lockGo, priceGo;
    public Text[] priceText;
    public GameObject[] fishGo;
    public GameObject[] mask;
    /// <summary>
    /// Slot i checks stage slotUnLockLevel[i] + 1, so slot 1 checks stage 21. slot.Length must not
    /// exceed eight, the length of this array and of canClick.
    /// </summary>
    int[] slotUnLockLevel = new int[] {0,20,30,40,50,60,70,80 };
    public static bool[] canClick = new bool[8];
    private void OnEnable()
    {
        SetSlotStatus();
    }

    public void SetSlotStatus()
    {
        for (int i = 0; i < slot.Length; i++)
        {
            priceText[i].text = PanelFish.buyPriceValue[i].ToString();
            // A false stage status shows the price and opens the slot; true shows the lock and
            // mask.
            if (!DataManager.GetStageStatus(slotUnLockLevel[i]+1))
            {
                lockGo[i].SetActive(false);
                priceGo[i].SetActive(true);
                canClick[i] = true;
                mask[i].SetActive(false);
            }
            else
            {
                lockGo[i].SetActive(true);
                priceGo[i].SetActive(false);
                canClick[i] = false;
                mask[i].SetActive(true);
            }
        }
    }

    public void Buy(int index)
    {
        Tip(index);
    }

    public void Tip(int index)
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelFish.fishType = index;
        PanelManager.instance.EnterPanel(PanelType.Fish);
    }
}
