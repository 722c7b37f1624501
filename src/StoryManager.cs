/*
 * Holds the lists of active events, walkers, wait events and reusable objects that are kept for
 * saving, and starts special events. Awake hands this manager to InGameSaveManager.SM, so that
 * link exists only once the component has woken. StartPreacherEvent creates the event's actor
 * through Game.Instance.people, links it to the event and records the pair as a special event.
 * StartFindEvent records its event paired with an empty actor record.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoryManager : MonoBehaviour {
	public bool testPayWall = false;
	public List<Story.Event> ActiveEventsToSave = new List<Story.Event>();
	public List<GameObject> reusable = new List<GameObject>();
	public List<WalkerNPC> ActiveWalkersToSave = new List<WalkerNPC>();
	public List<WaitNPC> ActiveWaitEventsToSave = new List<WaitNPC>();

	void Awake() {
		InGameSaveManager.SM = this;
	}

	// Special events register themselves with the save manager, which clears them before restarting them on load.
	public GameObject StartPreacherEvent(Story.Event storyEvent) {
		ActorDefinition definition = new ActorDefinition() { name = storyEvent.actor };
		GameObject GO = Game.Instance.people.GetPerson(definition);
		// Code holding the event can now reach the person created for it.
		storyEvent.component = GO;
		// The actor is saved with the passing flag false, default spectator and driver data, and
		// InGameSaveManager.actorIndex as read at this moment.
		InGameSaveManager.specialEvents.Add(new InGameSaveManager.PersonEvent(new InGameSaveManager.ActorToSaveStruct(GO, GO.transform, definition, InGameSaveManager.actorIndex, new InGameSaveManager.PassingNPCToSave(false), new InGameSaveManager.SpectatorNPCToSave(), new InGameSaveManager.DriverNPCToSave()), InGameSaveManager.GetEventToSave(storyEvent)));
		return GO;
	}

	public void StartFindEvent(Story.Event storyEvent) {
		InGameSaveManager.specialEvents.Add(new InGameSaveManager.PersonEvent(new InGameSaveManager.ActorToSaveStruct(), InGameSaveManager.GetEventToSave(storyEvent)));
	}
}
