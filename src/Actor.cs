/*
 * Holds an actor's index and a fixed speech-bubble anchor, which GetBubbleAnchor returns
 * unchanged.
 */
using UnityEngine;

public class Actor : MonoBehaviour {
	public int actorIndex;
	public Vector3 bubbleAnchor;

	public Vector3 GetBubbleAnchor() {
		return bubbleAnchor;
	}
}
