/*
 * Shows the dialog before a level: the level number in the current language, the stars already
 * earned, the level's goal read from an encrypted XML map, and three boosters to select. OnEnter
 * refreshes all of these and plays a bouncing scale-in. It also starts looping button shakes, and
 * after half a second it may open a tool-unlock panel. Booster selection lives in the static
 * isUseLevelTool array; UseTool toggles it and ShowTool draws it. Play checks strength, takes one
 * of each selected booster and loads the play scene. Panel slots 0 to 2 correspond to DataManager
 * tool ids 3 to 5.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Xml;
using DG.Tweening;

public class PanelLevel : PanelBase
{
	/// <summary>
	/// ShowLevel uses font[0] for the level title in every language except Indian, which uses
	/// font[1].
	/// </summary>
	[Header("EffectSetting")]
	public Font[] font;
	public Text levelText;
	public GameObject[] star;
	public GameObject fishText;
	public GameObject comboText;
	/// <summary>
	/// indan is set on the goal text for Indian, and normal for every other language.
	/// </summary>
	public Font indan;
	public Font normal;

	/// <summary>
	/// Each tool array is indexed by panel slot 0 to 2, which is the DataManager tool id minus 3.
	/// </summary>
	[Header("ToolSetting")]
	public GameObject[] toolImage;
	public GameObject[] toolSlotImage;
	public GameObject[] mark;
	public GameObject[] toolLock;
	public Text[] toolCountText;
	public GameObject[] toolCountSlot;
	public GameObject[] toolAdd;

	/// <summary>
	/// Guards Play against repeated taps. OnEnter sets it, the first tap clears it, and only the
	/// trip to the lives shop sets it back.
	/// </summary>
	private bool canPlay;

	//The languages to achieve the game target
	private string[] textValue = new string[11];
	
	//Whether the tool is used or not used
	public static bool[] isUseLevelTool = new bool[3]{false,false,false};
	
	#region Base
	public override void GetData()
	{
		// OnEnter subscribes this once, guarded by isGetData, so ShowAllTool redraws the boosters
		// whenever DataManager raises OnToolChange.
		DataManager.OnToolChange += ShowAllTool;
		base.GetData();
	}

	//OnEnter
	public override void OnEnter()
	{
		//The point for statistics
		SystemPorting.SendStatisticsToAndroid ("game_target_dialog_open");

		//To open the level panel
		SystemPorting.OpenSmall(true);

		// isUseLevelTool is static and survives between openings. A selected booster therefore
		// stays selected unless its count has dropped to zero, in which case the selection is
		// cleared.
		for(int i=0;i<3;i++)
		{
			if(DataManager.GetToolCount(i+3)<=0)
			{
				isUseLevelTool[i] = false;
			}
		}

		//Hide the particles
		for(int i=0;i<particle.Length;i++)
		{
			// Particles stay hidden until the scale-in chain below finishes.
			particle[i].SetActive(false);
		}

		//Show the panel element
		ShowLevel ();
		ShowStar ();
		ShowScore ();
		ShowAllTool ();

		if (!isGetData) { GetData(); }

		//Reset the ui
		if (canvas == null) {canvas = GetComponent<CanvasGroup>(); }
		// DOComplete finishes any tween still running from an earlier opening, so it cannot
		// overwrite the reset to zero scale.
		panel.DOComplete ();
		panel.transform.localScale=Vector3.zero;
		//show the panel with scale animation
		panel.transform.DOScale(Vector3.one*1.1f,0.3f).SetEase(Ease.InOutCubic).Play().OnComplete(()=>{
			panel.transform.DOScale(Vector3.one*0.95f,0.28f).SetEase(Ease.InOutCubic).Play().OnComplete(()=>{
				panel.transform.DOScale(Vector3.one*1.03f,0.17f).SetEase(Ease.InOutCubic).Play().OnComplete(()=>{
					panel.transform.DOScale(Vector3.one,0.17f).SetEase(Ease.InOutCubic).Play().OnComplete(()=>{
						panel.transform.DOScale(Vector3.one,0.08f).SetEase(Ease.InOutCubic).Play().OnComplete(()=>{
							//Show all particle when showing is finished
							for(int i=0;i<particle.Length;i++)
							{
								particle[i].SetActive(true);
							}
						});
					});
				});
			});
		});

		gameObject.SetActive (true);
		//Show the button with animation
		for(int i=0;i<button.Length;i++)
		{
			// Stops any shake tween still on the button and resets its scale, so the new loop
			// starts from rest. The first button's first shake comes at 1.9s and the others' at
			// 1.5s.
			button[i].transform.DOKill();
			button[i].transform.localScale = new Vector3(1,1,1);
			StartCoroutine(ButtonAni(button[i],1.5f,i == 0));
		}

		//Unlock the tool
		Invoke("UnLockTool",0.5f);

		// Arms Play for this opening.
		canPlay = true;
	}

	//OnExit
	public override void OnExit ()
	{
		base.OnExit ();
		//Hide the particle
		for(int i=0;i<particle.Length;i++)
		{
			particle[i].SetActive(false);
		}
	}

	//Exit the panel
	public void Exit()
	{
		PanelManager.instance.ExitPanel ();
	}
	#endregion

	#region General
	//Show the stage you are playing
	public void ShowLevel()
	{
		// One title per language. The order differs from the language panel's indices: here
		// Chinese is 8 and Indian is 9.
		string[] stage ={"Level "+ DataManager.stage, "Nivel " + DataManager.stage, "Nível " + DataManager.stage, "مستوى " + DataManager.stage,"Niveau "+ DataManager.stage,
							"レベル"+ DataManager.stage, "Level "+ DataManager.stage, "레벨 "+ DataManager.stage, "關卡"+ DataManager.stage, "स्तर "+ DataManager.stage,
								"Уровень "+ DataManager.stage, "Livello "+ DataManager.stage, "Tingkat "+ DataManager.stage,"seviye "+ DataManager.stage,
									"Niveau "+ DataManager.stage, "Nivå "+ DataManager.stage
								};
		// The default font is set first, so only the Indian case switches to font[1] and a title
		// shown earlier in Indian does not keep its font.
		levelText.font = font [0];
		switch (PlayerPrefs.GetString("Language"))
		{
			case "English":
				levelText.text = stage[0];
				break;
			case "Spanish":
				levelText.text = stage[1];
				break;
			case "Portuguese":
				levelText.text = stage[2];
				break;
			case "Arabic":
				levelText.text = stage[3];
				break;
			case "French":
				levelText.text = stage[4];
				break;
			case "Japanese":
				levelText.text = stage[5];
				break;
			case "German":
				levelText.text = stage[6];
				break;
			case "Korean":
				levelText.text = stage[7];
				break;
			case "Chinese":
				levelText.text = stage[8];
				break;
			case "Indian":
				levelText.text = stage[9];
				levelText.font = font[1];
				break;
			case "Russian":
				levelText.text = stage[10];
				break;
			case "Italian":
				levelText.text = stage[11];
				break;
			case "Indonesian":
				levelText.text = stage[12];
				break;
			case "Turkish":
				levelText.text = stage[13];
				break;
			case "Dutch":
				levelText.text = stage[14];
				break;
			case "Swedish":
				levelText.text = stage[15];
				break;
			// No stored name matched, so the device language decides, and English is used when
			// that language has no case.
			default:
				switch (Application.systemLanguage)
				{
					case SystemLanguage.Spanish:
						levelText.text = stage[1];
						break;
					case SystemLanguage.Portuguese:
						levelText.text = stage[2];
						break;
					case SystemLanguage.Arabic:
						levelText.text = stage[3];
						break;
					case SystemLanguage.French:
						levelText.text = stage[4];
						break;
					case SystemLanguage.Japanese:
						levelText.text = stage[5];
						break;
					case SystemLanguage.German:
						levelText.text = stage[6];
						break;
					case SystemLanguage.Korean:
						levelText.text = stage[7];
						break;
					case SystemLanguage.ChineseTraditional:
						levelText.text = stage[8];
						break;
					case SystemLanguage.Russian:
						levelText.text = stage[10];
						break;
					case SystemLanguage.Italian:
						levelText.text = stage[11];
						break;
					case SystemLanguage.Indonesian:
						levelText.text = stage[12];
						break;
					case SystemLanguage.Turkish:
						levelText.text = stage[13];
						break;
					case SystemLanguage.Dutch:
						levelText.text = stage[14];
						break;
					case SystemLanguage.Swedish:
						levelText.text = stage[15];
						break;
					default:
						levelText.text = stage[0];
						break;
				}
				break;
		}

	}
	
	//To show the stars already acquired
	private void ShowStar()
	{
		for(int i=0;i<star.Length;i++)
		{
			// Star i shows when i is below the stage's star count. With 2 stars earned out of 3,
			// stars 0 and 1 show and star 2 is hidden.
			star[i].SetActive(i < DataManager.GetStageStars(DataManager.stage)); 
		}
	}

	//To check what your target is
	private void ShowScore()
	{
		// Pads the stage number to three digits: 7 becomes "Level007", 42 becomes "Level042" and
		// 123 stays "Level123".
		string path = DataManager.stage.ToString ();
		if (path.Length == 1) {path = "Level00" + path;}
		else if (path.Length == 2) {path = "Level0" + path;}
		else{path = "Level" + path;}
		
		// The map asset is loaded from Resources/Map, decrypted by EncryptData.DecryptString and
		// parsed as XML. A missing asset, a missing targetScore or targetCombo node, or
		// non-numeric text throws an exception here.
		TextAsset targetMap = (TextAsset)Resources.Load("Map/" + path);
		XmlDocument document = new XmlDocument();
		string value = EncryptData.DecryptString (targetMap.text,"CHANGEME");
		document.LoadXml (value);
		XmlNode node = document.SelectSingleNode("LevelData");
		XmlNode targetScore = node.SelectSingleNode("targetScore");
		int score = int.Parse(targetScore.InnerText);
		XmlNode targetCombo = node.SelectSingleNode("targetCombo");
		int combo = int.Parse(targetCombo.InnerText);

		// A combo target of 0 shows fishText. Any other value shows comboText, which carries the
		// count.
		if (combo == 0) {
			fishText.SetActive(true);
			comboText.SetActive(false);
		} else {
			fishText.SetActive(false);
			comboText.SetActive(true);
		}
		
		//To write the comboText
		textValue = new string[11]{"Collect "+combo+" cards in a row." , "Recoger " + combo + " tarjetas en una fila.", "Recolha "+ combo + " cartões em uma fileira.", "جمع "+ combo + " البطاقات في صف واحد.","Recueillir les "+
			combo + " cartes dans une rangée.", "行の"+ combo + "のカードを集めます。", "Sammeln Sie "+ combo + " Karten in einer Reihe.", "행에서 "+ combo + " 카드를 수집합니다.", 
				"一步之內收集"+combo+"張牌","एक पंक्ति में "+ combo + " कार्ड एकत्र।", "Соберите "+ combo + " карты подряд."};

		// textValue embeds this level's combo count, so it must be rebuilt before ShowLanguage
		// picks from it.
		ShowLanguage ();
	}

	//To change the language of game target
	public void ShowLanguage(){
		
		// textValue has 11 entries, English through Russian. A stored name after Russian in the
		// language panel's order falls to the default branch, which uses the device language.
		Text target = comboText.GetComponent<Text> ();
		// Reset to normal so only the Indian case keeps the indan font.
		target.font = normal;
		switch (PlayerPrefs.GetString ("Language")) {
			case "English":
				target.text = textValue[0];
				break;
			case "Spanish":
				target.text = textValue[1];
				break;
			case "Portuguese":
				target.text = textValue[2];
				break;
			case "Arabic":
				target.text = textValue[3];
				break;
			case "French":
				target.text = textValue[4];
				break;
			case "Japanese":
				target.text = textValue[5];
				break;
			case "German":
				target.text = textValue[6];
				break;
			case "Korean":
				target.text = textValue[7];
				break;
			case "Chinese":
				target.text = textValue[8];
				break;
			case "Indian":
				target.text = textValue[9];
				target.font = indan;
				break;
			case "Russian":
				target.text = textValue[10];
			break;
		default:
			switch (Application.systemLanguage)
			{
				case SystemLanguage.Spanish:
					target.text = textValue[1];
					break;
				case SystemLanguage.Portuguese:
					target.text = textValue[2];
					break;
				case SystemLanguage.Arabic:
					target.text = textValue[3];
					break;
				case SystemLanguage.French:
					target.text = textValue[4];
					break;
				case SystemLanguage.Japanese:
					target.text = textValue[5];
					break;
				case SystemLanguage.German:
					target.text = textValue[6];
					break;
				case SystemLanguage.Korean:
					target.text = textValue[7];
					break;
				case SystemLanguage.ChineseTraditional:
					target.text = textValue[8];
					break;
				case SystemLanguage.Russian:
					target.text = textValue[10];
					break;
				default:
					target.text = textValue[0];
					break;
			}
			break;

		}

	}
	#endregion
	
	#region Tool
	//To show each tool according to current state
	private void ShowTool(int toolIndex)
	{
		// GetToolStatus returns true while the tool is still locked, and locked slots are drawn at
		// half alpha.
		bool isLocked = DataManager.GetToolStatus(toolIndex+3);

		//To change the image
		toolImage[toolIndex].GetComponent<Image>().color = !isLocked? Color.white : new Color(1,1,1,0.5f);
		toolSlotImage[toolIndex].GetComponent<Image>().color = !isLocked? Color.white : new Color(1,1,1,0.5f);

		//To select the tool according to the user's need
		if(!isLocked && isUseLevelTool[toolIndex] && !mark[toolIndex].activeSelf){
			mark[toolIndex].transform.DOKill();
			mark[toolIndex].transform.localScale = Vector3.one;
			mark[toolIndex].transform.DOScale(Vector3.one*3,0.3f).From().SetEase(Ease.InQuad).Play().OnComplete(()=>{
				mark[toolIndex].transform.DOPunchScale(Vector3.one*0.1f,0.5f,10,1).Play();
			});
		}
		// The mark shows only when the tool is unlocked, selected and has at least one in stock.
		mark[toolIndex].SetActive(!isLocked && isUseLevelTool[toolIndex] && DataManager.GetToolCount(toolIndex+3)>0);

		//Show the slot of the tool
		toolCountSlot[toolIndex].SetActive(!isLocked && !isUseLevelTool[toolIndex]);
		//Lock the tool
		toolLock[toolIndex].SetActive(isLocked);
		//Show the count of the tool
		toolCountText[toolIndex].gameObject.SetActive(!isUseLevelTool[toolIndex] && DataManager.GetToolCount(toolIndex+3)!=0);
		// The number is set even while hidden. The text shows only when the tool is not selected
		// and its count is not zero.
		toolCountText[toolIndex].text = DataManager.GetToolCount(toolIndex+3).ToString();
		// An unlocked tool with none left shows the add button instead, and tapping the slot then
		// opens the shop through UseTool.
		toolAdd[toolIndex].SetActive(!isLocked && DataManager.GetToolCount (toolIndex + 3) == 0);
	}
	
	private void ShowAllTool()
	{
		for(int i=0;i<3;i++)
		{
		
			//Show the state of the tool
			ShowTool(i);
		}
	}
	
	//To use the tool
	public void UseTool(int toolIndex)
	{
		// Taps on a locked tool are ignored.
		if(DataManager.GetToolStatus(toolIndex+3))
		{
			return;
		}
		
		//If the tool still have some to use
		if(DataManager.GetToolCount(toolIndex+3)>0)
		{
			AudioManager.instance.PlaySound(SoundName.ButtonClick);
			// Toggles selection only; nothing is taken until Play.
			isUseLevelTool[toolIndex] = !isUseLevelTool[toolIndex];
			ShowTool(toolIndex);
		}
		else{ // If there is no tool to use , open the tool panel to buy
			AudioManager.instance.PlaySound(SoundName.ButtonClick);
			// Hands the shop the DataManager tool id, which is the slot plus 3.
			PanelToolShop.toolIndex = (toolIndex+3);
			PanelManager.instance.EnterPanel(PanelType.ToolShop);
			return;
		}
	}
	#endregion
	
	#region Play -> Start a new Game
	public void Play()
	{
		if (!canPlay) {
			return;
		}
		canPlay = false;
		AudioManager.instance.PlaySound(SoundName.ButtonClick);
		
		//If the strength is not enough , open the lives shop panel
		if(DataManager.GetStrengthCount() <= 0)
		{
			// Re-armed so Play works again after returning from the lives shop; no boosters are
			// spent on this path.
			canPlay = true;
			PanelManager.instance.EnterPanel(PanelType.LivesShop);
			return;
		}
		
		//The point for statistics
		SystemPorting.SendStatisticsToAndroid("game_target_play_open");

		//Update the tool you used
		for(int i=0;i<isUseLevelTool.Length;i++)
		{
			if(isUseLevelTool[i])
			{
				//The point for statistics
				SystemPorting.SendStatisticsToAndroid("game_target_booster"+(i+1).ToString()+"_taped");

				// Each selected booster costs one of its DataManager id (slot plus 3) and adds 1
				// to the ToolUseCount total in PlayerPrefs. The selection flags themselves stay
				// set.
				DataManager.ChangeToolCount(i+3,-1);
				PlayerPrefs.SetInt("ToolUseCount",PlayerPrefs.GetInt("ToolUseCount")+1);
			}
		}

		// Exit runs before the scene load. The load coroutine is started on PanelManager.instance,
		// so its 0.4s wait does not depend on this panel staying active.
		Exit ();
		//Load the scene
		PanelManager.instance.StartCoroutine(LoadScene());
	}
	
	//Enter into the game 
	private IEnumerator LoadScene()
	{
		yield return new WaitForSeconds(0.4f);
		SceneManager.instance.LoadScene(SceneType.Level,SceneType.Play);
	}
	#endregion

	//Unlock the tool
	private void UnLockTool(){
		// Half a second after OnEnter, stage 19, 28 or 47 opens the unlock panel for tool 3, 4 or
		// 5 if that tool is still locked; at most one panel opens.
		if (DataManager.stage == 19 && DataManager.GetToolStatus(3)) {
			PanelToolUnLock.toolIndex = 3;
			PanelManager.instance.EnterPanel (PanelType.ToolUnLock);
		} else if (DataManager.stage == 28 && DataManager.GetToolStatus(4)) {
			PanelToolUnLock.toolIndex = 4;
			PanelManager.instance.EnterPanel (PanelType.ToolUnLock);
		}else if (DataManager.stage == 47 && DataManager.GetToolStatus(5)) {
			PanelToolUnLock.toolIndex = 5;
			PanelManager.instance.EnterPanel (PanelType.ToolUnLock);
		}
	}
	/// <summary>
	/// index is a DataManager tool id, so its slot is index minus 3. After the effect starts, it
	/// waits one second and then redraws every slot so the unlocked state shows.
	/// </summary>
	public IEnumerator ShowUnLockAni(int index){
		EffectManager.instance.ShowToolUnLockEffect(index,toolImage[index-3].transform.position,0.5f,0.5f,false);
		yield return new WaitForSeconds(1);
		ShowAllTool();
	}

	public IEnumerator ButtonAni(GameObject go,float time,bool isDelay)
	{
		// The first cycle waits time, plus 0.4s for the first button. The shake then tweens for
		// about 0.85s while the coroutine waits 3s, and it restarts without the extra delay, so
		// shakes repeat every 4.5s.
		yield return new WaitForSeconds(time+(isDelay?0.4f:0));
		// With 0.08, the width and height go to 1.08 and 0.96, then 0.92 and 1.04, then 1.064 and
		// 0.96, then 0.936 and 1.04, and back to 1.
		float scale = 0.08f;
		//Shake the button
		go.transform.DOScale(new Vector3(1+scale,1-scale/2f,1),0.2f).Play().OnComplete(()=>{
			go.transform.DOScale(new Vector3(1-scale,1+scale/2f,1),0.2f).Play().OnComplete(()=>{
				go.transform.DOScale(new Vector3(1+scale*0.8f,1-scale/2f,1),0.15f).Play().OnComplete(()=>{
					go.transform.DOScale(new Vector3(1-scale*0.8f,1+scale/2f,1),0.15f).Play().OnComplete(()=>{
						go.transform.DOScale(new Vector3(1,1,1),0.15f).Play().OnComplete(()=>{});});});});});
						//Play the animation again
		yield return new WaitForSeconds(3);
		// The next cycle runs as a new coroutine on this component, so like any coroutine it stops
		// when the panel's GameObject is deactivated.
		StartCoroutine(ButtonAni(go,time,false));
	}


}
