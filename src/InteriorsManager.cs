/*
 * Keeps static registries, keyed by name, of interiors and of their conversations stored as jagged
 * arrays of string lists. Each manager also keeps name-keyed lists of events to save, and Awake
 * makes the last one Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteriorsManager : MonoBehaviour {
	public class InteriorEvent {
	}

	public static InteriorsManager Instance { get; private set; }
	public static Dictionary<string, InteriorNPC> interiors = new Dictionary<string, InteriorNPC>();
	public static Dictionary<string, List<string>[][]> intConversations = new Dictionary<string, List<string>[][]>();

	public Dictionary<string, List<InteriorEvent>> eventsToSave = new Dictionary<string, List<InteriorEvent>>();

	void Awake() {
		Instance = this;
	}
}
