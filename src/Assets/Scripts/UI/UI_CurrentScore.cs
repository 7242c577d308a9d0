/*
 * Shows the score on a ShowNumber display, clamped to 0 through 99999, so 120000 shows 99999 and
 * -5 shows 0.
 */
using UnityEngine;

public class UI_CurrentScore : MonoBehaviour
{
    public ShowNumber scoreNum;

    public void Initialize()
    {
        scoreNum.ShowNumberValue(0);
    }

    //change score
    public void ChangeScore(int score)
    {
        if (score < 0)
        {
            score = 0;
        }

        if (score > 99999)
        {
            score = 99999;
        }

        scoreNum.ShowNumberValue(score);
    }

    //reset data
    public void ResetData()
    {
        scoreNum.ShowNumberValue(0);
    }
}
