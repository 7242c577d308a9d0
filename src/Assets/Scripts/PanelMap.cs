/*
 * Shows the level-map chooser, one entry per block of 50 levels, with its range label, lock state
 * and star total, and jumps the level list to the chosen block. While it is the top panel it
 * raises two canvases to the UIFront sorting layer, and drops them to Default when paused or
 * exited.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelMap : PanelBase {

    public Canvas topUICanvas;
    public Canvas exitCanvas;
    public Text[] levelText;
    public GameObject[] lockImage;
    public GameObject[] goText;
    public Text[] starText;
    public Image[] mapImage;
    public LevelButtonManager levelButtonManager;
    /// <summary>
    /// Levels per block; every range, lock check, star sum and jump below is derived from it.
    /// </summary>
    int count = 50;

    public override void OnEnter()
    {
        gameObject.SetActive(true);
        topUICanvas.sortingLayerName = "UIFront";
        exitCanvas.sortingLayerName = "UIFront";
        ShowMap();
    }

    public override void OnExit()
    {
        gameObject.SetActive(false);
        topUICanvas.sortingLayerName = "Default";
        exitCanvas.sortingLayerName = "Default";
    }

    public override void OnPause()
    {
        topUICanvas.sortingLayerName = "Default";
        exitCanvas.sortingLayerName = "Default";
    }

    public override void OnResume()
    {
        topUICanvas.sortingLayerName = "UIFront";
        exitCanvas.sortingLayerName = "UIFront";
    }

    public void ShowMap()
    {
        for (int i = 0; i < levelText.Length; i++)
        {
            // Entry i covers levels i*50+1 to (i+1)*50, so i=2 gives "101-150".
            levelText[i].text = (i * count + 1) + "-" + ((i + 1) * count);
        }

        for (int i = 0; i < lockImage.Length; i++)
        {
            // A block's state comes from its first level alone. When GetStageStatus is true, the
            // lock shows, the go text hides, the image drops to half alpha and its button is
            // disabled.
            lockImage[i].SetActive(DataManager.GetStageStatus(i * count + 1));
            goText[i].SetActive(!DataManager.GetStageStatus(i * count + 1));
            mapImage[i].color = new Color(1, 1, 1, (DataManager.GetStageStatus(i * count + 1) ? 0.5f : 1));
            mapImage[i].GetComponent<Button>().enabled = !DataManager.GetStageStatus(i * count + 1);
        }

        for (int i = 0; i < starText.Length; i++)
        {
            int star = 0;
            for (int j = i * count + 1; j <= (i + 1) * count; j++)
            {
                star += DataManager.GetStageStars(j);
            }
            // The maximum is 3 stars per level, so 150 per block.
            starText[i].text = star + "/" + (3 * count);
        }
    }

    public void MoveMap(int index)
    {
        // Index 2 moves to level 104, the fourth level of the block that starts at 101, and then
        // the map closes.
        levelButtonManager.MoveMapFast(index * count + 4);
        Exit();
    }

    public void Exit()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.ExitPanel();
    }
}
