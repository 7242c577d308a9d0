/*
 * Singleton hub through which game code reaches the play screen's UI widgets. It starts and resets
 * the widgets as a set and forwards score, card and combo changes to the matching widget.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIManager : MonoBehaviour {
    public static GameUIManager instance;

    public GameObject eventSystem;
    public UI_CardTarget cardTarget;
    public UI_ScoreTarget scoreTarget;
    public UI_CurrentScore currentScore;
    public UI_StarSlider starSlider;
    public UI_BossCardCount bossCardCount;
    public UI_HandCardCount handCardCount;
    public UI_SaveArea saveArea;
    public UI_ToolInPlay toolInPlay;
    public UI_UnDoButton unDoButton;
    public UI_Combo combo;
    public UI_Level level;
    
    private void Awake() {
        instance = this;
    }

    /// <summary>
    /// Turns touch input for the whole UI on or off by toggling the event system object.
    /// </summary>
    public void CanTouchUI(bool can) {
        eventSystem.SetActive(can);
    }

    /// <summary>
    /// Reads the level targets from GameManager, so they must be set first. The card target sets
    /// itself up in a coroutine run on this object. Boss count, hand count and combo are not
    /// touched here, only in ResetData.
    /// </summary>
    public void Initialize() {
        StartCoroutine(cardTarget.Initialize(GameManager.instance.targetCombo, GameManager.instance.targetCard));
        scoreTarget.Initialize(GameManager.instance.targetScore);
        currentScore.Initialize();
        starSlider.Initialize();
        saveArea.Initialize();
        toolInPlay.Initialize();
        unDoButton.Initialize();
        level.Initialize();
    }
    public void ResetData() {
        cardTarget.ResetData();
        scoreTarget.ResetData();
        currentScore.ResetData();
        starSlider.ResetData();
        bossCardCount.ResetData();
        handCardCount.ResetData();
        saveArea.ResetData();
        toolInPlay.ResetData();
        unDoButton.ResetData();
        combo.ResetData();
    }

    public void ShowBossCardCount(int count) {
        bossCardCount.ShowBossCount(count);
    }

    public void ShowHandCardCount(int count) {
        handCardCount.ShowHandCount(count);
    }

    /// <summary>
    /// The score target counts as met once the score reaches it: with a target of 5000, a score of
    /// 5000 marks it complete.
    /// </summary>
    public void ChangeScore(int scoreValue) {
        currentScore.ChangeScore(scoreValue);
        scoreTarget.TargetComplete(scoreValue >= GameManager.instance.targetScore);
        starSlider.ShowSlider(scoreValue);
    }

    public void ShowTargetCard(int index,bool isShow) {
        cardTarget.ShowMark(index, isShow);
    }

    public void ShowBlueCard(int index,bool isShow) {
        cardTarget.ShowBlue(index, isShow);
    }

    public void ShowTargetCombo() {
        cardTarget.ShowTargetCombo();
    }

    public void ShowCurrentCombo(int value,bool canBonus) {
        combo.ShowCombo(value,canBonus);
    }
}
