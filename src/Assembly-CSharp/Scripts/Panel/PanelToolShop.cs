/*
 * Sells one unit of the tool chosen by the static toolIndex for gold. OnEnter picks a price table
 * by the Version key, hooks the buy button and shows the tool's sprite, label and single-unit
 * price; OnExit unhooks the button. Buy refuses at the tool cap and sends the player to the gold
 * shop when gold is short. Otherwise it adds one tool, takes the gold and plays an animation
 * suited to the level or play scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelToolShop : PanelBase {
	/// <summary>
	/// Rows are tool indices 0 to 5 and columns are bundles of 1, 3 and 10 (toolCount). This panel
	/// reads only column 0.
	/// </summary>
	private  int[,] toolPriceOld = new int[,] {{32, 88, 256}, {40, 100, 320}, {28, 72, 225}, {32, 88, 256}, {20, 48, 160}, {80, 200, 640} };
	private  int[,] toolPriceNew = new int[,] {{36, 88, 280}, {40, 100, 320}, {28, 72, 220}, {36, 88, 280}, {36, 88, 280}, {236, 600, 1880}};
	private  int[,] toolPrice;
	private int[] toolCount = new int[]{1, 3, 10};
	public Button buyButton;
	public static int toolIndex;
	public Image toolImage;
	public Text priceText;
	public GameObject[] textGo;
	public Sprite[] toolSprite;
	public PanelLevel panelLevel;
	
	public override void GetData()
	{
		base.GetData();
	}
	
	#region implemented abstract members of PanelBase
	public override void OnEnter ()
	{
		if(PlayerPrefs.GetFloat("Version") >1.27f)
		{
			toolPrice = toolPriceNew;
		}else
		{
			toolPrice = toolPriceOld;
		}
		SystemPorting.OpenMid(true);
		// Added on every entry and cleared in OnExit, so one tap buys once. Without the removal
		// each reopening would stack another Buy call.
		buyButton.onClick.AddListener (delegate() {
			Buy ();
		});
		ShowTool (); 
		base.OnEnter ();
		toolImage.gameObject.SetActive(true);
	}
	
	public override void OnExit ()
	{
		buyButton.onClick.RemoveAllListeners ();
		base.OnExit ();
	}
	#endregion
	
	public void Exit()
	{
		PanelManager.instance.ExitPanel ();
	}
	
	private void ShowTool()
	{
		
		toolImage.sprite = toolSprite [toolIndex];
		toolImage.SetNativeSize ();
		for (int i = 0; i < textGo.Length; i++) {
			textGo[i].SetActive(i==toolIndex);
		}
		priceText.text = toolPrice [toolIndex, 0].ToString ();
	}


	private void Buy()
	{
		AudioManager.instance.PlaySound (SoundName.ButtonClick);
		if(DataManager.GetToolCount(toolIndex) == DataManager.toolMax)
		{
			return;
		}
		if(DataManager.GetGoldCount() >= toolPrice[toolIndex, 0])
		{
			Exit ();
			DataManager.ChangeToolCount (toolIndex, 1);
			DataManager.ChangeGoldCount (- toolPrice [toolIndex, 0]);
			if(SceneManager.instance.nowScene == SceneType.Level)
			{
				// Looked up by name under the parent each time, replacing whatever panelLevel
				// held.
				panelLevel = transform.parent.FindChild("Level").GetComponent<PanelLevel>();
				PanelManager.instance.StartCoroutine(panelLevel.ShowUnLockAni(toolIndex));
				toolImage.gameObject.SetActive(false);
			}else
			{
				GameUIManager.instance.toolInPlay.StartCoroutine(GameUIManager.instance.toolInPlay.ShowBuyToolAni(toolIndex));
				toolImage.gameObject.SetActive(false);
			}
		}else
		{
			PanelManager.instance.EnterPanel (PanelType.GoldShop);
		}
	}
}
