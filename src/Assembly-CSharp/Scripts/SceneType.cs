/*
 * Four scene kinds; the tool panels check SceneManager.instance.nowScene against Level.
 */
using UnityEngine;

public enum SceneType {
	Main,
	Level,
	Play,
	Fish,
}
