/*
 * Swaps this sprite renderer's image for the sprite array entry at the given index.
 */
using UnityEngine;

public class FallPuzzle : MonoBehaviour {
    public Sprite[] sprite;

    public void ShowPuzzle(int index) {
        GetComponent<SpriteRenderer>().sprite = sprite[index];
    }
}
