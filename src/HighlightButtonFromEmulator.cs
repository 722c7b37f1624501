/*
 * Each frame, selects this object in the EventSystem while the emulated cursor lies inside its
 * rectangle. RestartCoroutine stops any running loop first, so only one loop runs per component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class HighlightButtonFromEmulator : MonoBehaviour {
	public void RestartCoroutine() {
		StopAllCoroutines();
		StartCoroutine(Highlight());
	}

	IEnumerator Highlight() {
		while (true) {
			if (RectTransformUtility.RectangleContainsScreenPoint((RectTransform)transform, MouseEmulatorScript.instance.cursor.transform.position))
				EventSystem.current.SetSelectedGameObject(gameObject);
			yield return null;
		}
	}
}
