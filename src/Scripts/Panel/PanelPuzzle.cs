/*
 * Puzzle gallery that shows one map at a time with a row of page markers. Each piece stays covered
 * while its PlayerPrefs flag is 0. The player pages by ChangeMap or by a horizontal swipe read in
 * Update.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelPuzzle : PanelBase
{
    /// <summary>
    /// Current map, kept across openings, so the panel reopens on the last viewed map.
    /// </summary>
    int index = 0;
    public Image mapImage;
    public Sprite[] mapSprite;
    public Image[] mark;
    public Sprite[] markSprite;
    public GameObject mask4Go;
    public GameObject mask9Go;
    public GameObject[] mask4Piece;
    public GameObject[] mask9Piece;
    GameObject[] mask;
    /// <summary>
    /// Pointer x at the last press, compared on release.
    /// </summary>
    float originalPos = 0;
    public override void OnEnter()
    {
        gameObject.SetActive(true);
        ShowMap(index);
    }
    public override void OnExit()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        gameObject.SetActive(false);
    }
    public void ShowMap(int index)
    {
        // Maps 0 to 2 use the 4-piece cover and later maps the 9-piece cover.
        mask4Go.SetActive(index < 3);
        mask9Go.SetActive(index >= 3);
        if (index < 3)
        {

            mask = mask4Piece;
        }
        else
        {

            mask = mask9Piece;
        }
        mapImage.sprite = mapSprite[index];
        for (int i = 0; i < mark.Length; i++)
        {
            mark[i].sprite = i == index ? markSprite[0] : markSprite[1];
            mark[i].SetNativeSize();
        }
        for (int i = 0; i < mask.Length; i++)
        {
            // Piece i of a map stays covered while key 'Puzzle{index}-{i}' is 0 or unset, e.g.
            // 'Puzzle3-5' for map 3.
            mask[i].SetActive(PlayerPrefs.GetInt("Puzzle" + index + "-" + i) == 0);
        }
    }
    public void ChangeMap(int value)
    {
        index += value;
        // Wraps around mark.Length, e.g. with 5 markers, going back from 0 lands on 4. mapSprite
        // needs at least as many entries.
        if (index < 0) index = mark.Length - 1;
        if (index > mark.Length - 1) index = 0;
        ShowMap(index);
    }
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            originalPos = Input.mousePosition.x;
        }
        if (Input.GetMouseButtonUp(0))
        {
            // A release more than 50 px right of the press goes back a map, more than 50 px left
            // goes forward, and shorter drags do nothing.
            if (Input.mousePosition.x - originalPos > 50f)
            {
                ChangeMap(-1);
            }
            else if (Input.mousePosition.x - originalPos < -50f)
            {
                ChangeMap(+1);
            }
        }
    }
}
