using UnityEngine;

public class HighlightButtonFromEmulator : MonoBehaviour {
	public void RestartCoroutine() {
	}
}
