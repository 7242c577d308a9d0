/*
 * Lays out one page of level buttons. It numbers the child LevelButtons from index and
 * buttonCount, hides those past LevelButtonManager.levelCount and refreshes each one. It also
 * moves the shared light marker onto the highest level whose status is false. ChangeButton pages
 * by shifting index and rebuilding.
 */
using DG.Tweening;
using UnityEngine;

public class MapSliced : MonoBehaviour
{
    LevelButton[] levelButton;
    public int index;
    public int buttonCount;
    public GameObject light;
    public GameObject[] ani;
    bool isFirst = true;

    void OnEnable()
    {
        SetLevelButton();
    }

    public void SetLevelButton()
    {
        // Scans down from the last level. firstCanClick becomes the highest level whose status is
        // false, or stays 1 if every level reports true.
        var firstCanClick = 1;
        for (int i = LevelButtonManager.levelCount; i > 0; i--)
        {
            if (!DataManager.GetStageStatus(i))
            {
                firstCanClick = i;
                break;
            }
        }
        levelButton = GetComponentsInChildren<LevelButton>(true);
        for (int i = 0; i < levelButton.Length; i++)
        {
            // Pages are 91 levels apart: with index 1 and buttonCount 0, child 0 becomes level 92.
            levelButton[i].index = index * 91 + buttonCount + i + 1;
			levelButton[i].gameObject.SetActive(levelButton[i].index <= LevelButtonManager.levelCount);
            // Negative numbers are clamped after the visibility test, so such buttons stay active
            // as level 0.
            if (levelButton[i].index < 0)
            {
                levelButton[i].index = 0;
            }
			levelButton[i].ShowStatus();
            if (levelButton[i].index == firstCanClick)
            {
                // On the first layout only, the light is parked on the previous button, so the
                // tween below slides it from there onto the target.
                if (isFirst)
                {
                    isFirst = false;
                    if (i > 0)
                    {
                        light.transform.SetParent(levelButton[i - 1].transform);
                        light.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                    } else {
                        light.transform.SetParent(levelButton[i].transform);
                        light.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                    }
                }
                light.SetActive(true);
                // SetParent keeps the world position, so the anchoredPosition tween moves the
                // light from its old spot to the button centre after 0.8 s. Its first child effect
                // turns on when the tween finishes.
                light.transform.SetParent(levelButton[i].transform);
                light.transform.localScale = Vector3.one;
                GameObject effect = light.transform.GetChild(0).gameObject;
                effect.SetActive(false);
                light.GetComponent<RectTransform>().
                DOAnchorPos(Vector3.zero, 1).SetDelay(0.8f).OnComplete(() =>
                {
                    effect.SetActive(true);
                })
                .Play();
            } else if (light.transform.parent == levelButton[i].transform)
            {
				light.SetActive(false);
            }
        }
    }

    public void ChangeButton(int x)
    {
        index += x;
        SetLevelButton();
        for (int i = 0; i < ani.Length; i++)
        {
            // The ani objects show after a page step of any size other than -1.
            ani[i].SetActive(x != -1);
        }
    }
}
