/*
 * Component whose GetEventToSave packs its attached event and time into an InGameSaveManager save
 * record.
 */
using UnityEngine;

public class WaitNPC : MonoBehaviour {
	public Story.Event attachedEvent;
	public int time;

	public InGameSaveManager.WaitEventSave GetEventToSave() {
		return new InGameSaveManager.WaitEventSave() { ETS = InGameSaveManager.GetEventToSave(attachedEvent), time = time };
	}
}
