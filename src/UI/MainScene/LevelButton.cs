/*
 * Configures one level button from DataManager. It picks one of four sprites from whether the
 * level is in hardLevel and what GetStageStatus reports, then places and colours the number label,
 * shows up to three stars and wires the click to EnterLevel. ShowStatus must run before any click,
 * because it sets canClick and isHardLevel, which EnterLevel reads. MapSliced assigns index and
 * then calls it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    internal int index;
    public Image buttonImage;
    public Sprite[] buttonSprite;
    public Text indexText;
    public GameObject[] star;
    public Color[] color;
    bool canClick;
    bool isHardLevel;

    public void ShowStatus()
    {
        buttonImage = GetComponent<Image>();
        isHardLevel = false;
        // This is a linear search: a level is hard if its index appears anywhere in hardLevel.
        for (int i = 0; i < DataManager.hardLevel.Length; i++)
        {
            if (index == DataManager.hardLevel[i])
            {
                isHardLevel = true;
                break;
            }
		}
        // Sprite 1 marks a clickable normal level and sprite 0 a non-clickable one. In test mode
        // every level is clickable and shows sprite 1 whatever its status.
        if (!DataManager.GetStageStatus(index))
        {
			canClick = true;
            buttonImage.sprite = buttonSprite[1];
		} else {
			buttonImage.sprite = buttonSprite[0];
			canClick = false;
			if (DataManager.isTest)
            {
				canClick = true;
				buttonImage.sprite = buttonSprite[1];
            }
        }
        // Hard levels override the sprite with slot 3 (clickable look) or slot 2. They also raise
        // the label to y 17.9 instead of 11.
        if (isHardLevel)
        {
            if (!DataManager.GetStageStatus(index))
            {
                buttonImage.sprite = buttonSprite[3];
            }
            else
            {
                buttonImage.sprite = buttonSprite[2];
                if (DataManager.isTest)
                {
					buttonImage.sprite = buttonSprite[3];
                }
            }
            indexText.GetComponent<RectTransform>().anchoredPosition = new Vector3(- 5.7f, 17.9f, 0);
            indexText.GetComponent<Outline>().effectColor = color[1];
        } else {
			indexText.GetComponent<RectTransform>().anchoredPosition = new Vector3(- 5.9f, 11, 0);
			indexText.GetComponent<Outline>().effectColor = color[0];
        }
        // When the status is true outside test mode, outline colour 2 replaces the colour chosen
        // above.
        if (DataManager.GetStageStatus(index) && !DataManager.isTest)
        {
            indexText.GetComponent<Outline>().effectColor = color[2];
        }
        buttonImage.SetNativeSize();
        indexText.text = index.ToString();
        for (int i = 0; i < 3; i++)
        {
            // Star i shows when i is below the star count. A count of 2 lights stars 0 and 1, and
            // counts above 3 still show three.
            star[i].SetActive(i < DataManager.GetStageStars(index));
		}
        // Clearing the listeners first keeps repeated ShowStatus calls from stacking EnterLevel
        // handlers.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(EnterLevel);
	}

    public void EnterLevel()
    {
        if (!canClick)
        {
            return;
        }
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        DataManager.stage = index;
        if (isHardLevel)
        {
            PanelManager.instance.EnterPanel(PanelType.LevelHard);
        }
        else
        {
            PanelManager.instance.EnterPanel(PanelType.Level);
        }
    }

    /// <summary>
    /// Skips the canClick check, the sound and the hard-level branch, and always opens the normal
    /// level panel.
    /// </summary>
    public void EnterLevelWithoutSound()
    {
		DataManager.stage = index;
		PanelManager.instance.EnterPanel(PanelType.Level);
    }
}
