/*
 * Component that sets itself as the static Instance in Awake; IsActive and IsReported are static
 * and shared by every copy.
 */
using UnityEngine;

public enum WantedNPCStates { }

public class WantedNPC : MonoBehaviour {
	public static WantedNPC Instance { get; private set; }
	public static bool IsActive;
	public static bool IsReported;

	public Story.Event attachedEvent;
	public float SD;
	public bool IN;
	public WantedNPCStates WantedState;

	void Awake() {
		Instance = this;
	}
}
