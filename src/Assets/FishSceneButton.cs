/*
 * Switches the fish scene's two tabs, each showing slot 0 or slot 1. The selected tab gets
 * buttonSprite[0] with its text raised to y 1.7, and the other gets buttonSprite[1] with its text
 * at y -5. Back leaves through SceneManager.LoadScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishSceneButton : MonoBehaviour {

    public Image[] buttonImage;
    public GameObject[] buttonText;
    public Sprite[] buttonSprite;
    public GameObject[] slot;
    private void Start()
    {
        slot[0].SetActive(false);
        slot[1].SetActive(true);
        buttonImage[0].sprite = buttonSprite[1];
        // SetNativeSize makes each button take the size of the sprite it now shows.
        buttonImage[0].SetNativeSize();
        buttonText[0].transform.localPosition = new Vector3(-1.7f, -5, 0);
        buttonImage[1].sprite = buttonSprite[0];
        buttonImage[1].SetNativeSize();
        buttonText[1].transform.localPosition = new Vector3(-1.7f, 1.7f, 0);
    }
    public void Back()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Fish, SceneType.Level);
    }

    public void FishButton()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        slot[0].SetActive(true);
        slot[1].SetActive(false);
        buttonImage[0].sprite = buttonSprite[0];
        buttonImage[0].SetNativeSize();
        buttonText[0].transform.localPosition = new Vector3(-1.7f, 1.7f, 0);
        buttonImage[1].sprite = buttonSprite[1];
        buttonImage[1].SetNativeSize();
        buttonText[1].transform.localPosition = new Vector3(-1.7f, -5, 0);
    }
    public void FoodButton()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        slot[0].SetActive(false);
        slot[1].SetActive(true);
        buttonImage[0].sprite = buttonSprite[1];
        buttonImage[0].SetNativeSize();
        buttonText[0].transform.localPosition = new Vector3(-1.7f, -5, 0);
        buttonImage[1].sprite = buttonSprite[0];
        buttonImage[1].SetNativeSize();
        buttonText[1].transform.localPosition = new Vector3(-1.7f, 1.7f, 0);
    }
}
