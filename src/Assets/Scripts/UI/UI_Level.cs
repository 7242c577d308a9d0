/*
 * Copies DataManager.stage into the label when Initialize runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Level : MonoBehaviour
{
    public Text text;

    public void Initialize()
    {
        text.text = DataManager.stage.ToString();
    }
}
