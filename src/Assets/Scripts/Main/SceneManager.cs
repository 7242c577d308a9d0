/*
 * Switches between four screen groups (main, level, play, fish) by activating and deactivating
 * their objects. The first object of each group carries its Canvas and shows which screen is up.
 * LoadScene records the target screen and runs a coroutine that hides the source group and shows
 * the target group. The coroutine then raises the target canvas and, for the level screen, calls
 * LevelButtonManager.Next to open its start-up panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : MonoBehaviour {
    public static SceneManager instance;

    public GameObject[] mainGo;
    public GameObject[] levelGo;
    public GameObject[] playGo;
    public GameObject[] fishGo;
    internal SceneType nowScene;
    private void Awake() {
        instance = this;
        SetSecneType();
    }

    /// <summary>
    /// Groups are checked in order, so a later active group overrides an earlier one. If the level
    /// group is showing at start, its Next also runs here.
    /// </summary>
    private void SetSecneType() {
        if (mainGo[0].activeSelf) {
            nowScene = SceneType.Main;
        }
        if (levelGo[0].activeSelf) {
            nowScene = SceneType.Level;
            levelGo[1].GetComponent<LevelButtonManager>().Next();
        }
        if (playGo[0].activeSelf) {
            nowScene = SceneType.Play;
        }
        if (fishGo[0].activeSelf) {
            nowScene = SceneType.Fish;
        }
    }

    public void LoadScene(SceneType fromScene, SceneType toScene) {
        // nowScene changes at once, before the coroutine has swapped the objects.
        nowScene = toScene;
        StartCoroutine(OnLoadScene(fromScene, toScene));
    }

    private IEnumerator OnLoadScene(SceneType fromScene, SceneType toScene) {
        PanelManager.instance.OnLoadScene();
        switch (fromScene) {
            case SceneType.Main:
                for (int i = 0; i < mainGo.Length; i++) {
                    mainGo[i].SetActive(false);
                }
                break;
            case SceneType.Level:
                for (int i = 0; i < levelGo.Length; i++) {
                    levelGo[i].SetActive(false);
                }
                break;
            case SceneType.Play:
                for (int i = 0; i < playGo.Length; i++) {
                    playGo[i].SetActive(false);
                }
                // Play data is reset when the play group is hidden, and initialized again only
                // after it is shown.
                GameManager.instance.ResetData();
                break;
            case SceneType.Fish:
                for (int i = 0; i < fishGo.Length; i++) {
                    fishGo[i].SetActive(false);
                }
                break;
            default:break;
        }

        switch (toScene) {
            case SceneType.Main:
                for (int i = 0; i < mainGo.Length; i++) {
                    mainGo[i].SetActive(true);
                }
                break;
            case SceneType.Level:
                for (int i = 0; i < levelGo.Length; i++) {
                    levelGo[i].SetActive(true);
                }
                // Waits to the end of the frame after activating the level group, before the
                // canvas ordering and the call to Next below.
                yield return new WaitForEndOfFrame();
                break;
            case SceneType.Play:
                for (int i = 0; i < playGo.Length; i++) {
                    playGo[i].SetActive(true);
                }
                GameManager.instance.Initialize();
                break;
            case SceneType.Fish:
                for (int i = 0; i < fishGo.Length; i++) {
                    fishGo[i].SetActive(true);
                }
                break;
            default:break;
        }

        // The target group's canvas gets sort order 1 and every other group's canvas gets -3.
        mainGo[0].GetComponent<Canvas>().sortingOrder = toScene == SceneType.Main ? 1 : -3;
        levelGo[0].GetComponent<Canvas>().sortingOrder = toScene == SceneType.Level ? 1 : -3;
        playGo[0].GetComponent<Canvas>().sortingOrder = toScene == SceneType.Play ? 1 : -3;
        fishGo[0].GetComponent<Canvas>().sortingOrder = toScene == SceneType.Fish ? 1 : -3;

        switch (toScene) {
            case SceneType.Main:
                break;
            case SceneType.Level:
                levelGo[1].GetComponent<LevelButtonManager>().Next();

                break;
            case SceneType.Play:
                break;
            default:break;
        }

        // The rate panel opens the first time the player goes from the fish screen to the level
        // screen. GetInt returns 0 for a missing key, and storing 1 stops the panel from opening
        // again.
        if (fromScene == SceneType.Fish && toScene == SceneType.Level && PlayerPrefs.GetInt("RateInLevel7") == 0) {
            PlayerPrefs.SetInt("RateInLevel7", 1);
            PanelManager.instance.EnterPanel(PanelType.Rate);
        }

    }

}
