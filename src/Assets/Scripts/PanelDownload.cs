/*
 * Shows a cross-promotion image panel whose cancel and exit buttons appear only in the main scene.
 * On exit, LoadUrl downloads a '*'-separated list of paired fields and moves the stored AdCount to
 * the next pair. It takes that pair's image from a cached PNG in persistentDataPath, or downloads
 * and caches it. It then points every ad button at the pair's first field and sets adImage.
 * isLoaded reports whether the latest load ended with an image assigned.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class PanelDownload : PanelBase
{
    /// <summary>
    /// Cleared at the start of LoadUrl and set only after the sprite is assigned. It stays false
    /// when the list is too short or no image can be loaded.
    /// </summary>
    public static bool isLoaded = false;

    public GameObject cancel;

    public GameObject exit;

    public Image adImage;
    public Button[] adbutton;

    private string urlString = "http://www.promo.example/newgame/bigad.php?id=0&lang=zh";

    public override void OnEnter()
    {
        base.OnEnter();
        cancel.SetActive(SceneManager.instance.nowScene == SceneType.Main);
        exit.SetActive(SceneManager.instance.nowScene == SceneType.Main);
        // The main scene also shifts the panel up by 40 units.
        panel.transform.localPosition = new Vector3(0, SceneManager.instance.nowScene == SceneType.Main ? 40 : 0, 0);

        switch (SceneManager.instance.nowScene)
        {
            case SceneType.Main:
                SystemPorting.SendStatisticsToAndroid("exit_ad_dialog_open");
                break;
            case SceneType.Level:
                SystemPorting.SendStatisticsToAndroid("level_ad_dialog_open");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Pair k (1-based) sits at data[2k-2], whose text after the first '=' names the image file,
    /// and data[2k-1], the image address.
    /// </summary>
    public IEnumerator LoadUrl()
    {
        isLoaded = false;
        WWW www = new WWW(urlString);
        yield return www;
        string[] data = www.text.Split('*');
        if (data.Length > 2)
        {
            int index = PlayerPrefs.GetInt("AdCount");
            index++;
            // AdCount advances by one and wraps at the pair count. With 6 fields (3 pairs) and a
            // stored 3, index becomes 4, exceeds 3 and wraps to 1.
            if (index > data.Length / 2)
            {
                index = 1;
            }
            // A pair whose identifier equals this hard-coded value is skipped by moving one pair
            // further, wrapping again if needed.
            if (data[index * 2 - 2].Split('=')[1] == "solitaire.pirates.game.free")
            {
                index++;
            }
            if (index > data.Length / 2)
            {
                index = 1;
            }
            PlayerPrefs.SetInt("AdCount", index);

            Texture2D texture = null;

            // The cache file is the identifier plus ".png" in persistentDataPath, so later loads
            // read it from disk instead of the network.
            WWW loadLoaclTextrue = new WWW("file:///" + System.IO.Path.Combine(Application.persistentDataPath, System.IO.Path.GetFileName(data[index * 2 - 2].Split('=')[1] + ".png")));
            yield return loadLoaclTextrue;
            bool isLoadTextrue = true;
            if (loadLoaclTextrue.error == null)
            {
                texture = loadLoaclTextrue.texture;
            }
            else
            {
                // AdCount was just saved as index, so this picks the current pair's image address.
                WWW textruePath = new WWW(data[PlayerPrefs.GetInt("AdCount") * 2 - 1]);
                yield return textruePath;
                if (textruePath.error == null)
                {
                    texture = textruePath.texture;
                    string savePath = System.IO.Path.Combine(Application.persistentDataPath, System.IO.Path.GetFileName(data[index * 2 - 2].Split('=')[1] + ".png"));
                    var bytes = texture.EncodeToPNG();
                    System.IO.File.WriteAllBytes(savePath, bytes);
                }
                else
                {
                    isLoadTextrue = false;
                }
            }


            if (isLoadTextrue)
            {
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

                for (int i = 0; i < adbutton.Length; i++)
                {
                    adbutton[i].onClick.RemoveAllListeners();
                    // The handler reads AdCount again at tap time, so it opens the first field of
                    // whichever pair was stored last.
                    adbutton[i].onClick.AddListener(() =>
                    {
                        switch (SceneManager.instance.nowScene)
                        {
                            case SceneType.Main:
                                SystemPorting.SendStatisticsToAndroid("exit_ad_download_taped");
                                break;
                            case SceneType.Level:
                                SystemPorting.SendStatisticsToAndroid("level_ad_download_taped");
                                break;
                            default:
                                break;
                        }
                        Application.OpenURL(data[PlayerPrefs.GetInt("AdCount") * 2 - 2].Trim());
                    });
                }
                yield return new WaitForSeconds(0.3f);
                adImage.sprite = sprite;
                isLoaded = true;
            }

        }
    }

    public override void OnExit()
    {
        base.OnExit();
        // Hosting the coroutine on PanelManager keeps it from depending on this panel's object
        // staying active.
        PanelManager.instance.StartCoroutine(LoadUrl());
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }

    public void Cancel()
    {
        PanelManager.instance.ExitPanel();
    }

    /// <summary>
    /// Quits the application; the exit button is shown only in the main scene.
    /// </summary>
    public void ExitButton()
    {
        Application.Quit();
    }
}
