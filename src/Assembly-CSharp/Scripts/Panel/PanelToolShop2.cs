/*
 * Offers the tool in the static toolIndex in three bundles, each on its own button. OnEnter logs
 * an open event for tools 0 to 2, slides the gold display down, picks the price table by the
 * Version key and wires each button to Buy with its bundle index. ShowTool fills every price text
 * from that tool's row. Buy charges the chosen column's price, adds the matching toolCount, logs
 * the purchase and plays the animation for the current scene, or opens the gold shop when gold is
 * short. OnExit unwires the buttons and slides the gold display back up.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelToolShop2 : PanelBase {
	public Button[] buyButton;
	public GameObject goldSlot;
	public static int toolIndex;
	public Image[] toolImage;
	public Text[] priceText;
	public GameObject[] textGo;
	public Sprite[] toolSprite;
	public PanelLevel panelLevel;


	private int[,] toolPrice;
	/// <summary>
	/// Each row is a tool index 0 to 5, and column i is the price for toolCount[i] units. Version
	/// above 1.27 selects the new table instead.
	/// </summary>
	private  int[,] toolPriceOld = new int[,] 
		{
		{32, 88, 256}, 
		{40, 100, 320}, 
		{28, 72, 225}, 
		{32, 88, 256}, 
		{20, 48, 160}, 
		{80, 200, 640} 
		};
	private  int[,] toolPriceNew = new int[,]
		{
			{36, 88, 280}, 
			{40, 100, 320}, 
			{28, 72, 220}, 
			{36, 88, 280}, 
			{36, 88, 280}, 
			{236, 600, 1880} 
		};
	/// <summary>
	/// Bundle sizes by button index, so button 2 gives 10 tools.
	/// </summary>
	private int[] toolCount = new int[]{1, 3, 10};
	
	public override void GetData()
	{
		base.GetData();
	}

	#region implemented abstract members of PanelBase
	public override void OnEnter ()
	{
		switch(toolIndex)
		{
		case(0):
			SystemPorting.SendStatisticsToAndroid("bottom_king_dialog_open");
			break;
		case(1):
			SystemPorting.SendStatisticsToAndroid("bottom_magic_dialog_open");
			break;
		case(2):
			SystemPorting.SendStatisticsToAndroid("bottom_add_dialog_open");
			break;
		default:
			break;
		}
		// Starts the gold display at y 150 and eases it to -55 over 0.5 seconds; OnExit moves it
		// back to 150.
		goldSlot.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 150, 0);
		goldSlot.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, -55, 0), 0.5f).Play().SetEase(Ease.OutQuad);
		if(PlayerPrefs.GetFloat("Version") >1.27f)
		{
			toolPrice = toolPriceNew;
		}else
		{
			toolPrice = toolPriceOld;
		}
		SystemPorting.OpenSmall(true);
		for(int i =0; i < buyButton.Length ; i ++)
		{
			// A copy made each time round so each listener keeps its own button index. Capturing i
			// itself would give every listener the value i has after the loop ends.
			int temp = i;
			buyButton [i].onClick.AddListener (delegate() {
				Buy (temp);
			});
		}
		ShowTool (); 
		base.OnEnter ();
		toolImage[0].gameObject.SetActive(true);
	}
	
	public override void OnExit ()
	{
		for(int i =0; i < buyButton.Length ; i ++)
		{
			buyButton [i].onClick.RemoveAllListeners ();
		}
		goldSlot.GetComponent<RectTransform>().DOAnchorPos(new Vector3(0, 150, 0), 0.5f).Play().SetEase(Ease.OutQuad);
		base.OnExit ();
	}
	#endregion
	
	public void Exit()
	{
		PanelManager.instance.ExitPanel ();
	}
	
	private void ShowTool()
	{
		for(int i =0 ;i < toolImage.Length; i++)
		{
			toolImage[i].sprite = toolSprite [toolIndex];
			toolImage [i].SetNativeSize ();
		}
		for(int i =0 ;i < priceText.Length; i++)
		{
			// priceText[i] shows column i, so there can be at most three price texts.
			priceText[i].text = toolPrice [toolIndex, i].ToString ();
		}
		for (int i = 0; i < textGo.Length; i++) {
			textGo[i].SetActive(i==toolIndex);
		}
	}

	private void Buy(int index)
	{
		AudioManager.instance.PlaySound (SoundName.ButtonClick);
		// Nothing is bought once the tool count equals DataManager.toolMax.
		if(DataManager.GetToolCount(toolIndex) == DataManager.toolMax)
		{
			return;
		}
		if(DataManager.GetGoldCount() >= toolPrice[toolIndex, index])
		{
			Exit ();
			// Example with the new table and toolIndex 2: button 1 takes 72 gold and adds
			// toolCount[1] = 3 tools.
			DataManager.ChangeToolCount (toolIndex, toolCount [index]);
			DataManager.ChangeGoldCount (- toolPrice [toolIndex, index]);
			if(toolIndex == 0){
				// Event names carry the 1-based button number; for example, button 0 for tool 0
				// logs bottom_king_buy1_taped.
				SystemPorting.SendStatisticsToAndroid("bottom_king_buy" + (index + 1).ToString() + "_taped");
			}else if(toolIndex == 1)
			{
				SystemPorting.SendStatisticsToAndroid("bottom_magic_buy" + (index + 1).ToString() + "_taped");
			}else if(toolIndex == 2){
				SystemPorting.SendStatisticsToAndroid("bottom_add_buy" + (index + 1).ToString() + "_taped");
			}
			if(SceneManager.instance.nowScene == SceneType.Level)
			{
				panelLevel = transform.parent.FindChild("Level").GetComponent<PanelLevel>();
				PanelManager.instance.StartCoroutine(panelLevel.ShowUnLockAni(toolIndex));
				toolImage[0].gameObject.SetActive(false);
			}else
			{
				GameUIManager.instance.toolInPlay.StartCoroutine(GameUIManager.instance.toolInPlay.ShowBuyToolAni(toolIndex));
				toolImage[0].gameObject.SetActive(false);
			}
		}else
		{
			PanelManager.instance.EnterPanel (PanelType.GoldShop);
		}
	}
}
