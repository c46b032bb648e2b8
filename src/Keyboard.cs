/*
 * Each member passes straight through to Unity's Input, giving the key-state queries one static
 * entry point.
 */
using UnityEngine;

public static class Keyboard {
	public static bool AnyKeyDown { get { return Input.anyKeyDown; } }
	public static bool AnyKeyPressed { get { return Input.anyKey; } }

	public static bool GetKey(KeyCode key) { return Input.GetKey(key); }
	public static bool GetKeyDown(KeyCode key) {return Input.GetKeyDown(key); }
	public static bool GetKeyUp(KeyCode key) {return Input.GetKeyUp(key); }
}
