/*
 * Rotates a downloaded promotional icon on this button. Unless stage 8's status is true, OnEnable
 * starts two coroutines: one downloads a '*'-separated list and one runs a repeating pulse. The
 * list is read in groups of five fields, and the PlayerPrefs value LoadIconIndex picks the group.
 * Update advances that index every 45 seconds once texts is filled. SetIcon shows a texture cached
 * in Resources or downloads one, then binds the button to that group's link.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoadIcon : MonoBehaviour
{
    string urlString = "http://www.promo-host.example/ad/get_games_from_cocos2d.php?id=0&lang=zh";
    string text;
    string[] texts;
    Button button;
    public Image[] image;
    float timer;
    public GameObject[] tool;
    public GameObject tip;
    public GameObject slot;
    
    void OnEnable()
    {
        for (int i = 0; i < image.Length; i++)
        {
            image[i].enabled = false;
        }
        if (tool.Length > 0)
        {
			tool[0].transform.localPosition = new Vector3(- 160, 45, 0);
			tool[1].transform.localPosition = new Vector3(0, 45, 0);
			tool[2].transform.localPosition = new Vector3(160, 45, 0);
        }
        if (DataManager.GetStageStatus(8))
        {
            return;
        }
        StartCoroutine(LoadUrl());
        StartCoroutine(Ani());
    }

    IEnumerator LoadUrl()
    {
        WWW www = new WWW(urlString);
        yield return www;
        text = www.text;
        www.Dispose();
        // The loop shifts every element left by one. This drops the first field and leaves the
        // last one duplicated, so field k of the reply ends up at k - 1.
        texts = text.Split('*');
        for (int i = 0; i < texts.Length - 1; i++)
        {
            texts[i] = texts[i + 1];
		}
        button = GetComponent<Button>();
        timer = 0;
        // Any exception thrown by SetIcon is caught and ignored.
        try
        {
            SetIcon();
        }
        catch
        {
            
        }
    }

    void Update()
    {
        if (DataManager.GetStageStatus(8) || texts == null)
        {
            return;
        }
		timer += Time.deltaTime;
        // Every 45 seconds the stored index moves on to the next five-field group.
        if (timer > 45)
        {
			timer = 0;
            PlayerPrefs.SetInt("LoadIconIndex", PlayerPrefs.GetInt("LoadIconIndex") + 1);
            SetIcon();
        }
    }

    void SetIcon()
    {
        // The index wraps to 0 when its group start reaches texts.Length - 6. For example, with 16
        // fields, index 2 gives 10 >= 10 and resets.
        if (PlayerPrefs.GetInt("LoadIconIndex") * 5 >= texts.Length - 6)
		{
            PlayerPrefs.SetInt("LoadIconIndex", 0);
        }
		string loadPath = "Icon" + PlayerPrefs.GetInt("LoadIconIndex");
        // A texture saved earlier as Icon<index> in Resources is used directly. Otherwise field
        // index*5+1 is fetched as the image address.
        if (Resources.Load<Texture2D>(loadPath) == null)
        {
            if (PlayerPrefs.GetInt("LoadIconIndex") * 5 + 1 >= 0 && PlayerPrefs.GetInt("LoadIconIndex") * 5 + 1 < texts.Length)
            {
				StartCoroutine(LoadTexture(image, texts[PlayerPrefs.GetInt("LoadIconIndex") * 5 + 1]));
            }
        } else {
			Texture2D texture = Resources.Load<Texture2D>(loadPath);
			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
			image[0].sprite = sprite;
        }
        // Field index*5+2 is the link opened on click. The same string is the PlayerPrefs key that
        // marks it visited, and a visited link hides tip.
        if (PlayerPrefs.GetInt("LoadIconIndex") * 5 + 2 >= 0 && PlayerPrefs.GetInt("LoadIconIndex") * 5 + 2 < texts.Length)
        {
			var url = texts[PlayerPrefs.GetInt("LoadIconIndex") * 5 + 2];
            tip.SetActive(PlayerPrefs.GetInt(url) == 0);
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() =>
			{
				Button(url);
			});
        }
	}

    /// <summary>
    /// Hides all images while downloading. It shows them again only if the texture comes back as
    /// ARGB32; any other format, or any exception, just logs "E".
    /// </summary>
    IEnumerator LoadTexture(Image[] image, string url)
    {
        for (int i = 0; i < image.Length; i++)
        {
            image[i].enabled = false;
        } 
		WWW www = new WWW(url);
		yield return www;
        try
        {
            Texture2D texture = www.texture;
            www.Dispose();
            if (texture.format == TextureFormat.ARGB32)
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                image[0].sprite = sprite;
                for (int i = 0; i < image.Length; i++)
                {
                    image[i].enabled = true;
                }
                // With an icon showing, the three tool objects shift from -160, 0, 160 to -180,
                // -60, 60.
                if (tool.Length > 0)
                {
					tool[0].transform.localPosition = new Vector3(- 180, 45, 0);
					tool[1].transform.localPosition = new Vector3(- 60, 45, 0);
					tool[2].transform.localPosition = new Vector3(60, 45, 0);
                }
                // Saves the PNG under the name for the current LoadIconIndex, which lets a later
                // SetIcon load it from Resources instead of downloading.
                var savePath = Application.dataPath + "/Resources/Icon" + PlayerPrefs.GetInt("LoadIconIndex") + ".png";
                var bytes = texture.EncodeToPNG();
                System.IO.File.WriteAllBytes(savePath, bytes);
            } else {
                Debug.Log("E");
            }
        }
        catch
        {
            Debug.Log("E");
        }
    }

    /// <summary>
    /// Marks the link as visited before opening it, so the SetIcon refresh that follows hides tip.
    /// </summary>
    void Button(string url)
    {
		SystemPorting.SendStatisticsToAndroid("mew_game_taped");
        PlayerPrefs.SetInt(url, 1);
        Application.OpenURL(url);
		SetIcon();
    }

    /// <summary>
    /// Waits 3 s, then pulses the slot to 1.1 scale for six 0.5 s half-cycles. It waits 12 s more
    /// and restarts itself, giving a 15 s cycle.
    /// </summary>
    IEnumerator Ani()
    {
        yield return new WaitForSeconds(3);
        slot.transform.DOScale(Vector3.one * 1.1f, 0.5f).SetEase(Ease.Linear)
                 .SetLoops(6, LoopType.Yoyo).Play();
        yield return new WaitForSeconds(12);
        StartCoroutine(Ani());
    }
}
