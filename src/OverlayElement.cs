/*
 * Adds itself to the game's overlay elements while enabled and removes itself when disabled.
 */
using UnityEngine;

public class OverlayElement : MonoBehaviour {

	public void OnEnable(){
		Game.Instance.AddOverlayElement(this);
	}

	public void OnDisable(){
		Game.Instance.RemoveOverlayElement(this);
	}

}
