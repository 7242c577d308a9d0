/*
 * Fetches a remote list of other games, downloads their icons and shows five of them, with
 * new-marks and a count of untapped entries. LoadText must run first: it fills pathText and then
 * starts LoadTexture. LoadTexture sorts icons by whether their link was tapped before, using a
 * PlayerPrefs flag keyed by the link, and fills five slots with untapped entries first. It then
 * sets the statics isLoaded, showMark and PanelPause.moreGameCount, which ShowIcon reads. DownLoad
 * stores the tap flag and opens the link.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class PanelMoreGame : PanelBase
{
    public Image[] iconImage;
    public GameObject[] mark;
    public Text count;

    private string[] pathText;
    private List<Texture2D> texture;
    private List<Sprite> iconSprite;
    private List<string> downloadPath;
    private List<Sprite> iconSpriteUsed;
    private List<string> downloadPathUsed;
    private List<Sprite> iconAllSpriteUsed;
    private List<string> downloadAllPathUsed;
    /// <summary>
    /// One flag per slot, static so it outlives the panel. LoadTexture rewrites the flags only when
    /// loading succeeds.
    /// </summary>
    public static bool[] showMark = new bool[] { true, true, true, true, true };
    public static bool isLoaded;
    /// <summary>
    /// LoadText requests this address and splits the response on '*'.
    /// </summary>
    string path = "http://www.moregames.example/ad/new_more/new_more.php";
    /// <summary>
    /// Invoked after each DownLoad tap, when set.
    /// </summary>
    public static Action OndownLoad;

    public override void OnEnter()
    {
        base.OnEnter();
        ShowIcon();
    }

    //加载更多游戏文本
    public IEnumerator LoadText()
    {
        WWW text = new WWW(path);
        yield return text;
        // The entries alternate: even indices are image addresses, and odd indices are the link,
        // which serves as both the PlayerPrefs key and the OpenURL target.
        pathText = text.text.Trim().Split('*');
        // The coroutine runs on PanelManager's instance, not on this panel's object.
        PanelManager.instance.StartCoroutine(LoadTexture()); //加载游戏图标
    }

    //加载更多游戏图标
    IEnumerator LoadTexture()
    {
        isLoaded = false;

        texture = new List<Texture2D>();
        iconSprite = new List<Sprite>();
        downloadPath = new List<string>();
        iconSpriteUsed = new List<Sprite>();
        downloadPathUsed = new List<string>();
        iconAllSpriteUsed = new List<Sprite>();
        downloadAllPathUsed = new List<string>();

        bool isGetBig = false;
        // The loop covers Length/2 pairs, so an unpaired last entry is ignored. Each link must
        // contain '=', or Split('=')[1] throws.
        for (int i = 0; i < pathText.Length / 2; i++)
        {
            // Links whose text after the first '=' equals this fixed value are left out.
            if (pathText[i * 2 + 1].Split('=')[1] != "solitaire.pirates.game.free")
            {
                if (!downloadPath.Contains(pathText[i * 2 + 1]) && !downloadPathUsed.Contains(pathText[i * 2 + 1]))
                {
                    // Only the first not-yet-listed image whose address ends in "b.jpg" is
                    // downloaded; later ones are skipped.
                    if (pathText[i * 2].EndsWith("b.jpg"))
                    {
                        if (isGetBig)
                            continue;
                        else
                            isGetBig = true;
                    }

                    WWW textruePath = new WWW(pathText[i * 2]);
                    yield return textruePath;
                    // A failed download adds nothing, so it leaves no gap in the lists.
                    if (textruePath.error == null)
                    {

                        texture.Add(textruePath.texture);
                        // Untapped links, and the "b.jpg" image whatever its flag, go to the fresh
                        // list; tapped links go to the used list.
                        if (PlayerPrefs.GetInt(pathText[i * 2 + 1]) == 0 || pathText[i * 2].EndsWith("b.jpg"))
                        {
                            iconSprite.Add(Sprite.Create(
                                texture[texture.Count - 1],
                                new Rect(0, 0, texture[texture.Count - 1].width, texture[texture.Count - 1].height),
                                Vector2.zero));
                            downloadPath.Add(pathText[i * 2 + 1]);
                        }
                        else
                        {
                            iconSpriteUsed.Add(Sprite.Create(
                                texture[texture.Count - 1],
                                new Rect(0, 0, texture[texture.Count - 1].width, texture[texture.Count - 1].height),
                                Vector2.zero));
                            downloadPathUsed.Add(pathText[i * 2 + 1]);
                        }
                    }
                    textruePath.Dispose();
                }
                else if (PlayerPrefs.GetInt(pathText[i * 2 + 1]) != 0 && !pathText[i * 2].EndsWith("b.jpg"))
                {
                    iconAllSpriteUsed.Add(downloadPath.Contains(pathText[i * 2 + 1]) ? //这个游戏已经加载过的图标
                        iconSprite[downloadPath.IndexOf(pathText[i * 2 + 1])] :
                        iconSpriteUsed[downloadPathUsed.IndexOf(pathText[i * 2 + 1])]);
                    downloadAllPathUsed.Add(pathText[i * 2 + 1]);
                }
            }
        }

        // Tops the fresh list up to five, first from tapped icons and then from repeated ones. For
        // example, 3 fresh and 4 tapped give the 3 fresh plus the first 2 tapped.
        do
        {
            if (iconSpriteUsed.Count > 0)
            {
                iconSprite.Add(iconSpriteUsed[0]);
                iconSpriteUsed.Remove(iconSpriteUsed[0]);
                downloadPath.Add(downloadPathUsed[0]);
                downloadPathUsed.Remove(downloadPathUsed[0]);
            }
            else if (iconAllSpriteUsed.Count > 0)
            {
                iconSprite.Add(iconAllSpriteUsed[0]);
                iconAllSpriteUsed.Remove(iconAllSpriteUsed[0]);
                downloadPath.Add(downloadAllPathUsed[0]);
                downloadAllPathUsed.Remove(downloadAllPathUsed[0]);
            }
            else
            {
                break;
            }

        } while (iconSprite.Count < 5);		//用count判断是否是到count=5時，序列滿了。

        PanelPause.moreGameCount = 0;

        // Fewer than five icons counts as a failure: the marks stay as they were and the count is
        // forced to 0.
        isLoaded = iconSprite.Count >= 5;
        if (isLoaded)
        {
            for (int i = 0; i < 5; i++)
            {
                showMark[i] = false;
                // A slot is marked new only if its link was never tapped. In the example above the
                // marks are true, true, true, false, false and the count is 3.
                if (PlayerPrefs.GetInt(downloadPath[i]) == 0)
                {
                    PanelPause.moreGameCount++;
                    showMark[i] = true;
                }
            }
        }

        PanelPause.moreGameCount = isLoaded ? PanelPause.moreGameCount : 0;

        if (SystemPorting.onOpenMore != null)
        {
            SystemPorting.onOpenMore();
        }

        if (isLoaded)
            Debug.Log("更多游戏图标加载成功");
        else
            Debug.Log("更多游戏图标加载失败");
    }

    //显示图标
    public void ShowIcon()
    {
        for (int i = 0; i < mark.Length; i++)
        {
            mark[i].SetActive(showMark[i]);
        }

        for (int i = 0; i < iconImage.Length; i++)
        {
            // Needs a finished, successful load: iconSprite must hold at least as many sprites as
            // iconImage has entries.
            iconImage[i].sprite = iconSprite[i];
        }

        count.text = PanelPause.moreGameCount.ToString();
        // The count badge's parent is hidden when the count is 0.
        count.transform.parent.gameObject.SetActive(PanelPause.moreGameCount > 0);
    }

    //下载
    public void DownLoad(int index)
    {
		SystemPorting.SendStatisticsToAndroid("more_game_download"+(index+1).ToString()+"_taped");
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // The mark and the count drop only on the first tap of a marked slot, so repeated taps
        // cannot lower the count again.
        if (showMark[index])
        {
            showMark[index] = false;
            PanelPause.moreGameCount--;
        }
        ShowIcon();
        // Setting the flag to 1 makes the next LoadTexture treat this link as tapped.
        PlayerPrefs.SetInt(downloadPath[index], 1);
        Application.OpenURL(downloadPath[index]);
        if (OndownLoad != null)
        {
            OndownLoad();
        }
        if (SystemPorting.onOpenMore != null)
        {
            SystemPorting.onOpenMore();
        }
    }

    /// <summary>
    /// 退出面板，其实就是出栈
    /// </summary>
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
}
