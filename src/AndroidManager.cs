using UnityEngine;

/// <summary>
/// Device buttons. On Android the back button arrives as KeyCode.Escape.
/// </summary>
public static class AndroidManager {

	// ボタンが押されたフレームか
	public static bool AndroidButton (KeyCode key) {
		return Input.GetKeyDown (key);
	}
}
