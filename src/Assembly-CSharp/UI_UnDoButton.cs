/*
 * Undo button that spends free undos first, then gold, and otherwise opens the gold shop. Count
 * and gold are only taken when GameManager.UnDo reports success. Initialize caches every child
 * Image and Text, including inactive ones, so OpenUnDo and CloseUnDo can tint them all. It also
 * sets the price back to 4 and starts the button greyed out.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UI_UnDoButton : MonoBehaviour {
	
	Image[] images;
	Text[] texts;
	
	public GameObject count;
	public Text countText;
	
	public GameObject price;
	public Text priceText;
	
	public void Initialize ()
	{
		DataManager.unDoPrice = 4;
		
		images = GetComponentsInChildren<Image> (true);
		texts = GetComponentsInChildren<Text> (true);
		
		ShowCount ();
		CloseUnDo ();
	}
	
	public void UnDo ()
	{
		if (GameManager.instance.isGameOver) {
			return;
		}

		if (DataManager.GetUnDoCount () > 0) {
			if (GameManager.instance.UnDo ()) {
				AudioManager.instance.PlaySound (SoundName.ButtonClick);
				DataManager.ChangeUnDoCount (-1);
				ShowCount ();
			}
		} else if (DataManager.GetGoldCount () >= DataManager.unDoPrice) {
			if (GameManager.instance.UnDo ()) {
				AudioManager.instance.PlaySound (SoundName.ButtonClick);
				DataManager.ChangeGoldCount (-DataManager.unDoPrice);
				// When the saved "Version" float is above 1.29, each gold undo raises the price by
				// 4. The price goes 4 → 8 → 12 → 16 → 20 and then stops, because 20 is not below
				// 20.
				if(PlayerPrefs.GetFloat("Version") > 1.29f && DataManager.unDoPrice < 20)
				{
					DataManager.unDoPrice += 4;
				}
				ShowCount ();
			}
		} else {
			AudioManager.instance.PlaySound (SoundName.ButtonClick);
			PanelManager.instance.EnterPanel (PanelType.GoldShop);
		}
	}
	
	/// <summary>
	/// Shows exactly one of the two: the free count when there is one left, otherwise the current
	/// gold price.
	/// </summary>
	public void ShowCount ()
	{
		count.SetActive (DataManager.GetUnDoCount () > 0);
		price.SetActive (DataManager.GetUnDoCount () <= 0);
		if (DataManager.GetUnDoCount () > 0) {
			countText.text = DataManager.GetUnDoCount ().ToString ();
		} else {
			priceText.text = DataManager.unDoPrice.ToString ();
		}
	}
	
	public void OpenUnDo ()
	{
		for (int i = 0; i < images.Length; i++) {
			images [i].color = new Color (1, 1, 1, 1);
		}
		
		for (int i = 0; i < texts.Length; i++) {
			texts [i].color = new Color (1, 1, 1, 1);
		}
	}
	
	/// <summary>
	/// A 0.7 grey tint on every cached graphic. It needs Initialize to have filled the arrays
	/// first.
	/// </summary>
	public void CloseUnDo ()
	{
		for (int i = 0; i < images.Length; i++) {
			images [i].color = new Color (0.7f, 0.7f, 0.7f, 1);
		}
		
		for (int i = 0; i < texts.Length; i++) {
			texts [i].color = new Color (0.7f, 0.7f, 0.7f, 1);
		}
	}

	public void ResetData ()
	{
	}
}
