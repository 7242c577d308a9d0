/*
 * Draws an integer with one Image per digit, using sprites indexed by digit value, and lays the
 * digits out in a row. ShowNumberValue sets the sprites first because SetNativeSize changes each
 * image's width, and SetPos then reads those widths to place the digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowNumber : MonoBehaviour {
    public Image[] numImage;
    public Sprite[] numSprite;
    public float interval;
    public NumAlignmnet numAlignmnet;
    public void ShowNumberValue(int value)
    {
        SetValue(value);
        SetPos(value);
    }
    void SetValue(int value)
    {
        // numImage needs at least this many entries, and numSprite must hold the digit sprites
        // ordered 0 to 9.
        int digitCount = value.ToString().Length;
        for (int i = 0; i < numImage.Length; i++)
        {
            numImage[i].gameObject.SetActive(i < digitCount);
            if (i < digitCount)
            {
                // This extracts digit i from the left; for 472 with i=1, 472 % 100 = 72, 72 / 10 =
                // 7.2, and the cast gives 7.
                numImage[i].sprite = numSprite[(int)(value % Mathf.Pow(10, digitCount - i) / Mathf.Pow(10, digitCount - i - 1))];
                numImage[i].SetNativeSize();
            }
        }
    }
    void SetPos(int value)
    {
        int digitCount = value.ToString().Length;
        float width = 0 ;
        // The total width is the digit widths plus the gaps; digits 40, 30 and 40 wide with
        // interval 5 give 10 + 110 = 120.
        width += interval * (digitCount - 1);
        for (int i = 0; i < digitCount; i++)
        {
            width +=  numImage[i].GetComponent<RectTransform>().sizeDelta.x;
        }
        float posX;
        switch (numAlignmnet)
        {
            case NumAlignmnet.Mid:
                // posX starts at the first digit's center. For Mid with width 120 and a 40-wide
                // first digit, it is -60 + 20 = -40, which centers the row on zero. Left starts
                // the row at zero, and Right ends it at zero.
                posX = -width / 2 + numImage[0].GetComponent<RectTransform>().sizeDelta.x / 2;
                break;
            case NumAlignmnet.Left:
                posX = numImage[0].GetComponent<RectTransform>().sizeDelta.x / 2;
                break;
            case NumAlignmnet.Right:
                posX = -width + numImage[0].GetComponent<RectTransform>().sizeDelta.x / 2;
                break;
            default:
                posX = -width / 2 + numImage[0].GetComponent<RectTransform>().sizeDelta.x / 2;
                break;
        }
        for (int i = 0; i < digitCount; i++)
        {
            // Each step moves from center to center by half the previous width, half the current
            // width and the gap. In the example, the 30-wide second digit lands at -40 + 5 + 35 =
            // 0.
            posX += i > 0 ? interval + (numImage[i - 1].GetComponent<RectTransform>().sizeDelta.x + numImage[i].GetComponent<RectTransform>().sizeDelta.x) / 2 : 0;
            numImage[i].transform.localPosition = new Vector3(posX, 0f, 0f);
        }
    }
}
