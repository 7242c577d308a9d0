/*
 * Shows the food shop panel, built like the fish panel, with the selected food kept in the static
 * foodType. GetData subscribes ShowPrice to Fish.onShowStatus, so the price text refreshes when a
 * fish reports its status. ShowPanel and ShowPanelFirst toggle the model, stars and description
 * for the chosen type. Buy feeds through FishSpawn.instance and charges only when at least one
 * fish is hungry for that food.
 */
using UnityEngine;
using UnityEngine.UI;


public class PanelFood : PanelBase {

    public static int foodType;
    public GameObject mark;
    public GameObject[] slot;
    public Sprite[] slotSprite;
    public GameObject[] foodGo;
    public GameObject[] foodStar;

    /// <summary>
    /// Prices are compared against gold * 1000 + silver in Buy, so they are in silver units.
    /// </summary>
    public static int[] buyPriceValue = new int[] {
        200, 500, 1000, 1000, 1000, 1000, 1000, 1000
    }; 
    public GameObject[] foodDescribe;
    public Text buyPrice;
    public GameObject scorllGo; 

    public override void GetData()
    {
        base.GetData();
        Fish.onShowStatus += ShowPrice;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        scorllGo.SetActive(true);
        ShowSlot();
        ShowPanelFirst(foodType);
    }

    public void ShowPanel(int index) 
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        foodType = index;
        ShowFoodModel();
        ShowFoodStar();
        ShowFishData();
        ShowPrice();
        mark.transform.localPosition = slot[index].transform.localPosition + new Vector3(70, -60, 0);
    }

    public void ShowPanelFirst(int index) 
    {
        foodType = index;
        ShowFoodModel();
        ShowFoodStar();
        ShowFishData();
        ShowPrice();
        mark.transform.localPosition = slot[index].transform.localPosition + new Vector3(70,-60, 0);
    }

    public void ShowSlot() 
    {
        for (int i = 0; i < slot.Length; i++) {
            // Slot sprites here follow FoodSlot.canClick, with sprite 0 for unlocked and sprite 1
            // for locked.
            slot[i].GetComponent<Image>().sprite = slotSprite[FoodSlot.canClick[i] ? 0 : 1];
        }
    }

    public void ShowFoodModel() 
    {
        for (int i = 0; i < foodGo.Length; i++) {
            foodGo[i].SetActive(i == foodType);
        }
    }

    public void ShowFoodStar() 
    {
        for (int i = 0; i < foodStar.Length; i++) {
            // Stars use i <= foodType, so type 0 shows one star and type 2 shows three.
            foodStar[i].SetActive(i <= foodType);
        }
    }

    public void ShowFishData() 
    {
        for (int i = 0; i < foodDescribe.Length; i++) {
            foodDescribe[i].SetActive(i == foodType);
        }
    }

    public void ShowPrice() 
    {
        if (FishSlot.canClick[foodType] || DataManager.isTest) {
            buyPrice.text = buyPriceValue[foodType].ToString();
        } else {
            buyPrice.text = "????";
        }
    }

    public void Exit() 
    {
        PanelManager.instance.ExitPanel();
        scorllGo.SetActive(false);
    }

    public void Buy() 
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        if (FishSlot.canClick[foodType] || DataManager.isTest) {
            AudioManager.instance.PlaySound(SoundName.ButtonClick);
            // hungry is 1 when any fish is hungry for this food and 0 otherwise. With 0 the cost
            // becomes zero, the check always passes and Feed still runs at no charge.
            int hungry = FishSpawn.instance.GetHungerFishCount(foodType) > 0 ? 1 : 0;
            //need silverCount
            if ((DataManager.GetGoldCount() * 1000 + DataManager.GetGoldSilverCount()) >= buyPriceValue[foodType] * hungry) {
                DataManager.ChangeGoldSilverCount(-buyPriceValue[foodType] * hungry);
                // The second argument is (foodType - 1) * 0.5, so types 0, 1 and 2 pass -0.5, 0
                // and 0.5.
                FishSpawn.instance.Feed(foodType, (foodType - 1) * 0.5f);
            } else {
               PanelManager.instance.EnterPanel(PanelType.GoldShop);
            }
        }
        ShowPrice();
    }
}
