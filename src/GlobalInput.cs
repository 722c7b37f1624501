/*
 * Passes straight through to Input.GetKey for held keys and Input.GetKeyDown for keys pressed this
 * frame.
 */
using UnityEngine;

public static class GlobalInput {
	public static bool GetKey(KeyCode key) {
		return Input.GetKey(key);
	}

	public static bool GetKeyDown(KeyCode key) {
		return Input.GetKeyDown(key);
	}
}
