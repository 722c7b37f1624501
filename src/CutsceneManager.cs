/*
 * Keeps a static flag for whether a cutscene is running, which ForceQuit clears.
 */
using UnityEngine;

public class CutsceneManager : MonoBehaviour {
	public static bool IsActive;

	public void ForceQuit() {
		IsActive = false;
	}
}
