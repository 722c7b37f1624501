/*
 * Shows an emulated cursor image; SetCursor picks the sprite with the matching name and stores the
 * hotspot.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MouseEmulatorScript : MonoBehaviour {
	public static MouseEmulatorScript instance;

	public Image cursor;
	public Sprite[] sprites;
	public Vector2 hotspot;

	void Awake() {
		instance = this;
	}

	public void SetCursor(string cursorName, Vector2 hotspot) {
		// Array.Find returns null when no sprite has that name, which leaves the image without a
		// sprite.
		cursor.sprite = Array.Find(sprites, s => s.name == cursorName);
		this.hotspot = hotspot;
	}
}
