/*
 * Lets the player pick a UI language from a row of check marks and keeps the choice in PlayerPrefs
 * under the "Language" key. On entry, ShowLanguage reads the stored name, or the device language
 * when no stored name matches. It lights the matching mark, records its index and raises
 * DataManager.OnChangeLanguage. Change only moves the mark and the index. Nothing is saved until
 * Done writes the name for that index and calls ShowLanguage again to broadcast it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelLanguage : PanelBase
{
	/// <summary>
	/// One check mark per language, and its position is the language index. ShowLanguage and Done
	/// both assume this order from 0 to 15: English, Spanish, Portuguese, Arabic, French, Japanese,
	/// German, Korean, Indian, Chinese, Russian, Italian, Indonesian, Turkish, Dutch, Swedish.
	/// </summary>
	public GameObject[] mark;

	/// <summary>
	/// Index into mark of the language now chosen; ShowLanguage and Change set it, and Done reads
	/// it.
	/// </summary>
	private int languageIndex;

	public override void OnEnter()
	{
		SystemPorting.OpenSmall(true);
		ShowLanguage();
		base.OnEnter();
	}
	public void Exit()
	{
		PanelManager.instance.ExitPanel();
	}

	//To show the mark of which language is currently using
	private void ShowLanguage()
	{
		for (int i = 0; i < mark.Length; i++)
		{
			mark[i].SetActive(false);
		}
		// Every mark was switched off just above, so each case below lights a single mark.
		switch (PlayerPrefs.GetString("Language"))
		{
			case "English":
				mark[0].SetActive(true);
				break;
			case "Spanish":
				mark[1].SetActive(true);
				break;
			case "Portuguese":
				mark[2].SetActive(true);
				break;
			case "Arabic":
				mark[3].SetActive(true);
				break;
			case "French":
				mark[4].SetActive(true);
				break;
			case "Japanese":
				mark[5].SetActive(true);
				break;
			case "German":
				mark[6].SetActive(true);
				break;
			case "Korean":
				mark[7].SetActive(true);
				break;
			case "Indian":
				mark[8].SetActive(true);
				break;
			case "Chinese":
				mark[9].SetActive(true);
				break;
			case "Russian":
				mark[10].SetActive(true);
				break;
			case "Italian":
				mark[11].SetActive(true);
				break;
			case "Indonesian":
				mark[12].SetActive(true);
				break;
			case "Turkish":
				mark[13].SetActive(true);
				break;
			case "Dutch":
				mark[14].SetActive(true);
				break;
			case "Swedish":
				mark[15].SetActive(true);
				break;
			// No stored name matched, so the device language picks the mark. Indian has no case
			// here, and ChineseTraditional alone maps to the Chinese mark. Any other language
			// shows English.
			default:
				switch (Application.systemLanguage)
				{
					case SystemLanguage.Spanish:
						mark[1].SetActive(true);
						break;
					case SystemLanguage.Portuguese:
						mark[2].SetActive(true);
						break;
					case SystemLanguage.Arabic:
						mark[3].SetActive(true);
						break;
					case SystemLanguage.French:
						mark[4].SetActive(true);
						break;
					case SystemLanguage.Japanese:
						mark[5].SetActive(true);
						break;
					case SystemLanguage.German:
						mark[6].SetActive(true);
						break;
					case SystemLanguage.Korean:
						mark[7].SetActive(true);
						break;
					case SystemLanguage.ChineseTraditional:
						mark[9].SetActive(true);
						break;
					case SystemLanguage.Russian:
						mark[10].SetActive(true);
						break;
					case SystemLanguage.Italian:
						mark[11].SetActive(true);
						break;
					case SystemLanguage.Indonesian:
						mark[12].SetActive(true);
						break;
					case SystemLanguage.Turkish:
						mark[13].SetActive(true);
						break;
					case SystemLanguage.Dutch:
						mark[14].SetActive(true);
						break;
					case SystemLanguage.Swedish:
						mark[15].SetActive(true);
						break;
					default:
						mark[0].SetActive(true);
						break;
				}
				break;
		}
		// Reads back which mark the switch lit, so languageIndex matches the display even when the
		// device language chose it. Done saves this index.
		languageIndex = System.Array.FindIndex(mark, m => m.activeSelf);//Done keeps the language shown
		//Execute the script to change language
		if (DataManager.OnChangeLanguage != null)
		{
			// Subscribers refresh their text. OnEnter also calls ShowLanguage, so this fires every
			// time the panel opens, not only after a change.
			DataManager.OnChangeLanguage();
		}
	}
	
	/// <summary>
	/// Called with the tapped language's index. It only updates the visible mark and languageIndex,
	/// so leaving through Exit keeps the stored language unchanged.
	/// </summary>
	public void Change(int x)
	{
		AudioManager.instance.PlaySound(SoundName.ButtonClick);
		languageIndex = x;
		for (int i = 0; i < mark.Length; i++)
		{
			mark[i].SetActive(false);
		}
		mark[languageIndex].SetActive(true);
	}

	/// <summary>
	/// The panel exits first, and then the name for languageIndex is written. ShowLanguage then
	/// re-reads it, re-marks and raises OnChangeLanguage. An index outside 0 to 15 is stored as
	/// English. These names must match the strings ShowLanguage switches on.
	/// </summary>
	public void Done()
	{
		Exit();
		//Save the data
		switch (languageIndex)
		{
			case 0:
				PlayerPrefs.SetString("Language","English");
				break;
			case 1:
				PlayerPrefs.SetString("Language","Spanish");
				break;
			case 2:
				PlayerPrefs.SetString("Language","Portuguese");
				break;
			case 3:
				PlayerPrefs.SetString("Language","Arabic");
				break;
			case 4:
				PlayerPrefs.SetString("Language","French");
				break;
			case 5:
				PlayerPrefs.SetString("Language","Japanese");
				break;
			case 6:
				PlayerPrefs.SetString("Language","German");
				break;
			case 7:
				PlayerPrefs.SetString("Language","Korean");
				break;
			case 8:
				PlayerPrefs.SetString("Language","Indian");
				break;
			case 9:
				PlayerPrefs.SetString("Language","Chinese");
				break;
			case 10:
				PlayerPrefs.SetString("Language","Russian");
				break;
			case 11:
				PlayerPrefs.SetString("Language","Italian");
				break;
			case 12:
				PlayerPrefs.SetString("Language","Indonesian");
				break;
			case 13:
				PlayerPrefs.SetString("Language","Turkish");
				break;
			case 14:
				PlayerPrefs.SetString("Language","Dutch");
				break;
			case 15:
				PlayerPrefs.SetString("Language","Swedish");
				break;
			default:
				PlayerPrefs.SetString("Language","English");
				break;
		}
		ShowLanguage();
	}
}
