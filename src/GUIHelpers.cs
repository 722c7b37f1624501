/*
 * Sets a RectTransform's anchored position, measured from its anchors, in one call.
 */
using UnityEngine;

public static class GUIHelpers {
	public static void SetAnchoredPosition(RectTransform rectTransform, Vector2 position) {
		rectTransform.anchoredPosition = position;
	}
}
