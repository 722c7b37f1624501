/*
 * Component whose GetWalkerToSave captures its attached event, current position, stay duration and
 * state in a save record; WalkerNPCStates declares no named members.
 */
using UnityEngine;

public enum WalkerNPCStates { }

public class WalkerNPC : MonoBehaviour {
	public Story.Event attachedEvent;
	public float stayDuration;
	public WalkerNPCStates state;

	public InGameSaveManager.WalkerToSave GetWalkerToSave() {
		return new InGameSaveManager.WalkerToSave() { ETS = InGameSaveManager.GetEventToSave(attachedEvent), position = transform.position, stayDuration = stayDuration, state = state };
	}
}
