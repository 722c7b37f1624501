/*
 * Saves a running game as one serialized snapshot, restores it, prunes old save files and mirrors
 * profile files to the platform's cloud saves. Saving copies live story, traffic, actor, notebook
 * and global state into static staging fields, and the StructToSave constructor collects them into
 * DataToSave, which goes to a zip archive of JSON or, for non-full saves, to an in-memory list.
 * Loading reads the archive back into DataToSave and pushes its values into game singletons; the
 * public Load* methods read it afterwards. Cloud synchronization runs as coroutines that order
 * themselves by polling shared flags and the downloaded description list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Ionic.Zip;
using TelteVel;
using TelteVel.Interface;
using System.Collections;
using People;

public static class InGameSaveManager {
	
	public static bool SaveToLoad = true;
	/// <summary>
	/// Story manager whose ActiveEventsToSave and reusable collections SaveGameOnDemand walks; it
	/// must be assigned before any save.
	/// </summary>
	public static StoryManager SM;

	/// <summary>
	/// True from the end of LoadGameOnDemand until the next ClearAutoSaveData call.
	/// </summary>
	public static bool tryToLoad = false;
	public static bool eventPausedTime;
	public static bool intercomIsOn;

	/// <summary>
	/// Profile folder: GetTimeFromProfileInfo with no argument reads ProfileInfo.json inside it,
	/// and SwitchGameOver and SaveDataToFile pass it as the profile path for cloud updates.
	/// </summary>
	public static string choosenProfilePath;
	/// <summary>
	/// Folder of day saves scanned by ClearSavedGamesUntillDay and GetLastSavedDay; the day is read
	/// as two digits after an 11-character prefix of each file name.
	/// </summary>
	public static string profileDaySavesPath;
	/// <summary>
	/// Folder of in-day saves that SaveDataToFile writes into and the pruning and lookup methods
	/// scan; every file in it must follow the in-day naming, because day and time are cut from
	/// fixed positions in the name.
	/// </summary>
	public static string profileInDaySavesPath;
	/// <summary>
	/// Profile info whose GameOver flag is written back through ProfileChooser.WriteToProfileInfo
	/// on each full save and in SwitchGameOver.
	/// </summary>
	public static ProfileChooser.ProfileInfoStruct profileStruct;

	/// <summary>
	/// Formatted as two digits into the save folder names that GetSaveFolder and LoadGameSaveResult
	/// match, so 18 gives the suffix 18 and changing it changes which folders those methods
	/// recognise.
	/// </summary>
	private const int SAVE_GAME_VERSION = 18;

	/// <summary>
	/// Player position captured by SaveGameOnDemand and read by the StructToSave constructor as
	/// PTP.
	/// </summary>
	public static Vector3 playerTransformPosition;

	/// <summary>
	/// Staging list of active story NPC events, rebuilt on each save and refilled from AE on load;
	/// reusableNPCEvents below works the same way with RE.
	/// </summary>
	private static List<NPCEventToSave> activeNPCEvents = new List<NPCEventToSave>();

	private static List<NPCEventToSave> reusableNPCEvents = new List<NPCEventToSave>();

	/// <summary>
	/// Numbers of finished events: copied into DE on save, restored from it on load, and consulted
	/// by LoadSpecialEvent to decide which special events to restart.
	/// </summary>
	public static List<int> doneEvents = new List<int>();

	/// <summary>
	/// Live special events; SaveSpecialEvent turns them into the GameObject-free records in
	/// specialEventsToSave, which the snapshot copies as SETS.
	/// </summary>
	public static List<PersonEvent> specialEvents = new List<PersonEvent>();

	public static List<PersoneEventWithoutGameObject> specialEventsToSave = new List<PersoneEventWithoutGameObject>();

	private static float gameTime;

	private static float elapsedTime;

	/// <summary>
	/// Stays 2 until a save copies Globals.CurrentDay into it; it also names the save file and
	/// drives pruning after a write.
	/// </summary>
	private static int currentDay = 2;

	/// <summary>
	/// Staging copies of Globals.Goals and Globals.Tickets, updated by key on each save and never
	/// cleared, so a key once seen keeps its last value here.
	/// </summary>
	private static Dictionary<string, int> Goals = new Dictionary<string, int>();

	private static Dictionary<string, int> Tickets = new Dictionary<string, int>();

	private static int ticketsRequired = 0;

	private static int ticketsIssued = 0;

	private static int unseenCount = 0;

	/// <summary>
	/// Staging copy of notebook tabs; SaveGoals clears it and rebuilds it from Notebook.entries,
	/// replacing these three empty tabs.
	/// </summary>
	private static Dictionary<Notebook.Tabs, List<Notebook.Entry>> entries = new Dictionary<Notebook.Tabs, List<Notebook.Entry>>() {
		{ Notebook.Tabs.APB, new List<Notebook.Entry>() },
		{ Notebook.Tabs.Notes, new List<Notebook.Entry>() },
		{ Notebook.Tabs.Story, new List<Notebook.Entry>() }
	};

	/// <summary>
	/// Receives fresh copies of the Globals variable dictionaries on every save and is serialized
	/// as SDTS.
	/// </summary>
	private static Globals.SavedData StandardDataToSave = new Globals.SavedData();

	private static Stats stats = new Stats();

	/// <summary>
	/// Per-slot parking records keyed by traffic slot number; SaveParking overwrites existing keys
	/// and only ClearAutoSaveData empties it.
	/// </summary>
	public static Dictionary<int, parkedCar> slots = new Dictionary<int, parkedCar>();

	/// <summary>
	/// Registry of live actors keyed by the index AddActor picked; entries whose GameObject was
	/// destroyed are pruned during SaveActors.
	/// </summary>
	public static Dictionary<int, ActorToSaveStruct> actors = new Dictionary<int, ActorToSaveStruct>();

	/// <summary>
	/// GameObject-free copy of the actor registry, rebuilt by SaveActors and copied into ATS.
	/// </summary>
	private static Dictionary<int, ActorToSaveStructWithoutGameObject> actorsToSave = new Dictionary<int, ActorToSaveStructWithoutGameObject>();

	/// <summary>
	/// Next candidate index for AddActor; starting at 1 keeps 0 free, and RemoveActor ignores 0.
	/// </summary>
	public static int actorIndex = 1;
	
	/// <summary>
	/// Snapshots kept in memory by non-full saves; SaveGameFromDumpScene writes only the newest to
	/// disk and drops the rest.
	/// </summary>
	public static List<StructToSave> sceneDump = null;

	/// <summary>
	/// The single snapshot shared by save and load: the StructToSave constructor fills it when
	/// saving, LoadDataFromFile replaces it when loading, and each Load* method reads from it.
	/// </summary>
	public static StructToSave DataToSave;

	/// <summary>
	/// Event types whose approach makes ForceSave start an automatic save.
	/// </summary>
	public static List<Story.EventTypes> eventsForcingSave = new List<Story.EventTypes>(){
		Story.EventTypes.Shoplifter,
		Story.EventTypes.Robbery,
		Story.EventTypes.CarThief,
		Story.EventTypes.RadioThief,
		Story.EventTypes.Tagger,
		Story.EventTypes.Fire
	};

	/// <summary>
	/// Events already auto-saved for, as number and time pairs; NameTime is a struct, so
	/// List.Contains compares both fields and a second call for the same event doesn't save again.
	/// </summary>
	public static List<NameTime> eventsForcedSave = new List<NameTime>();

	/// <summary>
	/// _blockSaves is exposed through blockSaves, while blockSaveInfo is what the snapshot stores
	/// as SB; loading sets both from SB.
	/// </summary>
	private static bool _blockSaves = false;
	public static bool blockSaveInfo = false;

	/// <summary>
	/// Live timer events and their NPCs; the snapshot stores the events as TE and each NPC's time
	/// as TT, in list order.
	/// </summary>
	public static List<Story.Event> timerEvents = new List<Story.Event>();
	public static List<TimerNPC> timerNPCs = new List<TimerNPC>();

	/// <summary>
	/// Timer data kept from the last load until GetTimerEventFromLoad and GetTimerTimeFromLoad hand
	/// it out; null when no load has set it.
	/// </summary>
	private static List<EventToSave> timerEventsToLoad = null;
	private static List<int> timerTimesToLoad = null;

	/// <summary>
	/// Selects what updateSaveAndProfileInfoOnCloud does with a save file's cloud copy.
	/// </summary>
	public enum CloudChangeMode : int { Delete, Add, Modificate }
	/// <summary>
	/// Cars reserved by events, stored once per car and slot pair because CarSlot compares by
	/// value; serialized as SEC.
	/// </summary>
	private static List<CarSlot> SpecificEventCars = new List<CarSlot>();

	/// <summary>
	/// When true at snapshot time, the StructToSave constructor serializes WholeFire; otherwise
	/// FireStructur stays default.
	/// </summary>
	public static bool isThereFireToSave = false;
	public static Fire WholeFire;

	public static bool blockSaves { get {return _blockSaves;} set{ _blockSaves = value; }}

	public static void SwitchGameOver(bool value) {
		// Records game over in the profile info and, when entering game over, removes the newest
		// in-day save. The cloud delete runs before File.Delete because CreateSaveDescForSave
		// returns null once the file is gone; GetLastAutoSave rescans the folder on each of its
		// three calls.
		profileStruct.GameOver = value;
		ProfileChooser.WriteToProfileInfo(profileStruct.GameOver, DateTime.Now);
		if (value && GetLastAutoSave("NO") != null) {
			updateSaveAndProfileInfoOnCloud(CloudChangeMode.Delete, new FileInfo(choosenProfilePath), GetLastAutoSave("NO"));
			File.Delete(GetLastAutoSave("NO").FullName);
		}
	}
	
	//This function saves whole game
	public static void SaveGameOnDemand(string path = "", bool fullSave = true) {

		// Only a full save shows the animated saving label.
		if (fullSave) {
			Menus.Instance.StartCoroutine(SavingText());
		}

		SaveToLoad = true;
		Debug.Log(Globals.CurrentDay+" "+Game.CurrentGameTime());
		// Staging lists start empty so the snapshot holds only what is live at this moment.
		activeNPCEvents.Clear();
		reusableNPCEvents.Clear();
		currentDay = Globals.CurrentDay;
		gameTime = Game.Instance.GameTimeToSave;
		elapsedTime = Game.Instance.ElapsedTimeToSave;
		// An active event is staged when its NPC isn't marked dontSave and the event day is 0 or
		// today; with currentDay 3, day 3 and day 0 events are kept and a day 4 event is skipped.
		foreach(Story.Event SE in SM.ActiveEventsToSave) {

			if (!SE.component.GetComponent<StoryNPC>().dontSave) {
				if (SE.day == 0 || SE.day == currentDay) {
					activeNPCEvents.Add(new NPCEventToSave(GetEventToSave(SE), GetStoryNPCToSave(SE.component.GetComponent<StoryNPC>()), GetBehaviourTreeToSave(SE.component.GetComponent<StoryNPC>().tree)));
				}
			}
		}

		// Reusable NPCs are filtered only by dontSave here; the StructToSave constructor applies
		// the day-0-or-today rule to both lists afterwards.
		foreach (GameObject SE in SM.reusable) {
			if (!SE.GetComponent<StoryNPC>().dontSave) {
				reusableNPCEvents.Add(new NPCEventToSave(GetEventToSave(SE.GetComponent<StoryNPC>().AttachedEvent), GetStoryNPCToSave(SE.GetComponent<StoryNPC>()), GetBehaviourTreeToSave(SE.GetComponent<StoryNPC>().tree)));
			}
		}

		playerTransformPosition = Game.PlayerTransform.position;

		// These steps fill the static staging fields that the StructToSave constructor reads next,
		// so they must run before it.
		SaveGoals();
		SaveTickets();
		SaveParking();
		SaveActors();
		BasicSaveFromBeatCop();
		SaveSpecialEvent();

		// Takes the snapshot; besides staged values, the constructor reads walkers, wait events,
		// interiors, fire, helicopter times and wanted NPC state directly from the game.
		DataToSave = new StructToSave(true);

		// The profile info is written before SaveDataToFile, whose cloud update builds a
		// description from the profile info's last save time; non-full saves go to sceneDump
		// instead.
		if (fullSave) {
			ProfileChooser.WriteToProfileInfo(profileStruct.GameOver, DateTime.Now);
			SaveDataToFile(path);
		} else {
			SaveDataToRAM();
		}

	}

	//This function just returns text that goes over map while saving
	public static IEnumerator SavingText() {
		// Shows the label for about 1.2 seconds of frame time: nr counts elapsed tenths of a
		// second, so the loop ends once it reaches 12, and nr % 4 picks zero to three dots, e.g.
		// at 0.25 seconds nr is 2 and two dots show. Leaving the Game state hides the label at
		// once.
		Menus.SavingText.gameObject.SetActive(true);
		int nr = 0;
		float time = 0f;
		while (nr < 12) {
			if (Game.Instance.CurrentState != GameState.Game) {
				Menus.SavingText.gameObject.SetActive(false);
				yield break;
			}
			time += Time.deltaTime;
			nr = (int)(time*10);
			switch(nr%4) {
			case 0:
				Menus.SavingText.text = Strings.GetString("SAVING_ID");
				break;
			case 1:
				Menus.SavingText.text = Strings.GetString("SAVING_ID") + " .";
				break;
			case 2:
				Menus.SavingText.text = Strings.GetString("SAVING_ID") + " . .";
				break;
			case 3:
				Menus.SavingText.text = Strings.GetString("SAVING_ID") + " . . .";
				break;
			}
			yield return null;
		}
		Menus.SavingText.gameObject.SetActive(false);
		yield break;
	}

	public static void LoadGameOnDemand(string path) {
		// Starts from a cleared state: ClearAutoSaveData unpauses time and empties the staging
		// lists, so the saved lists added below don't mix with older entries.
		ClearAutoSaveData();
		eventPausedTime = DataToSave.timeWasPaused;
		actorsToSave.Clear();
		actors.Clear();
		doneEvents.Clear();
		// Replaces DataToSave with the file's snapshot, and every later line reads the loaded
		// values; if the in-day folder is missing, DataToSave keeps what it held before.
		LoadDataFromFile(path);
		tryToLoad = true;

		// SB restores both save-blocking flags at once.
		blockSaves = DataToSave.SB;
		blockSaveInfo = DataToSave.SB;

		GarbageManager.IsActive = DataToSave.isGarbageManagerActive;

		Belt.Instance.isTicketVisible = DataToSave.isTicketActive;
		Belt.Instance.isReportCarBtnEnabled = DataToSave.isCarReportBtnEnabled;

		ParkingSlotMenu.buttons = DataToSave.ParkingSlotMenubuttons;

		// Time stays paused from here on; this method doesn't unpause it, the next
		// ClearAutoSaveData call does.
		Game.Instance.PauseTime(true);
		eventPausedTime = false;

		// Kept for GetTimerEventFromLoad and GetTimerTimeFromLoad to hand out later.
		timerEventsToLoad = DataToSave.TE;
		timerTimesToLoad = DataToSave.TT;

		// A file without DE leaves doneEvents empty.
		if (DataToSave.DE != null) {
			foreach (int E in DataToSave.DE) {
				doneEvents.Add(E);
			}
		}
		
		// Only events for day 0 or the saved day CD are restored, the same rule the save applied.
		foreach (NPCEventToSave NETS in DataToSave.AE) {
			if (NETS.ETS.day == 0 || NETS.ETS.day == DataToSave.CD) { 
				activeNPCEvents.Add(NETS);
			}
		}
		foreach (NPCEventToSave NETS in DataToSave.RE) {
			if (NETS.ETS.day == 0 || NETS.ETS.day == DataToSave.CD) { 
				reusableNPCEvents.Add(NETS);
			}
		}
		// Day and clock values go back to Globals and Game before goals and tickets load.
		Globals.CurrentDay = DataToSave.CD;
		Game.Instance.GameTimeToSave = DataToSave.GT;
		Game.Instance.ElapsedTimeToSave = DataToSave.ET;
		Game.Instance.lastTimeSave = DataToSave.lST;

		LoadGoals();
		LoadTickets();

		// Loading during play reloads the game scene; from the main menu no scene is loaded here,
		// though the state is set to Game either way.
		if (Game.Instance.CurrentState != GameState.MainMenu) {
			UnityEngine.SceneManagement.SceneManager.LoadScene("game");
		}
		Game.Instance.CurrentState = GameState.Game;

		LoadParking();
		// Replaces the Globals variable dictionaries with the saved copies.
		BasicLoadFromBeatCop();

		// Globals.Active becomes the dictionary deserialized with the snapshot; clearing the old
		// one first also empties it for any snapshot in sceneDump that holds it as GA, since the
		// constructor stores that reference rather than a copy.
		Globals.Active.Clear(); 
		Globals.Active = DataToSave.GA;
	}

	//Reset values that belongs to defined save file
	private static void LoadTickets() {
		// Merges saved counts into Globals.Tickets: saved keys are added or overwritten, and keys
		// absent from the save keep their current values.
		foreach (KeyValuePair<string, int> kvp in DataToSave.T) {
			if (!Globals.Tickets.ContainsKey(kvp.Key)) {
				Globals.Tickets.Add(kvp.Key, kvp.Value);
			} else {
				Globals.Tickets[kvp.Key] = kvp.Value;
			}
		}
	}

	//Reset values that belongs to defined save file
	private static void LoadGoals() {
		// Same merge as LoadTickets, for Globals.Goals.
		foreach (KeyValuePair<string, int> kvp in DataToSave.G) {
			if (!Globals.Goals.ContainsKey(kvp.Key)) {
				Globals.Goals.Add(kvp.Key, kvp.Value);
			} else {
				Globals.Goals[kvp.Key] = kvp.Value;
			}
		}
		// Ticket totals and the unseen note count are taken straight from the snapshot.
		Globals.TicketsIssued = DataToSave.TI;
		Globals.TicketsRequired = DataToSave.TR;
		Notebook.unseenCount = DataToSave.UC;
		// Notes are loaded into the emptied notebook before the saved entries are added; a saved tab
		// replaces what note loading put in that tab.
		Notebook.entries.Clear();
		Notes.LoadNotes();
		foreach (KeyValuePair<Notebook.Tabs, List<Notebook.Entry>> kvp in DataToSave.E) {
			Notebook.entries[kvp.Key] = new List<Notebook.Entry>();
			foreach (Notebook.Entry E in kvp.Value) {
				Notebook.entries[kvp.Key].Add(E);
			}
		}
	}

	//Prepares Tickets for save operation
	private static void SaveTickets() {
		// Copies Globals.Tickets into the staging dictionary by key; nothing is removed, so a key
		// dropped from Globals since an earlier save keeps its earlier value in the next snapshot.
		foreach (KeyValuePair<string, int> kvp in Globals.Tickets) {
			if (Tickets.ContainsKey(kvp.Key)) {
				Tickets[kvp.Key] = kvp.Value;
			} else {
				Tickets.Add(kvp.Key, kvp.Value);
			}
		}
	}

	//Prepares Goals for save operation
	private static void SaveGoals() {
		foreach (KeyValuePair<string, int> kvp in Globals.Goals) {
			if (Goals.ContainsKey(kvp.Key)) {
				Goals[kvp.Key] = kvp.Value;
			} else {
				Goals.Add(kvp.Key, kvp.Value);
			}
		}
		// Ticket totals and the unseen count are captured here, and entries is rebuilt from
		// scratch with a new list per tab.
		ticketsRequired = Globals.TicketsRequired;
		ticketsIssued = Globals.TicketsIssued;
		unseenCount = Notebook.unseenCount;
		entries.Clear();
		foreach (KeyValuePair<Notebook.Tabs, List<Notebook.Entry>> kvp in Notebook.entries) {
			entries.Add(kvp.Key, new List<Notebook.Entry>());
			foreach (Notebook.Entry E in kvp.Value) {
				entries[kvp.Key].Add(E);
			}
		}
	}

	private static void LoadParking() {
	}

	//Finds spawning points for cars
	private static void SaveParking() {
		// Writes one record per traffic slot, adding new keys or overwriting old ones, so a slot
		// that has emptied since the last save gets a NO_CAR record instead of keeping its old
		// car.
		foreach (KeyValuePair<int, ParkingSlot> kvp in TrafficManager.Instance.slots) {

			if (slots.ContainsKey(kvp.Key)) {
				// A car is recorded only when the slot is full, both car references exist and the
				// sprite isn't "car1"; any other slot gets a NO_CAR record that still carries the
				// slot's ticket-activation and event-reservation flags.
				if (kvp.Value.IsFull
					&& kvp.Value.parkedCar != null
					&& kvp.Value.trafficCar != null
					&& kvp.Value.parkedCar.info.sprite != "car1"
					) {
					// isTicketed is true when the parked car's GameObject is among the values of
					// TrafficManager.CarsWithTicket.
					slots[kvp.Key] = new parkedCar(kvp.Value.parkedCar.dbEntry, kvp.Value.parkedCar.info.parkTime, kvp.Value.parkedCar.info, kvp.Value.forceTicketsActivation, kvp.Value.isReservedForEventCars, kvp.Value.parkedCar.isSearched, kvp.Value.trafficCar != null ? kvp.Value.trafficCar.isSpecificParkingCar : false, TrafficManager.Instance.CarsWithTicket.ContainsValue(kvp.Value.parkedCar.gameObject));
				} else {
					slots[kvp.Key] = new parkedCar("NO_CAR",0,null,kvp.Value.forceTicketsActivation, kvp.Value.isReservedForEventCars, false, false, false);
				}
			} else {
				if (kvp.Value.IsFull
					&& kvp.Value.parkedCar != null
					&& kvp.Value.trafficCar != null
					&& kvp.Value.parkedCar.info.sprite != "car1"
					) {
					if (kvp.Value.parkedCar == null || kvp.Value.trafficCar == null) {
						continue;
					}
					slots.Add(kvp.Key, new parkedCar(kvp.Value.parkedCar.dbEntry, kvp.Value.parkedCar.info.parkTime, kvp.Value.parkedCar.info, kvp.Value.forceTicketsActivation, kvp.Value.isReservedForEventCars, kvp.Value.parkedCar.isSearched, kvp.Value.trafficCar != null ? kvp.Value.trafficCar.isSpecificParkingCar : false, TrafficManager.Instance.CarsWithTicket.ContainsValue(kvp.Value.parkedCar.gameObject)));
				} else {
					slots.Add(kvp.Key, new parkedCar("NO_CAR", 0, null, kvp.Value.forceTicketsActivation, kvp.Value.isReservedForEventCars, false, false, false));
				}
			}
		}
	}

	public static void LoadSpecialEvent() {
		// Restarts special events from the loaded SETS, so it needs DataToSave and doneEvents as
		// LoadGameOnDemand leaves them.
		specialEvents.Clear();

		foreach(PersoneEventWithoutGameObject personEvent in DataToSave.SETS) {
			// A preacher or find event is restarted only when its number is in doneEvents and
			// below 1000; event 12 listed in doneEvents restarts, event 1012 never does.
			if (personEvent._event.type == Story.EventTypes.Preacher) {//Preacher
				if (doneEvents.Contains(personEvent._event.no) && personEvent._event.no < 1000) {
					GameObject GO = Game.Instance.storyManager.StartPreacherEvent(GetStoryEvent(personEvent._event));
					// The restarted preacher gets the current actorIndex and the position saved
					// with it.
					GO.GetComponent<Actor>().actorIndex = actorIndex;
					GO.transform.position = personEvent.actor.position;
				}
			}
			if (personEvent._event.type == Story.EventTypes.Find) {//Find
				if (doneEvents.Contains(personEvent._event.no) && personEvent._event.no < 1000) {
					Game.Instance.storyManager.StartFindEvent(GetStoryEvent(personEvent._event));
				}
			}
		}
	}

	//This function collect speciall events to use it in savegame purpose
	private static void SaveSpecialEvent() {
		// Only Preacher and Find events are kept: a preacher keeps its actor's position,
		// definition and NPC component states, each stamped with the current actorIndex, and a
		// find event gets an empty actor record.
		specialEventsToSave.Clear();
		foreach(PersonEvent personEvent in specialEvents) {
			if (personEvent._event.type == Story.EventTypes.Preacher) {//Preacher
				PassingNPCToSave PNTS = Fun_PassingNPCToSave(personEvent.actor.wholeObject);
				SpectatorNPCToSave SNTS = Fun_SpectatorNPCToSave(personEvent.actor.wholeObject);
				DriverNPCToSave DNTS = Fun_DriverNPCToSave(personEvent.actor.wholeObject);
				specialEventsToSave.Add(new PersoneEventWithoutGameObject(new ActorToSaveStructWithoutGameObject(personEvent.actor.wholeObject.transform, personEvent.actor.actorDefinition, actorIndex, PNTS, SNTS, DNTS), personEvent._event));
			}
			if (personEvent._event.type == Story.EventTypes.Find) {//Find
				specialEventsToSave.Add(new PersoneEventWithoutGameObject(new ActorToSaveStructWithoutGameObject(), personEvent._event));
			}
		}
	}

	public static void LoadActors() {
		// Indexes after a load start 100 past the saved counter AI; AI 57 gives 157.
		actorIndex = DataToSave.AI + 100;
		foreach(KeyValuePair<int, ActorToSaveStructWithoutGameObject> ACTS in DataToSave.ATS) {
			// Each saved actor is recreated from its definition through the people pool, placed at
			// its saved position, then given passer-by, spectator and driver state; each of those
			// loaders does nothing when the new object lacks that component.
			GameObject GO = Game.Instance.people.GetPerson(ACTS.Value.actorDefinition);
			GO.GetComponent<Actor>().actorIndex = actorIndex;
			GO.transform.position = ACTS.Value.position;
			Fun_PassingNPCToLoad(GO, ACTS.Value.pNTS);
			Fun_SpecatorNPCToLoad(GO, ACTS.Value.sNTS);
			Fun_DriverNPCToLoad(GO, ACTS.Value.dNTS);
		}
	}
	private static void Fun_PassingNPCToLoad(GameObject GO, PassingNPCToSave PNTS) {
		// Restores only records made from a real PassingNPC (isUsed) onto an object that has one.
		// Spawn and despawn transforms are found by matching saved positions against the pool's
		// points with Unity's Vector3 ==, which tolerates tiny float differences; an unmatched
		// position leaves the field as it was.
		if (PNTS.isUsed && GO.GetComponent<PassingNPC>()) {
			PassingNPC PN = GO.GetComponent<PassingNPC>();
			foreach (KeyValuePair<string, GameObject> SPS in SpawnPointsPool.randomPointsForSave()) {
				if (SPS.Value.gameObject.transform.position == PNTS.spawnPos) {
					PN.spawn = SPS.Value.gameObject.transform;
					break;
				}
			}
			foreach (KeyValuePair<string, GameObject> SPS in SpawnPointsPool.randomPointsForSave()) {
				if (SPS.Value.gameObject.transform.position == PNTS.despawnPos) {
					PN.despawn = SPS.Value.gameObject.transform;
					break;
				}
			}
			PN.isSimplePasserby = PNTS.isSimplePasserby;
			PN.isPanicked = PNTS.isPanicked;
			// The passer-by is moved only when a despawn transform is set, whether by this match
			// or already before it.
			if (PN.despawn != null) {
				Game.Instance.crowdGenerator.MoveLoadedPasserby(GO, PNTS.despawnPos, PNTS.isSimplePasserby);
			}
		}
	}

	private static void Fun_SpecatorNPCToLoad(GameObject GO, SpectatorNPCToSave SNTS) {
		// Spectator records have no isUsed flag, so any object with a SpectatorNPC is restored;
		// Init runs only after spawn, despawn, destination and onSecondHalf are set.
		if (GO.GetComponent<SpectatorNPC>()) {
			SpectatorNPC SN = GO.GetComponent<SpectatorNPC>();
			foreach (KeyValuePair<string, GameObject> SPS in SpawnPointsPool.randomPointsForSave()) {
				if (SPS.Value.gameObject.transform.position == SNTS.spawnPos) {
					SN.spawn = SPS.Value.gameObject.transform;
					break;
				}
			}
			foreach (KeyValuePair<string, GameObject> SPS in SpawnPointsPool.randomPointsForSave()) {
				if (SPS.Value.gameObject.transform.position == SNTS.despawnPos) {
					SN.despawn = SPS.Value.gameObject.transform;
					break;
				}
			}
			foreach (KeyValuePair<string, GameObject> SPS in SpawnPointsPool.randomPointsForSave()) {
				if (SPS.Value.gameObject.transform.position == SNTS.destinationPos) {
					SN.destination = SPS.Value.gameObject.transform;
					break;
				}
			}
			SN.onSecondHalf = SNTS.onSecondHalf;
			SN.Init();
		}
	}

	private static void Fun_DriverNPCToLoad(GameObject GO, DriverNPCToSave DNTS) {
		// Slot -1 means no slot, and a slot number TrafficManager doesn't know is skipped too; a
		// destination of Vector3.zero means none and skips the search. ForceInitialState gets the
		// driver's present CurrentState with the saved script-enabled flag; the saved DNPCState
		// isn't used here.
		if (GO.GetComponent<DriverNPC>()) {
			DriverNPC DN = GO.GetComponent<DriverNPC>();
			if (DNTS.parkingSlot != -1 && TrafficManager.Instance.slots.ContainsKey(DNTS.parkingSlot)) {
				DN.currentCar = TrafficManager.Instance.slots[DNTS.parkingSlot].parkedCar;
				DN.slot = TrafficManager.Instance.slots[DNTS.parkingSlot];
			}
			DN.exitImmediately = DNTS.exitImmediately;
			if (DNTS.currentDestinationPos != Vector3.zero) {
				foreach (KeyValuePair<string, GameObject> SPS in SpawnPointsPool.randomPointsForSave()) {
					if (SPS.Value.gameObject.transform.position == DNTS.currentDestinationPos) {
						DN.currentDestination = SPS.Value.gameObject.transform;
						break;
					}
				}
			}
			DN.ForceInitialState(DN.CurrentState, DNTS.IsDriverScriptEnabled);
		}
	}

	private static void SaveActors() {
		// Destroyed GameObjects compare equal to null in Unity; their keys are collected first and
		// removed after the loop, since a Dictionary can't change while it is enumerated.
		actorsToSave.Clear();
		List<int> keysToDel = new List<int>();
		foreach (KeyValuePair<int, ActorToSaveStruct> ACTS in actors) {
			if (ACTS.Value.wholeObject == null) {
				keysToDel.Add(ACTS.Key);
			}
		}
		foreach (int I in keysToDel) {
			actors.Remove(I);
		}
		keysToDel.Clear();
		// Actors carrying a StoryNPC are skipped, as story NPCs travel in the event lists. The
		// record is keyed by the struct's own actorIndex, and Dictionary.Add throws if two actors
		// share one.
		foreach (KeyValuePair<int, ActorToSaveStruct> ACTS in actors) {
			if (ACTS.Value.wholeObject.GetComponent<StoryNPC>() == null) {
				PassingNPCToSave PNTS = Fun_PassingNPCToSave(ACTS.Value.wholeObject);
				SpectatorNPCToSave SNTS = Fun_SpectatorNPCToSave(ACTS.Value.wholeObject);
				DriverNPCToSave DNTS = Fun_DriverNPCToSave(ACTS.Value.wholeObject);
				actorsToSave.Add(ACTS.Value.actorIndex, new ActorToSaveStructWithoutGameObject(ACTS.Value.objectTransform, ACTS.Value.actorDefinition, ACTS.Value.actorIndex, PNTS, SNTS, DNTS));
			}
		}
	}
	private static PassingNPCToSave Fun_PassingNPCToSave(GameObject GO) {
		// Without a PassingNPC the record has isUsed false, which makes Fun_PassingNPCToLoad skip
		// it; missing spawn or despawn transforms are stored as Vector3.zero.
		PassingNPCToSave PNTS = new PassingNPCToSave(false);
		if (GO.GetComponent<PassingNPC>()) {
			PassingNPC PN = GO.GetComponent<PassingNPC>();
			PNTS = new PassingNPCToSave(PN.spawn == null ? Vector3.zero : PN.spawn.position, PN.despawn == null ? Vector3.zero : PN.despawn.position, PN.isSimplePasserby, PN.isPanicked);
		}
		return PNTS;
	}
	private static SpectatorNPCToSave Fun_SpectatorNPCToSave(GameObject GO) {
		// Without a SpectatorNPC the record is all zeros and false; null transforms become
		// Vector3.zero.
		SpectatorNPCToSave SNTS = new SpectatorNPCToSave();
		if (GO.GetComponent<SpectatorNPC>()) {
			SpectatorNPC SN = GO.GetComponent<SpectatorNPC>();
			SNTS = new SpectatorNPCToSave(SN.spawn == null ? Vector3.zero : SN.spawn.position, SN.despawn == null ? Vector3.zero : SN.despawn.position, SN.destination == null ? Vector3.zero : SN.destination.position, SN.onSecondHalf);
		}
		return SNTS;
	}
	private static DriverNPCToSave Fun_DriverNPCToSave(GameObject GO) {
		// Without a DriverNPC the record is default, whose parkingSlot is 0 rather than -1. With
		// one, a missing car is named NO_CAR, a missing slot becomes -1 and a missing destination
		// Vector3.zero, matching the checks in Fun_DriverNPCToLoad.
		DriverNPCToSave DNTS = new DriverNPCToSave();
		if (GO.GetComponent<DriverNPC>()) {
			DriverNPC DN = GO.GetComponent<DriverNPC>();
			DNTS = new DriverNPCToSave(DN.currentCar == null ? "NO_CAR" : DN.currentCar.name, DN.slot == null ? -1 : DN.slot.number, DN.exitImmediately, DN.currentDestination == null ? Vector3.zero : DN.currentDestination.position, DN.CurrentState, DN.enabled);
		}
		return DNTS;
	}

	//This function registers new actor in dictionary
	public static void AddActor(ActorToSaveStruct ATSS) {
		// Skips taken indexes, stores the actor, then moves past it: with keys 1 and 2 present and
		// actorIndex 1, the actor goes to 3 and actorIndex becomes 4. The struct's own actorIndex
		// field is left as the caller set it.
		while(actors.ContainsKey(actorIndex)) {
			++actorIndex;
		}
		actors.Add(actorIndex, ATSS);
		++actorIndex;
	}

	//This function removes specyfic actor in dictionary, debugstring is here for detect place in code in which is called
	public static void RemoveActor(int actorIndex, string debugString="[NO_DEBUG_STRING]") {
		// Index 0 is ignored and an index not in the registry changes nothing.
		if (actorIndex != 0) {
			if (ContainsActor(actorIndex)) {
				actors.Remove(actorIndex);
			}
		}
	}

	//This function returns info if dictonary of actor contains actor whose indes was send 
	public static bool ContainsActor(int actorIndex) {
		if (actors.ContainsKey(actorIndex)) {
			return true;
		}
		return false;
	}

	private	static void BasicSaveFromBeatCop() {

		// New dictionaries on each save, so the snapshot doesn't share them with Globals;
		// Globals.Daily is stored under the name Volatile.
		StandardDataToSave.GameVariables = new Dictionary<string, int>();
		StandardDataToSave.GlobalVariables = new Dictionary<string, int>();
		StandardDataToSave.LocalVariables = new Dictionary<string, int>();
		StandardDataToSave.Flags = new Dictionary<string, bool>();
		StandardDataToSave.Volatile = new Dictionary<string, bool>();

		foreach (KeyValuePair<string, int> kvp in Globals.GameVariables) {
			StandardDataToSave.GameVariables.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<string, int> kvp in Globals.GlobalVariables) {
			StandardDataToSave.GlobalVariables.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<string, int> kvp in Globals.LocalVariables) {
			StandardDataToSave.LocalVariables.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<string, bool> kvp in Globals.Flags) {
			StandardDataToSave.Flags.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<string, bool> kvp in Globals.Daily) {
			StandardDataToSave.Volatile.Add(kvp.Key, kvp.Value);
		}
	}

	private static void BasicLoadFromBeatCop() {
		// Clears all five Globals dictionaries and refills them from SDTS, with Volatile going
		// back into Daily; a null dictionary in the loaded data makes its foreach throw.
		Globals.GameVariables.Clear();
		Globals.GlobalVariables.Clear();
		Globals.LocalVariables.Clear();
		Globals.Flags.Clear();
		Globals.Daily.Clear();

		foreach (KeyValuePair<string, int> kvp in DataToSave.SDTS.GameVariables) {
			Globals.GameVariables.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<string, int> kvp in DataToSave.SDTS.GlobalVariables) {
			Globals.GlobalVariables.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<string, int> kvp in DataToSave.SDTS.LocalVariables) {
			Globals.LocalVariables.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<string, bool> kvp in DataToSave.SDTS.Flags) {
			Globals.Flags.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<string, bool> kvp in DataToSave.SDTS.Volatile) {
			Globals.Daily.Add(kvp.Key, kvp.Value);
		}
	}

	private static void SaveDataToRAM() {
		// Creates the list on first use and appends the current snapshot; each non-full save adds
		// one more.
		if (sceneDump == null) {
			sceneDump = new List<StructToSave>();
		}
		sceneDump.Add(DataToSave);

		foreach (StructToSave op in sceneDump) {
			Debug.Log("nextSave");
		}
	}
	public static void SaveGameFromDumpScene() {
		// Needs at least one earlier non-full save, as a null or empty sceneDump throws here; only
		// the newest snapshot is written and the others are dropped.
		DataToSave = sceneDump[sceneDump.Count - 1];
		sceneDump.Clear();
		ProfileChooser.WriteToProfileInfo(profileStruct.GameOver, DateTime.Now);
		SaveDataToFile();
	}

	//This function saves data to .json file in mentioned location
	private static void SaveDataToFile(string paths = "") {
		string SavePath = string.Empty;

		// With no path, the file goes into the in-day folder, named from the day as two digits and
		// the game time padded to four digits with one leading zero: day 3 at time 915 ends in
		// 03_0915.json, which the pruning and lookup methods read back by position. An explicit
		// path is placed under persistentDataPath instead.
		if (paths == string.Empty) {
			string currentPath = profileInDaySavesPath;
			string currentFileName = "BeatCopInDaySave" + String.Format("{0:D2}_", currentDay) + (Game.CurrentGameTime() < 1000 ? "0" + Game.CurrentGameTime().ToString() : Game.CurrentGameTime().ToString()) + ".json";
			SavePath = currentPath + Path.DirectorySeparatorChar + currentFileName;
			if (!Directory.Exists(currentPath)) {
				Directory.CreateDirectory(currentPath);
			}
		} else {
			SavePath = Application.persistentDataPath + Path.DirectorySeparatorChar + paths;
		}
		using (Stream output = File.Open(SavePath, FileMode.Create)) {
			string save = JsonConvert.SerializeObject(DataToSave, Formatting.Indented);
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] bytes = encoding.GetBytes(save);
			output.Write(bytes, 0, bytes.Length);
		}

		// The file at SavePath ends up as a zip archive whose single entry Save holds compact
		// JSON, the form LoadDataFromFile and ReadDataFromAutoSave read; ParallelDeflateThreshold
		// -1 turns off DotNetZip's parallel compression.
		using (ZipFile zip = new ZipFile())
		{
			zip.ParallelDeflateThreshold = -1;
			zip.AddEntry("Save", JsonConvert.SerializeObject(DataToSave, Formatting.None));
			zip.Save(SavePath);
		}
		// The cloud copy and profile description are updated before pruning starts.
		updateSaveAndProfileInfoOnCloud(CloudChangeMode.Add, new FileInfo(choosenProfilePath), new FileInfo(SavePath));

		Debug.LogError("[InGameSaveManager]SaveDataToFile() Remove Saves");
		// Prunes against the save just written, which itself survives: IsTooOld is false for equal
		// day and hour, and the file isn't newer than itself.
		RemoveUnneededSaves(string.Format("{0:D2}",(currentDay)), Game.CurrentGameTime() < 1000 ? "0" + Game.CurrentGameTime().ToString() : Game.CurrentGameTime().ToString());
	}

	//This function load current chosen data into program src
	private static void LoadDataFromFile(string paths) {
		// paths is opened as given, while SaveDataToFile prefixes persistentDataPath to an
		// explicit name.
		string FilePath = paths;
		string currentPath = profileInDaySavesPath;

		// If the in-day folder is missing, the method returns without replacing DataToSave.
		if (!Directory.Exists(currentPath)) {
			return;
		}

		// The Save entry is extracted into memory and the stream rewound before the reader
		// consumes it.
		using (ZipFile zip = ZipFile.Read(FilePath))
		{
			using (MemoryStream zipContent = new MemoryStream()) {
				using (StreamReader zipContentReader = new StreamReader(zipContent)) {
					zip["Save"].Extract(zipContent);
					zipContent.Position = 0;
					string load = zipContentReader.ReadToEnd();
					DataToSave = JsonConvert.DeserializeObject<StructToSave>(load);
				}
			}
		}
	}

	public static Story.Event GetStoryEvent(EventToSave ETS) {
		// Field-by-field copy; list fields are assigned by reference, so the new event and the
		// saved record share the same List objects.
		Story.Event SE = new Story.Event() {	type = ETS.type,
												day = ETS.day,
												time = ETS.time, 
												name = ETS.name, 
												conditionsStart = ETS.conditionsStart, 
												conditionsActivate = ETS.conditionsActivate, 
												conditionsLeave = ETS.conditionsLeave, 
												conditionsFail = ETS.conditionsFail, 
												actor = ETS.actor, 
												spawns = ETS.spawns, 
												goals = ETS.goals, 
												despawns = ETS.despawns, 
												action = ETS.action, 
												marker = ETS.marker, 
												conversations = ETS.conversations, 
												aux = ETS.aux, 
												rewards = ETS.rewards, 
												penalties = ETS.penalties, 
												done = ETS.done, 
												no = ETS.no,
												status = ETS.status};
		return SE;
	}

	public static EventToSave GetEventToSave(Story.Event SE) {
		// The reverse of GetStoryEvent over the same fields; a field added to one copy must be
		// added to the other or it won't survive a save and load.
		EventToSave ETS = new EventToSave(){	type = SE.type,
												day = SE.day,
												time = SE.time, 
												name = SE.name, 
												conditionsStart = SE.conditionsStart, 
												conditionsActivate = SE.conditionsActivate, 
												conditionsLeave = SE.conditionsLeave, 
												conditionsFail = SE.conditionsFail, 
												actor = SE.actor, 
												spawns = SE.spawns, 
												goals = SE.goals, 
												despawns = SE.despawns, 
												action = SE.action, 
												marker = SE.marker, 
												conversations = SE.conversations, 
												aux = SE.aux, 
												rewards = SE.rewards, 
												penalties = SE.penalties, 
												done = SE.done, 
												no = SE.no,
												status = SE.status};
		return ETS;
	}

	//This function sets events that need saving in case of ExternalAction
	public static void ForceSave(Story.Event _event) {
		// Only events at time 905 or later take part.
		if (_event.time >= 905) {
			NameTime tmp = new NameTime();
			tmp.no = _event.no;
			tmp.time = _event.time;
			// Saves once per event while the game time is within five of the event time,
			// inclusive: for an event at 1200, times 1195 through 1200. The NameTime entry is
			// added before the coroutine starts, so another call in that window doesn't start a
			// second save.
			if (Game.CurrentGameTime() >= _event.time - 5 && eventsForcingSave.Contains(_event.type) && !eventsForcedSave.Contains(tmp) && Game.CurrentGameTime() <= _event.time) {
				// StartCoroutine runs TryToSave up to its first yield at once, so that part sees
				// blockSaveInfo already true for a robbery but blockSaves still false.
				if (_event.type == Story.EventTypes.Robbery) {
					blockSaveInfo = true;
				}
				eventsForcedSave.Add(tmp);
				Game.Instance.StartCoroutine(Game.Instance.TryToSave());
				if (_event.type == Story.EventTypes.Robbery) {
					blockSaves = true;
				}
			}
		}
	}

	public static void LoadInteriors() {
		// Only interiors present both in the save and in InteriorsManager are restored; a
		// patronsChance of -1 means the interior had no patrons object when saved and leaves the
		// current chance alone.
		InteriorNPC.lastRandom = DataToSave.IMSTS.lastRandom;

		foreach (KeyValuePair<string, InteriorNPCToSave> IT in DataToSave.IMSTS.interiors) {
			if (InteriorsManager.interiors.ContainsKey(IT.Key)) {
				if (InteriorsManager.interiors[IT.Key].patrons != null) {
					if (IT.Value.patronsChance != -1f) {
						InteriorsManager.interiors[IT.Key].patrons.chance = IT.Value.patronsChance;
					}
				}
				InteriorsManager.interiors[IT.Key].isLockedForNewcomers = IT.Value.isLockedForNewcomers;
				InteriorsManager.interiors[IT.Key].isLockedForPatrons = IT.Value.isLockedForPatrons;
				InteriorsManager.interiors[IT.Key].collider2denabled = IT.Value.isCollider2dEnabled;
				InteriorsManager.interiors[IT.Key].attachedEvent = IT.Value.attachedEvent;
				InteriorsManager.interiors[IT.Key].interacting = IT.Value.interacting;
			}
		}
		// Interior events are rebuilt and conversations cleared and refilled, both holding the
		// lists from the loaded snapshot directly.
		InteriorsManager.Instance.eventsToSave = new Dictionary<string, List<InteriorsManager.InteriorEvent>>();
		foreach (KeyValuePair<string, List<InteriorsManager.InteriorEvent>> kvp in DataToSave.IMSTS.events) {
			InteriorsManager.Instance.eventsToSave.Add(kvp.Key, kvp.Value);
		}

		InteriorsManager.intConversations.Clear();
		foreach (KeyValuePair<string, List<string>[][]> kvp in DataToSave.IMSTS.intConversations) {
			InteriorsManager.intConversations.Add(kvp.Key, kvp.Value);
		}

	}

	public static List<WalkerToSave> SaveActiveWalkers() {
		// Null entries are skipped and capacity is preset to the live count; SaveWaitEvents
		// follows the same pattern for waiting NPCs.
		List<WalkerNPC> AW = Game.Instance.storyManager.ActiveWalkersToSave;
		List<WalkerToSave> retList = new List<WalkerToSave>(AW.Count);

		for (int i = 0; i < AW.Count; ++i) {
			if (AW[i] != null) {
				retList.Add(AW[i].GetWalkerToSave());
			}
		}

		return retList;
	}

	public static List<WaitEventSave> SaveWaitEvents() {
		List<WaitNPC> AW = Game.Instance.storyManager.ActiveWaitEventsToSave;
		List<WaitEventSave> retList = new List<WaitEventSave>(AW.Count);

		for (int i = 0; i < AW.Count; ++i) {
			if (AW[i] != null) {
				retList.Add(AW[i].GetEventToSave());
			}
		}

		return retList;
	}
	
	private static bool IsTooOld (int day, int hour, int compareDay, int compareHour) {
		// Decides whether an in-day save at day and hour is pruned against the reference
		// compareDay and compareHour; true means remove. With a 1900 reference, a save from the
		// previous day is judged by hour alone: kept from 1000 to 1659 when that day is 1, from
		// 1200 to 1859 otherwise.
		if (compareHour == 1900) {
			if (day == compareDay-1) {
				if (day == 1) {
					if (hour >= 1000 && hour <= 1659) {
						return false;
					}
					return true;
				}
				if (hour >= 1200 && hour <= 1859) {
					return false;
				}
				return true;
			}
		}
		// Below 1300, a same-day save is removed when its hour is at most compareHour minus 600,
		// so against 1100 a save at 0500 goes and one at 0600 stays; saves from later days are
		// kept.
		if (compareHour < 1300) {
			if (day == compareDay) {
				if (hour <= compareHour - 600) {
					return true;
				} else {
					return false;
				}
			} else if (day < compareDay) {
				// Earlier days are shifted by 400 when day 1 is compared with day 2 and by 600
				// otherwise, then kept only if the shifted hour reaches compareHour: against day 3
				// at 0900, a day 2 save at 1700 becomes 1100 and stays, one at 1400 becomes 800
				// and goes.
				if (compareDay == 2 && day == 1) {
					hour -= 400;
				} else {
					hour -= 600;
				}
				if (hour >= compareHour) {
					return false;
				}
				return true;
			} else {
				return false;
			}
		} else {
			// At 1300 or later, including a 1900 reference not settled above, any earlier day is
			// removed and other saves go when their hour is at most compareHour minus 600, so
			// against 1500 a save at 0900 goes and one at 0930 stays.
			if (day < compareDay) {
				return true;
			} else {
				if (hour <= compareHour - 600) {
					return true;
				} else {
					return false;
				}
			}
		}
	}

	//This function removes in-day saves that are too old or newer than given day and hour, then clears day saves after given day
	public static void RemoveUnneededSaves(string day, string hour) {
		// Both strings go through GiveIntFromString, so "03" and "0915" become 3 and 915.
		int givenDay = GiveIntFromString(day), givenHour = GiveIntFromString(hour);
		string currentPath = profileInDaySavesPath;

		DirectoryInfo dirInfo = new DirectoryInfo(currentPath);

		FileInfo[] files = dirInfo.GetFiles();
		List<FileInfo> filesToRemove = new List<FileInfo>();
		foreach (FileInfo SingleFile in files) {
			// Day and hour are cut from fixed positions: two characters after a 16-character
			// prefix, and the four characters before the five-character .json suffix; a name laid
			// out differently throws or misreads.
			int currday = GiveIntFromString(SingleFile.Name.Substring(16, 2));
			int currhour = GiveIntFromString(SingleFile.Name.Substring(SingleFile.Name.Length - 9, 4));
			if (IsTooOld(currday, currhour, givenDay, givenHour)) {
				Debug.LogError("[InGameSaveManager]RemoveUnneededSaves() " + currday + ":" + currhour + " is too old compare to " + givenDay + ":" + givenHour);
				filesToRemove.Add(SingleFile);
			}
			if (currday > givenDay || (currday == givenDay && currhour > givenHour)) {
				Debug.Log(SingleFile.Name + " za nowy");
				filesToRemove.Add(SingleFile);
			}
		}
		bool SaveRemovedOnCloud = false;
		if (filesToRemove.Count > 0) {
			SaveRemovedOnCloud = true;
		}
		// Cloud copies are removed first because CreateSaveDescForSave needs each file still on
		// disk.
		foreach(FileInfo File_ in filesToRemove) {
			DeleteSaveOnCloud(CreateSaveDescForSave(File_).Title);
		}
		while (filesToRemove.Count > 0) {
			filesToRemove[filesToRemove.Count - 1].Delete();
			filesToRemove.RemoveAt(filesToRemove.Count - 1);
		}
		// The day-save cleanup also refreshes the profile info when this pass removed anything.
		ClearSavedGamesUntillDay(givenDay, SaveRemovedOnCloud);
	}

	//This function return last saved file, mostly is used to compare in RemoveUnneededSaves()
	public static FileInfo GetLastAutoSave(string p = "NO") {
		// "NO" stands for the in-day folder. The highest day wins, then the highest hour within
		// it: of 02_1100, 03_0900 and 03_1000 the last is returned, and an empty folder gives
		// null.
		string currentPath = p;

		int tmpday=-1, tmptime=-1;
		FileInfo fileToRet = null;

		if (currentPath == "NO") {
			currentPath = profileInDaySavesPath;
		}

		DirectoryInfo dirInfo = new DirectoryInfo(currentPath);

		FileInfo[] files = dirInfo.GetFiles();
		foreach (FileInfo SingleFile in files) {
			int currday = GiveIntFromString(SingleFile.Name.Substring(16, 2));
			int currhour = GiveIntFromString(SingleFile.Name.Substring(SingleFile.Name.Length - 9, 4));
			if (currday > tmpday) {
				fileToRet = SingleFile;
				tmpday = currday;
				tmptime = currhour;
			} else if (currday == tmpday) {
				if (currhour > tmptime) {
					fileToRet = SingleFile;
					tmptime = currhour;
				}
			}
		}

		return fileToRet;
	}

	//THis function changes string to int
	public static int GiveIntFromString(string s) {
		int nrToRet = 0;
		Debug.Log(s);
		// One leading zero is dropped before int.Parse, so "09" gives 9; an empty string throws on
		// s[0] and non-digits throw in int.Parse.
		if (s[0] == '0') {
			nrToRet = int.Parse(s.Substring(1));
		} else {
			nrToRet = int.Parse(s);
		}
		return nrToRet;
	}

	//This function removes day saves that are later than given day
	private static void ClearSavedGamesUntillDay(int Day, bool beforeWasSomethingToRemove) {
		// Removes day saves whose two-digit day is above Day, removing cloud copies first for the
		// same reason as RemoveUnneededSaves.
		string currentPath = profileDaySavesPath;
		
		DirectoryInfo dirInfo = new DirectoryInfo(currentPath);
		
		FileInfo[] files = dirInfo.GetFiles();
		List<FileInfo> filesToRemove = new List<FileInfo>();
		foreach (FileInfo SingleFile in files) {
			int curday = GiveIntFromString(SingleFile.Name.Substring(11, 2));
			if (curday > Day) {
				filesToRemove.Add(SingleFile);
			}
		}
		bool SaveRemovedOnCloud = false;
		if (filesToRemove.Count > 0) {
			SaveRemovedOnCloud = true;
		}
		foreach (FileInfo File_ in filesToRemove) {
			DeleteSaveOnCloud(CreateSaveDescForSave(File_).Title);
		}
		while (filesToRemove.Count > 0) {
			filesToRemove[filesToRemove.Count - 1].Delete();
			filesToRemove.RemoveAt(filesToRemove.Count - 1);
		}
		// If either pass removed files, the profile info is rewritten and its cloud description
		// sent again so the cloud time follows.
		if (SaveRemovedOnCloud || beforeWasSomethingToRemove) {
			ProfileChooser.WriteToProfileInfo(profileStruct.GameOver, DateTime.Now);
			ModificateSaveOnCloud(CreateSaveDescForProfInfo(new FileInfo(choosenProfilePath)));
		}
	}

	//This function clears data used for auto save
	public static void ClearAutoSaveData() {
		// Resets load and staging state and unpauses time; LoadGameOnDemand calls it first.
		// sceneDump, the Goals and Tickets staging and SpecificEventCars are left untouched.
		tryToLoad = false;

		Game.Instance.PauseTime(false);

		activeNPCEvents.Clear();
		reusableNPCEvents.Clear();
		doneEvents.Clear();
		specialEvents.Clear();
		specialEventsToSave.Clear();

		slots.Clear();
		actors.Clear();
		actorsToSave.Clear();

		timerEvents.Clear();
		timerNPCs.Clear();

		eventsForcedSave.Clear();
	}

	public static List<Story.Event> GetTimerEventFromLoad() {
		// Builds new Story.Event objects on each call, or returns null when no load supplied TE.
		if (timerEventsToLoad != null) {
			List<Story.Event> eventsToRet = new List<Story.Event>();
			foreach (EventToSave ETS in timerEventsToLoad) {
				eventsToRet.Add(GetStoryEvent(ETS));
			}
			return eventsToRet;
		}
		return null;
	}

	public static List<int> GetTimerTimeFromLoad() {
		if (timerEventsToLoad != null) {
			List<int> intToRet = new List<int>();
			foreach (int INT in timerTimesToLoad) {
				intToRet.Add(INT);
			}
			return intToRet;
		}
		return null;
	}

	public static StoryNPCToSave GetStoryNPCToSave(StoryNPC SN) {
		// Captures the StoryNPC flags, its attached event converted through GetEventToSave, its
		// position and its object name.
		StoryNPCToSave SNTS = new StoryNPCToSave(SN.IsClickable, SN.ContinueAction, SN.ForcedBreak, SN.AttachedEvent, SN.AutoActivate, SN.wasActivated, SN.ForcedFinish, SN.IsDuringConversation, SN.IsSelected, SN.Passive, SN.LastConversation, SN.TriggerReached, SN.gameObject.transform.position, SN.lastDoneTaskID, SN.gameObject.name);
		return SNTS;
	}

	public static StoryNPC TransformStoryNPC(StoryNPC SN, StoryNPCToSave SNTS) {
		// Applies saved flags and a rebuilt attached event to an existing StoryNPC and returns
		// that same instance; the saved position and actor name aren't applied here.
		SN.IsClickable = SNTS.IsClickable;
		SN.ContinueAction = SNTS.ContinueAction;
		SN.ForcedBreak = SNTS.ForcedBreak;
		SN.AttachedEvent = GetStoryEvent(SNTS.AttachedEvent);
		SN.AutoActivate = SNTS.AutoActivate;
		SN.wasActivated = SNTS.wasActivated;
		SN.ForcedFinish = SNTS.forcedFinish;
		SN.IsDuringConversation = SNTS.IsDuringConversation;
		SN.IsSelected = SNTS.IsSelected;
		SN.Passive = SNTS.passive;
		SN.LastConversation = SNTS.lastConversation;
		SN.TriggerReached = SNTS.triggerReached;
		SN.lastDoneTaskID = SNTS.lastDoneTaskID;
		return SN;
	}

	public static BehaviourTreeToSave GetBehaviourTreeToSave(BehaviorTree tree) {
		// Keeps execution status, enabled and start-when-enabled; TransformBehaviourTree writes
		// the same three back onto an existing tree.
		BehaviourTreeToSave BTTS = new BehaviourTreeToSave(tree.ExecutionStatus, tree.enabled, tree.StartWhenEnabled);
		return BTTS;
	}

	public static BehaviorTree TransformBehaviourTree(BehaviorTree tree, BehaviourTreeToSave BTTS) {
		tree.ExecutionStatus = BTTS.ExecutionStatus;
		tree.enabled = BTTS.enabled;
		tree.StartWhenEnabled = BTTS.StartWhenEnabled;
		return tree;
	}

	public static List<CarSlot> GetSpecificEventCars() {
		return SpecificEventCars;
	}

	public static void AddSpecificEventCar(string C, int S) {
		CarSlot singleCarSlot = new CarSlot(C, S);
		// CarSlot compares by value, so the same car and slot pair is stored once and Remove finds
		// it by value too.
		if (!SpecificEventCars.Contains(singleCarSlot)) {
			SpecificEventCars.Add(singleCarSlot);
		}
	}

	public static void RemoveSpecificEventCar(string C, int S) {
		CarSlot singleCarSlot = new CarSlot(C, S);
		if (SpecificEventCars.Contains(singleCarSlot)) {
			SpecificEventCars.Remove(singleCarSlot);
		}
	}

	public static List<CarSlot> SaveSpecificEventCars() {
		// Returns the live list itself, so a snapshot's SEC follows later Add and Remove calls
		// until it is serialized.
		return SpecificEventCars;
	}

	public static void LoadSpecificEventCars(List<CarSlot> SEC) {
		// A null list does nothing; for each entry only the car name reaches the traffic manager,
		// the slot number is not passed on.
		if (SEC != null) {
			foreach (CarSlot CS in SEC) {
				Game.Instance.trafficManager.AddSpecificEventCar(CS.car);
			}
		}
	}

	public static bool AreThereSavesToLoad() {
		// True when the in-day folder holds any file; a missing folder makes GetFiles throw.
		string currentPath = profileInDaySavesPath;
		DirectoryInfo dirInfo = new DirectoryInfo(currentPath);
		FileInfo[] files = dirInfo.GetFiles();

		return files.Length > 0;
	}

	//This function return last saved day based on filename
	public static FileInfo GetLastSavedDay(string p = "NO") {
		// "NO" stands for the day-save folder; on equal days the first file the listing returns is
		// kept, as the comparison is strict.
		string currentPath = p;

		int tmpday=-1;
		FileInfo fileToRet = null;

		if (currentPath == "NO") {
			currentPath = profileDaySavesPath;
		}

		DirectoryInfo dirInfo = new DirectoryInfo(currentPath);

		FileInfo[] files = dirInfo.GetFiles();
		foreach (FileInfo SingleFile in files) {
			int currday = GiveIntFromString(SingleFile.Name.Substring(11, 2));
			if (currday > tmpday) {
				fileToRet = SingleFile;
				tmpday = currday;
			}
		}

		return fileToRet;
	}

	public static Dictionary<string, int> ReadDataFromSave(FileInfo SaveFile) {
		// Reads the whole file as plain UTF-8 JSON of Globals.SavedData, looping because
		// Stream.Read may return fewer bytes than requested; an empty file logs a warning and
		// gives null.
		using (Stream output = File.Open(SaveFile.FullName, FileMode.Open))
		{
			int length = (int)output.Length;
			byte[] bytes = new byte[length];
			int count;
			int sum = 0;
			while ((count = output.Read(bytes, sum, length - sum)) > 0) {
				sum += count;
			}
			UTF8Encoding encoding = new UTF8Encoding();
			string load = encoding.GetString(bytes);
			if (load.Length > 0) {
				Globals.SavedData savedData = JsonConvert.DeserializeObject<Globals.SavedData>(load);
				Dictionary<string, int> DicVer = savedData.GameVariables;
				return DicVer;
			} else {
				Debug.LogWarning("[Globals] Saved game could not be loaded");
				return null;
			}
		}
	}
	
	public static Dictionary<string, int> ReadDataFromAutoSave(FileInfo SaveFile) {
		// Tries the zip form first and returns GameVariables from the snapshot's SDTS. If the
		// archived JSON fails to parse, ClearCloud starts, deleting every cloud save, and null is
		// returned; if opening or extracting the archive throws, the file is parsed as plain JSON
		// text instead.
		try {
			using (ZipFile zip = ZipFile.Read(SaveFile.FullName))
			{
				using (MemoryStream zipContent = new MemoryStream()) {
					using (StreamReader zipContentReader = new StreamReader(zipContent)) {
						zip["Save"].Extract(zipContent);
						zipContent.Position = 0;
						try {
							StructToSave savedData = JsonConvert.DeserializeObject<StructToSave>(zipContentReader.ReadToEnd());
							Dictionary<string, int> DicVer = savedData.SDTS.GameVariables;
							return DicVer;
						} catch(Exception) {
							ClearCloud();
							return null;
						}
					}
				}
			}
		} catch(Exception) {
			StructToSave savedData = JsonConvert.DeserializeObject<StructToSave>(File.ReadAllText(SaveFile.FullName));
			Dictionary<string, int> DicVer = savedData.SDTS.GameVariables;
			return DicVer;
		}
	}

	//This function saves data about fire
	public static FireToSave SaveFireManager(Fire CurrentFire) {
		// A building fire records the first aux number of its event and a person fire the event's
		// actor name, leaving the other at -1 or empty. Window states and the current and
		// non-burnt window numbers come from Fire.CurrentFireBuilding whichever type burns.
		string CurrentFirePerson = string.Empty;
		int CurrentFireBuilding = -1;
		if (Fire.type == Fire.Firetype.Building) {
			CurrentFireBuilding = CurrentFire.storyEvent.aux[0];
		} else if (Fire.type == Fire.Firetype.Person) {
			CurrentFirePerson = CurrentFire.storyEvent.actor;
		}

		List<FireWindowToSave> FWTS = new List<FireWindowToSave>();
		foreach (FireWindow FW in Fire.CurrentFireBuilding.windows) {
			FWTS.Add(new FireWindowToSave(FW.individualNumber, FW.IsBurning(), FW.isLast, FW.IHU, FW.FD, FW.FDL, FW.FDR));
		}
		int CFW = Fire.CurrentFireBuilding.CFW.individualNumber;
		List<int> NBW = new List<int>();
		foreach (FireWindow FW in Fire.CurrentFireBuilding.NBW) {
			NBW.Add(FW.individualNumber);
		}
		CurrentFireBuildingToSave CFBTS = new CurrentFireBuildingToSave(FWTS, CFW, NBW);

		return new FireToSave(Fire.type, CurrentFireBuilding, CFBTS, CurrentFirePerson, Fire.TruckCalled, GetEventToSave(CurrentFire.storyEvent), CurrentFireBuilding, CurrentFire.firetruckDelay);
	}





	#region CloudSave

	/// <summary>
	/// Set once the platform manager reports it is initialized.
	/// </summary>
	private static bool _platformConnected = false;
	/// <summary>
	/// Starts Connected; most cloud methods return at once while it is Disconnected, and
	/// CloudSaveClearCoroutine waits instead.
	/// </summary>
	private static ConnectionState cloudConnectionState = ConnectionState.Connected;
	/// <summary>
	/// Cloud save descriptions from the last request; null until DescriptionsLoaded or
	/// DescriptionsLoadedAndroid fills it, and SynchronizeSaves waits on that.
	/// </summary>
	private static List<GameSaveDescription> _gSaves;
	/// <summary>
	/// True while one cloud load is outstanding; LoadGameSaveCoroutines sets it and
	/// LoadGameSaveResult clears it, so files are fetched one at a time.
	/// </summary>
	private static bool loadingSave = false;
	private static DateTime syncStartTime;
	public static bool Synchronizing = false;
	/// <summary>
	/// Cleared when profile comparison or transfer finishes; SynchronizeSaves and
	/// CompareProfilesInfos poll it, and CheckCloudSaves sets it back to true.
	/// </summary>
	private static bool notEndYet = true;
	/// <summary>
	/// Set while CloudSaveClearCoroutine waits for DescriptionsLoadedAndroid to deliver a list.
	/// </summary>
	private static bool waitForAndroidCloud = false;
	
	#region Public
	
	public static bool PlatformConnected {
		get { return _platformConnected; }
		set {
			_platformConnected = value;
			Debug.Log("Platform Connected:" + value);
		}
	}
	
	public static ConnectionState CloudConnectionState {
		get {
			return cloudConnectionState;
		}
		set {
			// Logs only when the state actually changes.
			ConnectionState previousState = cloudConnectionState;
			cloudConnectionState = value;
			if (previousState != value) {
				Debug.Log("Connection State changed from " + previousState + " to " + value);
			}
		}
	}
	
	#endregion Public
	#region InitSynchronization
	
	private static IEnumerator InitSynchronization() {
		// Waits for the platform manager to initialize, then sets PlatformConnected, which
		// RequestAfterConnection polls.
		if (CloudConnectionState == ConnectionState.Disconnected) {
			Synchronizing = false;
			yield break;
		}
		
		while (!GamingPlatformManager.Initialized) {
			yield return null;
		}
		PlatformConnected = true;
		Debug.Log("[InGameSaveManager]InitSynchronization() GamingPlatformManager initialized");
	}
	
	private static IEnumerator RequestAfterConnection() {
		if (CloudConnectionState == ConnectionState.Disconnected) {
			Synchronizing = false;
			yield break;
		}
		while (!PlatformConnected) {
			yield return null;
		}
		// Removing the handler before adding it keeps a single subscription when synchronization
		// starts again.
		GamingPlatformManager.GameSaves.GameSavesDescriptionsLoaded -= DescriptionsLoaded;
		GamingPlatformManager.GameSaves.GameSavesDescriptionsLoaded += DescriptionsLoaded;
		GamingPlatformManager.GameSaves.RequestForGameSavesDescriptions();
		
		Debug.Log("[InGameSaveManager]RequestAfterConnection() Await for GameSavesDescriptions from ");
	}
	
	public static List<GameSaveDescription> gSaves {
		get { return _gSaves; }
		private set { _gSaves = value; }
	}
	
	private static void DescriptionsLoaded(List<GameSaveDescription> allSaves) {
		Debug.Log("[InGameSaveManager]DescriptionsLoaded() Descriptions loaded successfully");
		// While Disconnected, _gSaves is left as it is; otherwise it takes the new list, or null
		// when the platform isn't connected or no list arrived.
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		if (PlatformConnected && allSaves != null) {
			_gSaves = allSaves;
			Debug.Log("There was " + _gSaves.Count + " saves");
		} else {
			_gSaves = null;
			Debug.Log("There was no saves");
		}
	}
	
	#endregion InitSynchronization
	#region DeleteSave
	
	private static void DeleteSaveOnCloud(string title) {
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		if (PlatformConnected) {
			Debug.Log("[InGameSaveManager]Delete save: " + title + " " + (_gSaves != null ? _gSaves.Count : 0));
			// Path separators in titles become "__" before the call, and LoadGameSaveResult turns
			// "__" back into separators; a title already converted passes through unchanged.
			if (title.Contains("/") || title.Contains(Path.DirectorySeparatorChar+"")) {
				title = title.Replace("/", "__").Replace(Path.DirectorySeparatorChar+"", "__");
				Debug.Log("[InGameSaveManager]DeleteSaveOnCloud()" + title);
			}
			GamingPlatformManager.GameSaves.DeleteSavedGame(title);
		}
	}

	private static void LogSaveTitles(List<GameSaveDescription> allSaves) {
		foreach(GameSaveDescription desc in allSaves) {
			Debug.LogError(desc.Title);
		}
	}
	
	#endregion DeleteSave
	#region ModificateSave
	
	private static void ModificateSaveOnCloud(GameSaveDescription saveDesc) {
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		// A modification is sent as an AddSaveToCloud of the same description.
		if (PlatformConnected) {
			Debug.Log("[InGameSaveManager]Modificate save: " + saveDesc.Title + " " + (_gSaves != null ? _gSaves.Count : 0));
			AddSaveToCloud(saveDesc);
		}
	}
	
	#endregion ModificateSave
	#region AddSave
	
	private static void AddSaveToCloud(GameSaveDescription saveDesc) {
		// BLAD is what GetSlotName and GetSaveFolder return for a path matching no slot or save
		// folder, so such descriptions are never uploaded.
		if (saveDesc.Title.Contains("BLAD")) {
			return;
		}
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		if (PlatformConnected) {
			Debug.Log("[InGameSaveManager]Add save: "+saveDesc.Title + " " + (_gSaves != null ? _gSaves.Count : 0));
			// The title is read as a path relative to the Profiles folder, the slot/folder/file
			// form CreateSaveDescForSave builds, which is why separators are converted only after
			// the read.
			byte[] byteArr = File.ReadAllBytes(Application.persistentDataPath + Path.DirectorySeparatorChar + "Profiles" + Path.DirectorySeparatorChar + saveDesc.Title);
			Debug.Log("[InGameSaveManager]Wysylam " + byteArr.Length + " bytow");
			GameSave save = new GameSave();
			save.SaveDescription = saveDesc;
			save.Data = byteArr;
			// TotalPlayedTime holds the ticks from a fixed reference date to now.
			save.SaveDescription.TotalPlayedTime = (DateTime.Now - new DateTime(2018, 1, 1)).Ticks;
			
			if (save.SaveDescription.Title.Contains("/") || save.SaveDescription.Title.Contains(Path.DirectorySeparatorChar + "")) {
				save.SaveDescription.Title = save.SaveDescription.Title.Replace("/", "__").Replace(Path.DirectorySeparatorChar + "", "__");
				Debug.Log("[InGameSaveManager]AddSaveToCloud()" + save.SaveDescription.Title);
			}
			GamingPlatformManager.GameSaves.SaveGame(save);
		}
	}
	#endregion AddSave
	#region Synch

	//This function filter saves to display only those that matters, profileinfos
	private static List<GameSaveDescription> GetProfileInfos(List<GameSaveDescription> saves) {
		// Keeps descriptions whose title contains ProfileInfo, for comparing profile times.
		List<GameSaveDescription> FuncToRet = new List<GameSaveDescription>();
		foreach(GameSaveDescription singleDesc in saves) {
			if (singleDesc.Title.Contains("ProfileInfo")) {
				FuncToRet.Add(singleDesc);
			}
		}
		return FuncToRet;
	}
	
	private static IEnumerator CompareProfilesInfos(List<GameSaveDescription> localProfiles, List<GameSaveDescription> cloudProfiles) {
		// Only SLOT1 is compared: if several titles contain it the last wins, and if none does the
		// newly constructed description is passed on.
		GameSaveDescription localProfile1 = new GameSaveDescription(),
		cloudProfile1 = new GameSaveDescription();

		foreach(GameSaveDescription desc in localProfiles) {
			if (desc.Title.Contains("SLOT1")) {
				Debug.Log("[InGameSaveManager]Local found");
				localProfile1 = desc;
			}
		}

		foreach(GameSaveDescription desc in cloudProfiles) {
			if (desc.Title.Contains("SLOT1")) {
				Debug.Log("[InGameSaveManager]Cloud found");
				cloudProfile1 = desc;
			}
		}
		
		Debug.Log("[InGameSaveManager]Compare L1");
		CompareProfiles(localProfile1, cloudProfile1);
		// Waits until CompareProfiles, or the download it started, sets notEndYet to false.
		while (notEndYet) {
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	private static void CompareProfiles(GameSaveDescription localProfile, GameSaveDescription cloudProfile) {
		// TextDescription holds the profile's last save time as DateTime text and is parsed back
		// here; a side with no time receives the other side's files, and equal times do nothing.
		DateTime localTime = new DateTime();
		DateTime cloudTime = new DateTime();
		bool clearLocal=false, clearCloud=false;
		Debug.Log("[InGameSaveManager]" + localProfile.Title + " " + localProfile.TextDescription + "<>" + cloudProfile.Title + " " + cloudProfile.TextDescription);
		if (localProfile != null && localProfile.TextDescription != null) {
			localTime = DateTime.Parse(localProfile.TextDescription);
		} else {
			clearLocal = true;
		}
		if (cloudProfile != null && cloudProfile.TextDescription != null) {
			cloudTime = DateTime.Parse(cloudProfile.TextDescription);
		} else {
			clearCloud = true;
		}
		
		if (clearLocal && clearCloud) {
			Debug.LogError("local and cloud are empty");
			return;
		} else if (clearLocal) {
			Debug.Log("[InGameSaveManager]Cloud profile is newer, download saves from cloud for:" + localProfile.Title);
			DownloadProfile(cloudProfile);
			return;
		} else if (clearCloud) {
			Debug.Log("[InGameSaveManager]Local profile is newer, upload saves to cloud for:" + localProfile.Title);
			UploadProfile(localProfile);
			notEndYet = false;
			return;
		}
		
		if (localTime < cloudTime) {
			Debug.Log("[InGameSaveManager]Cloud profile is newer, download saves from cloud for:" + localProfile.Title);
			DownloadProfile(cloudProfile);
		} else if (localTime > cloudTime) {
			Debug.Log("[InGameSaveManager]Local profile is newer, upload saves to cloud for:" + localProfile.Title);
			UploadProfile(localProfile);
			notEndYet = false;
		} else if (localTime == cloudTime) {
			Debug.Log("[InGameSaveManager]Local and Cloud Profile are same, do nothing");
			notEndYet = false;
		}
	}
	
	private static void UploadProfile(GameSaveDescription profileInfo) {
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		string profileFolderName = string.Empty;
		// The slot comes from the title; a title naming none of SLOT1 to SLOT3 leaves the folder
		// name empty, which Contains matches in every title.
		if (profileInfo.Title.Contains("SLOT1")) {
			profileFolderName = "SLOT1";
		} else if (profileInfo.Title.Contains("SLOT2")) {
			profileFolderName = "SLOT2";
		} else if (profileInfo.Title.Contains("SLOT3")) {
			profileFolderName = "SLOT3";
		}
		DirectoryInfo profileFolder = new DirectoryInfo(Application.persistentDataPath + Path.DirectorySeparatorChar + "Profiles" + Path.DirectorySeparatorChar + profileFolderName);
		List<GameSaveDescription> FilesRelatedToProfileFolder = new List<GameSaveDescription>();
		foreach (GameSaveDescription desc in _gSaves) {
			if (desc.Title.Contains(profileFolderName)) {
				FilesRelatedToProfileFolder.Add(desc);
			}
		}
		// The slot's existing cloud files are deleted through a copied array, then the local
		// folder is uploaded afresh.
		GameSaveDescription[] array = FilesRelatedToProfileFolder.ToArray();
		for (int i = array.Length - 1; i >= 0; --i) {
			DeleteSaveOnCloud(array[i].Title);
		}
		PushProfileFolderToCloud(profileFolder);
	}
	
	private static void PullProfileFolderFromCloud(DirectoryInfo profileFolder, string profileFolderName) {
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		// Collects the slot's cloud titles and fetches them through LoadGameSaveCoroutines.
		List<GameSaveDescription> FilesRelatedToProfileFolder = new List<GameSaveDescription>();
		foreach(GameSaveDescription desc in _gSaves) {
			if (desc.Title.Contains(profileFolderName)) {
				FilesRelatedToProfileFolder.Add(desc);
			}
		}
		Game.Instance.StartCoroutine(LoadGameSaveCoroutines(FilesRelatedToProfileFolder));
	}
	
	private static IEnumerator LoadGameSaveCoroutines(List<GameSaveDescription> profileSaves) {
		foreach (GameSaveDescription item in profileSaves) {
			// Requests one save at a time: loadingSave is set before each request and cleared by
			// LoadGameSaveResult, which this loop waits for; after the last one the local index is
			// rebuilt and notEndYet cleared.
			while (loadingSave) {
				yield return null;
			}
			Debug.Log("[InGameSaveManager]Looking for " + item.Title + " on icloud");
			loadingSave = true;
			GamingPlatformManager.GameSaves.LoadGame(item.Title);
		}
		while (loadingSave) {
			yield return null;
		}
		GameSavesDescriptionsFileControl();
		notEndYet = false;
	}
	
	private static void PushProfileFolderToCloud(DirectoryInfo slotFolder) {
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		List<GameSaveDescription> filesToSave = new List<GameSaveDescription>();
		// Describes each file one folder level below the slot as slot/subfolder/file, plus
		// ProfileInfo.json described by its last save time; other files directly in the slot
		// folder aren't sent.
		string name = slotFolder.Name;
		foreach (DirectoryInfo SDI in slotFolder.GetDirectories()) {
			name = slotFolder.Name + Path.DirectorySeparatorChar + SDI.Name;
			foreach (FileInfo FI in SDI.GetFiles()) {
				name = slotFolder.Name + Path.DirectorySeparatorChar + SDI.Name + Path.DirectorySeparatorChar + FI.Name;
				GameSaveDescription gsd = new GameSaveDescription();
				gsd.Title = name;
				gsd.TextDescription = name;
				filesToSave.Add(gsd);
			}
		}
		name = slotFolder.Name + Path.DirectorySeparatorChar + "ProfileInfo.json";
		
		GameSaveDescription GSD = new GameSaveDescription();
		GSD.Title = name;
		GSD.TextDescription = GetTimeFromProfileInfo(slotFolder.FullName).ToString();
		filesToSave.Add(GSD);
		
		foreach (GameSaveDescription saveFile in filesToSave) {
			AddSaveToCloud(saveFile);
		}
	}
	
	private static void DownloadProfile(GameSaveDescription profileInfo) {
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		string profileFolderName = string.Empty;
		if (profileInfo.Title.Contains("SLOT1")) {
			profileFolderName = "SLOT1";
		} else if (profileInfo.Title.Contains("SLOT2")) {
			profileFolderName = "SLOT2";
		} else if (profileInfo.Title.Contains("SLOT3")) {
			profileFolderName = "SLOT3";
		}
		DirectoryInfo profileFolder = new DirectoryInfo(Application.persistentDataPath + Path.DirectorySeparatorChar + "Profiles" + Path.DirectorySeparatorChar + profileFolderName);
		// Local slot files are deleted before the pull while the subfolders stay, so
		// File.WriteAllBytes in LoadGameSaveResult, which doesn't create folders, can write into
		// them.
		ClearProfile(profileFolder);
		PullProfileFolderFromCloud(profileFolder, profileFolderName);
	}
	
	//the core of synchronization, compares local and cloud profile infos and uploads or downloads saves accordingly
	private static IEnumerator SynchronizeSaves() {
		// This while acts as an if and stops at once when Disconnected.
		while (CloudConnectionState == ConnectionState.Disconnected) {
			Synchronizing = false;
			yield break;
		}
		
		// Waits for the description request from RequestAfterConnection to fill _gSaves.
		while (_gSaves == null) {
			yield return new WaitForSeconds(0.1f);
		}
		
		Synchronizing = true;
		
		syncStartTime = DateTime.Now;
		
		Debug.Log("[InGameSaveManager]SynchronizeSaves() I found " + _gSaves.Count + " saves on cloud");
		// LoadGameSaveResult has to be subscribed before the download path issues any LoadGame
		// request.
		GamingPlatformManager.GameSaves.LoadGameSaveResult -= LoadGameSaveResult;
		GamingPlatformManager.GameSaves.LoadGameSaveResult += LoadGameSaveResult;
		
		string path = Application.persistentDataPath + Path.DirectorySeparatorChar + "Profiles";
		string gameSavesDescriptionsFileName = "BeatCopMainSave.json";
		
		string fullPath = path + Path.DirectorySeparatorChar + gameSavesDescriptionsFileName;
		List<GameSaveDescription> localSaves = new List<GameSaveDescription>();
		// Reads the local index written by GameSavesDescriptionsFileControl, using the same file
		// and entry names.
		using (ZipFile zip = ZipFile.Read(fullPath))
		{
			using (MemoryStream zipContent = new MemoryStream()) {
				using (StreamReader zipContentReader = new StreamReader(zipContent)) {
					zip["BeatCopMainSave"].Extract(zipContent);
					zipContent.Position = 0;
					string load = zipContentReader.ReadToEnd();
					localSaves = JsonConvert.DeserializeObject<List<GameSaveDescription>>(load);
				}
			}
		}
		Debug.Log("[InGameSaveManager]SynchronizeSaves() I found " + localSaves.Count + " saves on local device");
		// An empty cloud receives every local description; otherwise profile infos are compared
		// and one side overwrites the other.
		if (_gSaves.Count == 0) {
			foreach (GameSaveDescription singleDesc in localSaves) {
				AddSaveToCloud(singleDesc);
			}
			notEndYet = false;
		} else {
			List<GameSaveDescription> cloudProfiles = GetProfileInfos(_gSaves);
			List<GameSaveDescription> localProfiles = GetProfileInfos(localSaves);
			Game.Instance.StartCoroutine(CompareProfilesInfos(localProfiles, cloudProfiles));
		}
		
		while (notEndYet) {
			yield return new WaitForSeconds(0.1f);
		}
		
		// After comparison ends, waits for the platform's pending operations before refreshing the
		// main menu buttons; an exception from the refresh is ignored.
		while (GamingPlatformManager.GameSaves.Synchronizing) {
			yield return null;
		}
		
		TimeSpan temp = DateTime.Now - syncStartTime;
		Debug.LogError("[InGameSaveManager]SynchronizeSaves() Sync Time = " + temp.Minutes + "." + temp.Seconds + "." + temp.Milliseconds);
		try {
			MainMenu.Instance.checkButtons();
		} catch (Exception) {
		}
		Synchronizing = false;
	}
	
	private static void LoadGameSaveResult(GameSave gameSave) {
		try {
			if (gameSave != null) {
				Debug.Log("[InGameSaveManager]Received " + gameSave.Data.Length + " bytes for " + gameSave.SaveDescription.Title);
				// Rewrites the in-day folder name written with a lowercase s to the casing
				// GetSaveFolder matches.
				gameSave.SaveDescription.Title = gameSave.SaveDescription.Title.Replace($"BeatCopInDaysaves{SAVE_GAME_VERSION:D2}", $"BeatCopInDaySaves{SAVE_GAME_VERSION:D2}");
				string profilesDir = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "Profiles"));
				// The title, with "__" turned back into separators, is resolved under Profiles;
				// only a path that stays inside that folder is written, so a title whose ..
				// segments lead outside it is skipped.
				string temp = Path.GetFullPath(Path.Combine(profilesDir, gameSave.SaveDescription.Title.Replace("__", Path.DirectorySeparatorChar + "")));
				if (IsInsideFolder(temp, profilesDir)) {
					File.WriteAllBytes(temp, gameSave.Data);
				} else {
					Debug.LogWarning("[InGameSaveManager]Skipping save outside profiles folder: " + gameSave.SaveDescription.Title);
				}
			} else {
				Debug.Log("[InGameSaveManager]No save to Load");
			}
			// loadingSave is cleared on success, on a null save, and before an exception
			// propagates, so LoadGameSaveCoroutines can go on.
			loadingSave = false;
		} catch(Exception e) {
			// Logs the whole data folder and ends the wait for this load before the exception is
			// rethrown.
			RecursiveDirectorySearchFunction(new DirectoryInfo(Application.persistentDataPath));
			loadingSave = false;
			throw e;
		}
	}
	private static bool IsInsideFolder(string fullPath, string folder) {
		// Appending a separator to the root keeps a sibling such as Profiles2 from matching
		// Profiles by prefix; the ordinal comparison is case-sensitive.
		string root = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		return fullPath.StartsWith(root, StringComparison.Ordinal);
	}

	private static void RecursiveDirectorySearchFunction(DirectoryInfo dir) {
		// Logs folders depth-first, each folder's files after its subfolders.
		Debug.Log(dir.FullName);
		foreach (DirectoryInfo folder in dir.GetDirectories()) {
			RecursiveDirectorySearchFunction(folder);
		}
		foreach (FileInfo file in dir.GetFiles()) {
			Debug.Log(file.FullName);
		}
	}
	
	public static void CheckCloudSaves() {
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		// Marks synchronization as running and resets notEndYet, then starts three coroutines
		// together that order themselves by polling PlatformConnected and _gSaves.
		Synchronizing = true;
		notEndYet = true;
		if (GamingPlatformManager.GameSaves.Initialized) {
			Debug.Log("[InGameSaveManager]CheckCloudSaves() GameSaves initialized");
		} else {
			Debug.Log("[InGameSaveManager]CheckCloudSaves() GameSaves not initialized yet");
		}
		
		Game.Instance.StartCoroutine(InitSynchronization());
		Game.Instance.StartCoroutine(RequestAfterConnection());
		Game.Instance.StartCoroutine(SynchronizeSaves());
	}
	
	public static void GameSavesDescriptionsFileControl() {
		string path = Application.persistentDataPath + Path.DirectorySeparatorChar + "Profiles";
		string gameSavesDescriptionsFileName = "BeatCopMainSave.json";
		
		string fullPath = path + Path.DirectorySeparatorChar + gameSavesDescriptionsFileName;
		// Creates the standard profile folders when Profiles is missing, then describes every file
		// one level below each slot folder plus each slot's ProfileInfo.json, and saves the list
		// as the zip entry SynchronizeSaves reads. File descriptions repeat their relative path;
		// the profile info carries its last save time.
		if (!Directory.Exists(path)) {
			ProfileChooser.SetStandardFolderStruct();
		}
		
		DirectoryInfo profilesFolder = new DirectoryInfo(path);
		List<GameSaveDescription> gameSavesDescriptions = new List<GameSaveDescription>();
		foreach (DirectoryInfo profileFolder in profilesFolder.GetDirectories()) {
			string singleInfo = profileFolder.Name;
			foreach (DirectoryInfo SDI in profileFolder.GetDirectories()) {
				singleInfo = profileFolder.Name + Path.DirectorySeparatorChar + SDI.Name;
				foreach (FileInfo Day_info in SDI.GetFiles()) {
					singleInfo = profileFolder.Name + Path.DirectorySeparatorChar + SDI.Name + Path.DirectorySeparatorChar + Day_info.Name;
					GameSaveDescription gsd = new GameSaveDescription();
					gsd.Title = singleInfo;
					gsd.TextDescription = singleInfo;
					gameSavesDescriptions.Add(gsd);
				}
			}
			singleInfo = profileFolder.Name + Path.DirectorySeparatorChar + "ProfileInfo.json";
			GameSaveDescription GSD = new GameSaveDescription();
			GSD.Title = singleInfo;
			GSD.TextDescription = GetTimeFromProfileInfo(profileFolder.FullName).ToString();
			gameSavesDescriptions.Add(GSD);
		}
		using (Stream output = File.Open(fullPath, FileMode.Create)) {
			string save = JsonConvert.SerializeObject(gameSavesDescriptions, Formatting.Indented);
			UTF8Encoding encoding = new UTF8Encoding();
			byte[] bytes = encoding.GetBytes(save);
			output.Write(bytes, 0, bytes.Length);
		}
		
		using (ZipFile zip = new ZipFile())
		{
			zip.ParallelDeflateThreshold = -1;
			zip.AddEntry("BeatCopMainSave", JsonConvert.SerializeObject(gameSavesDescriptions, Formatting.None));
			zip.Save(fullPath);
		}
	}
	
	#endregion Synch
	#region Clear

	//This function removes every save in cloud
	public static void ClearCloud() {
		// Deletes every cloud save asynchronously; ReadDataFromAutoSave and GetTimeFromProfileInfo
		// start it when an archived file's JSON can't be parsed.
		Game.Instance.StartCoroutine(CloudSaveClearCoroutine());
	}

	public static IEnumerator CloudSaveClearCoroutine() {
		// Checks each end of frame until the connection is no longer Disconnected, requests a
		// fresh description list, then deletes each title as listed, without the separator
		// conversion DeleteSaveOnCloud applies.
		while (CloudConnectionState == ConnectionState.Disconnected) {
			yield return new WaitForEndOfFrame();
		}

		waitForAndroidCloud = true;

		GamingPlatformManager.GameSaves.GameSavesDescriptionsLoaded -= DescriptionsLoadedAndroid;
		GamingPlatformManager.GameSaves.GameSavesDescriptionsLoaded += DescriptionsLoadedAndroid;
		GamingPlatformManager.GameSaves.RequestForGameSavesDescriptions();

		while (waitForAndroidCloud) {
			yield return new WaitForEndOfFrame();
		}

		foreach (GameSaveDescription desc in _gSaves) {
			GamingPlatformManager.GameSaves.DeleteSavedGame(desc.Title);
		}
	}

	//This function is description loaded for android. Check if android cloud is missing.
	private static void DescriptionsLoadedAndroid(List<GameSaveDescription> allSaves) {
		Debug.Log("DescriptionsLoaded Done");
		// Same rule as DescriptionsLoaded, but it also releases CloudSaveClearCoroutine by
		// clearing waitForAndroidCloud; when Disconnected it returns before doing so.
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		if (PlatformConnected && allSaves != null) {
			Debug.Log("Was saves");
			_gSaves = allSaves;
		} else {
			Debug.Log("Wasnt save");
			_gSaves = null;
		}
		waitForAndroidCloud = false;
	}

	//This function removes profile folder
	private static void ClearProfile(DirectoryInfo profileFolder) {
		// Deletes files in the slot folder and one level of subfolders, keeps the folders
		// themselves, and rebuilds the local index.
		foreach (DirectoryInfo SDI in profileFolder.GetDirectories()) {
			foreach (FileInfo FI in SDI.GetFiles()) {
				Debug.Log("[InGameSaveManager]Deleting " + FI.Name);
				FI.Delete();
			}
		}
		foreach (FileInfo FI in profileFolder.GetFiles()) {
			Debug.Log("[InGameSaveManager]Deleting " + FI.Name);
			FI.Delete();
		}
		GameSavesDescriptionsFileControl();
	}
	
	#endregion Clear
	#endregion CloudSave

	#region OtherProfilingMethods

	//This function gets time from profileInfo
	private static DateTime GetTimeFromProfileInfo(string profilePath = "") {
		string profileInfoPath = string.Empty;
		// An empty profilePath means choosenProfilePath; a missing ProfileInfo.json yields
		// DateTime.MinValue.
		if (profilePath == string.Empty) {
			profileInfoPath = choosenProfilePath;
		} else {
			profileInfoPath = profilePath;
		}
		string path = profileInfoPath + Path.DirectorySeparatorChar + "ProfileInfo.json";
		if (!File.Exists(path)) {
			Debug.Log("File not exist:" + path);
			return DateTime.MinValue;
		}
		try {
			// Reads the ProfileInfo zip entry; if its JSON fails to parse, ClearCloud starts and
			// the rethrow reaches the outer catch, which, as for an archive that can't be opened,
			// parses the file as plain JSON text.
			using (ZipFile zip = ZipFile.Read(path))
			{
				using (MemoryStream zipContent = new MemoryStream()) {
					using (StreamReader zipContentReader = new StreamReader(zipContent)) {
						zip["ProfileInfo"].Extract(zipContent);
						zipContent.Position = 0;
						try {
							string load = zipContentReader.ReadToEnd();
							ProfileChooser.ProfileInfoStruct profileInfo = JsonConvert.DeserializeObject<ProfileChooser.ProfileInfoStruct>(load);
							return profileInfo.LastSaveTime;
						} catch(Exception e) {
							ClearCloud();
							throw e;
						}
					}
				}
			}
		} catch(Exception) {
			using (MemoryStream zipContent = new MemoryStream()) {
				using (StreamReader zipContentReader = new StreamReader(zipContent)) {
					string load = File.ReadAllText(path);
					ProfileChooser.ProfileInfoStruct profileInfo = JsonConvert.DeserializeObject<ProfileChooser.ProfileInfoStruct>(load);
					return profileInfo.LastSaveTime;
				}
			}
		}
	}

	//This function logs whole directory tree, depth is shown with pluses
	private static void ShowDirectory(string path, int pluscount) {
		// pluscount 0 gives one plus, and each level down adds one.
		string pluses = string.Empty;
		for (int i = 0; i <= pluscount; ++i) {
			pluses += "+";
		}
		Debug.Log(pluses + path);
		foreach (DirectoryInfo folder in new DirectoryInfo(path).GetDirectories()) {
			ShowDirectory(folder.FullName, pluscount + 1);
		}
		foreach (FileInfo file in new DirectoryInfo(path).GetFiles()) {
			Debug.Log(pluses + file.FullName);
		}
	}

	private static string GetSlotName(string path) {
		// The first slot name found anywhere in the full path wins; none gives BLAD, which
		// AddSaveToCloud refuses. GetSlotFolder applies the same checks but returns the slot
		// folder's full path.
		if (path.Contains("SLOT1")) {
			return "SLOT1";
		}
		if (path.Contains("SLOT2")) {
			return "SLOT2";
		}
		if (path.Contains("SLOT3")) {
			return "SLOT3";
		}
		return "BLAD";
	}

	private static string GetSlotFolder(string path) {
		if (path.Contains("SLOT1")) {
			return Application.persistentDataPath + Path.DirectorySeparatorChar + "Profiles" + Path.DirectorySeparatorChar + "SLOT1";
		}
		if (path.Contains("SLOT2")) {
			return Application.persistentDataPath + Path.DirectorySeparatorChar + "Profiles" + Path.DirectorySeparatorChar + "SLOT2";
		}
		if (path.Contains("SLOT3")) {
			return Application.persistentDataPath + Path.DirectorySeparatorChar + "Profiles" + Path.DirectorySeparatorChar + "SLOT3";
		}
		return "BLAD";
	}

	private static string GetSaveFolder(string path) {
		// Recognises the in-day and day save folder names ending in SAVE_GAME_VERSION as two
		// digits.
		if (path.Contains($"BeatCopInDaySaves{SAVE_GAME_VERSION:D2}")) {
			return $"BeatCopInDaySaves{SAVE_GAME_VERSION:D2}";
		}
		if (path.Contains($"BeatCopSaves{SAVE_GAME_VERSION:D2}")) {
			return $"BeatCopSaves{SAVE_GAME_VERSION:D2}";
		}
		return "BLAD";
	}

	//This function creates cloud description for a save file, title is slot, save folder and file name
	private static GameSaveDescription CreateSaveDescForSave(FileInfo saveFile) {
		string title;
		// Builds slot/folder/file, the path under Profiles that AddSaveToCloud reads and, after
		// separator conversion, the cloud title; a file no longer on disk gives null.
		if (File.Exists(saveFile.FullName)) {
			title = GetSlotName(saveFile.FullName) + Path.DirectorySeparatorChar + GetSaveFolder(saveFile.FullName) + Path.DirectorySeparatorChar + saveFile.Name;
		} else {
			Debug.LogError("[InGameSaveManager] File: " + saveFile.FullName + " does not exist.");
			return null;
		}
		GameSaveDescription GSD = new GameSaveDescription();
		GSD.Title = title;
		GSD.TextDescription = title;
		return GSD;
	}

	//This function creates cloud description for profile info, described by its last save time
	private static GameSaveDescription CreateSaveDescForProfInfo(FileInfo profileFile) {
		// Names the slot's ProfileInfo.json and describes it with the last save time read from the
		// slot folder, the value CompareProfiles parses.
		string title = GetSlotName(profileFile.FullName) + Path.DirectorySeparatorChar + "ProfileInfo.json";
		GameSaveDescription GSD = new GameSaveDescription();
		GSD.Title = title;
		GSD.TextDescription = GetTimeFromProfileInfo(GetSlotFolder(profileFile.FullName)).ToString();
		return GSD;
	}

	public static void updateSaveAndProfileInfoOnCloud(CloudChangeMode whatToDo, FileInfo profilePath, FileInfo saveFilePath) {
		if (CloudConnectionState == ConnectionState.Disconnected) {
			return;
		}
		// Add uploads the save, Delete removes its cloud copy and Modificate uploads it again;
		// each then sends the profile info again so its cloud time follows.
		if (whatToDo == CloudChangeMode.Add) {
			AddSaveToCloud(CreateSaveDescForSave(saveFilePath));
			ModificateSaveOnCloud(CreateSaveDescForProfInfo(profilePath));
		} else if (whatToDo == CloudChangeMode.Delete) {
			DeleteSaveOnCloud(CreateSaveDescForSave(saveFilePath).Title);
			ModificateSaveOnCloud(CreateSaveDescForProfInfo(profilePath));
		} else if (whatToDo == CloudChangeMode.Modificate) {
			ModificateSaveOnCloud(CreateSaveDescForSave(saveFilePath));
			ModificateSaveOnCloud(CreateSaveDescForProfInfo(profilePath));
		}
	}

	#endregion OtherProfilingMethods

	#region SaveStructures

	/// <summary>
	/// Live special event holding its actor's GameObject; SaveSpecialEvent converts it to
	/// PersoneEventWithoutGameObject for serialization.
	/// </summary>
	public struct PersonEvent {
		public ActorToSaveStruct actor;
		public EventToSave _event;
		public PersonEvent(ActorToSaveStruct ATSS, EventToSave E) {
			actor = ATSS;
			_event = E;
		}
	}

	public struct PersoneEventWithoutGameObject {
		public ActorToSaveStructWithoutGameObject actor;
		public EventToSave _event;
		public PersoneEventWithoutGameObject(ActorToSaveStructWithoutGameObject ATSSWG, EventToSave E) {
			actor = ATSSWG;
			_event = E;
		}
	}

	public struct Stats {
		public int police;
		public int mafia;
		public int gang;
		public int people;
		public int money;
		public int stamina;
		public Stats(int po, int ma, int g, int pe, int mo, int s) {
			police = po;
			mafia = ma;
			gang = g;
			people = pe;
			money = mo;
			stamina = s;
		}
	}

	/// <summary>
	/// Parking slot record; nametoSpawn NO_CAR with null info marks an empty slot, and
	/// forceTicketActivation is copied as is from the slot, null included.
	/// </summary>
	public struct parkedCar {
		public string nametoSpawn;
		public int parkTime;
		public CarInfo info;
		public bool? forceTicketActivation;
		public bool isReservedForEventCar;
		public bool isSearched;
		public bool isSpecifingParkingCar;
		public bool isTicketed;
		public parkedCar(string N, int T, CarInfo I, bool? fTA, bool iRFEC, bool iS, bool iSPC, bool iT) {
			nametoSpawn = N;
			parkTime = T;
			info = I;
			forceTicketActivation = fTA;
			isReservedForEventCar = iRFEC;
			isSearched = iS;
			isSpecifingParkingCar = iSPC;
			isTicketed = iT;
		}
	}

	/// <summary>
	/// Live actor record; position is read from the transform at construction and is zero when the
	/// transform is null.
	/// </summary>
	public struct ActorToSaveStruct {
		public GameObject wholeObject;
		public Transform objectTransform;
		public Vector3 position;
		public ActorDefinition actorDefinition;
		public int actorIndex;
		public PassingNPCToSave pNTS;
		public SpectatorNPCToSave sNTS;
		public DriverNPCToSave dNTS;
		public ActorToSaveStruct(GameObject WO, Transform OT, ActorDefinition AD, int AI, PassingNPCToSave PNTS, SpectatorNPCToSave SNTS, DriverNPCToSave DNTS) {
			wholeObject = WO;
			objectTransform = OT;
			if (OT != null) {
				position = OT.position;
			} else {
				position = Vector3.zero;
			}
			actorDefinition = AD;
			actorIndex = AI;
			pNTS = PNTS;
			sNTS = SNTS;
			dNTS = DNTS;
		}
	}

	/// <summary>
	/// Serializable actor record without engine objects; the constructor needs a non-null
	/// transform, while the default value used for find events holds a zero position and no
	/// definition.
	/// </summary>
	public struct ActorToSaveStructWithoutGameObject {
		public Vector3 position;
		public ActorDefinition actorDefinition;
		public int actorIndex;
		public PassingNPCToSave pNTS;
		public SpectatorNPCToSave sNTS;
		public DriverNPCToSave dNTS;
		public ActorToSaveStructWithoutGameObject(Transform OT, ActorDefinition AD, int AI, PassingNPCToSave PNTS, SpectatorNPCToSave SNTS, DriverNPCToSave DNTS) {
			position = OT.position;
			actorDefinition = AD;
			actorIndex = AI;
			pNTS = PNTS;
			sNTS = SNTS;
			dNTS = DNTS;
		}
	}

	/// <summary>
	/// isUsed separates records built from a real PassingNPC by the four-value constructor from
	/// empty ones built by the bool constructor, whose argument isn't read.
	/// </summary>
	public struct PassingNPCToSave {
		public Vector3 spawnPos;
		public Vector3 despawnPos;
		public bool isSimplePasserby;
		public bool isPanicked;
		public bool isUsed;
		public PassingNPCToSave(Vector3 spawnPos, Vector3 despawnPos, bool isSimplePasserby, bool isPanicked) {
			this.spawnPos = spawnPos;
			this.despawnPos = despawnPos;
			this.isSimplePasserby = isSimplePasserby;
			this.isPanicked = isPanicked;
			isUsed = true;
		}
		public PassingNPCToSave(bool notUsed) {
			spawnPos = Vector3.zero;
			despawnPos = Vector3.zero;
			isSimplePasserby = false;
			isPanicked = false;
			isUsed = false;
		}
	}

	public struct SpectatorNPCToSave {
		public Vector3 spawnPos;
		public Vector3 despawnPos;
		public Vector3 destinationPos;
		public bool onSecondHalf;
		public SpectatorNPCToSave(Vector3 spawnPos, Vector3 despawnPos, Vector3 destinationPos, bool onSecondHalf) {
			this.spawnPos = spawnPos;
			this.despawnPos = despawnPos;
			this.destinationPos = destinationPos;
			this.onSecondHalf = onSecondHalf;
		}
	}

	/// <summary>
	/// parkingSlot -1 and currentDestinationPos Vector3.zero mean none, as Fun_DriverNPCToSave
	/// writes them.
	/// </summary>
	public struct DriverNPCToSave {
		public bool IsDriverScriptEnabled;
		public string carName;
		public int parkingSlot;
		public bool exitImmediately;
		public Vector3 currentDestinationPos;
		public DriverNPCState DNPCState;
		public DriverNPCToSave(string carName, int parkingSlot, bool exitImmediately, Vector3 currentDestinationPos, DriverNPCState DNPCState, bool IsDriverScriptEnabled) {
			this.carName = carName;
			this.parkingSlot = parkingSlot;
			this.exitImmediately = exitImmediately;
			this.currentDestinationPos = currentDestinationPos;
			this.DNPCState = DNPCState;
			this.IsDriverScriptEnabled = IsDriverScriptEnabled;
		}
	}

	/// <summary>
	/// Only this constructor copies Globals.CarStats; default(CarStatsStruct) holds zeros, and the
	/// bool parameter isn't read.
	/// </summary>
	public struct CarStatsStruct {
		public int spawned;
		public int badTires;
		public int badLights;
		public CarStatsStruct(bool T = true) {
			spawned = Globals.CarStats.spawned;
			badTires = Globals.CarStats.badTires;
			badLights = Globals.CarStats.badLights;
		}
	}

	/// <summary>
	/// Field names become the JSON keys Newtonsoft writes, so renaming a field stops files written
	/// before the rename from filling it on load.
	/// </summary>
	public struct StructToSave {
		public List<WalkerToSave> AWS;
		public List<WaitEventSave> WES;
		public bool isGarbageManagerActive;
		public bool isTicketActive;
		public bool isCarReportBtnEnabled;
		public bool timeWasPaused;
		public Vector3 PTP;
		public int CD;
		public float GT;
		public float ET;
		public int TR;
		public int TI;
		public int UC;
		public Globals.SavedData SDTS;
		public int AI;
		public CarStatsStruct CS;
		public float lST;
		public List<EventToSave> TE;
		public List<int> TT;
		public Dictionary<string, bool> GA;
		public bool IPD;
		public bool SB;
		public List<int> cAT;
		public List<CarSlot> SEC;
		public Dictionary<string, bool> ParkingSlotMenubuttons;
		public List<NPCEventToSave> AE;
		public List<NPCEventToSave> RE;
		public List<int> DE;
		public List<PersoneEventWithoutGameObject> SETS;
		public Dictionary<string, int> G;
		public Dictionary<string, int> T;
		public Dictionary<Notebook.Tabs, List<Notebook.Entry>> E;
		public Dictionary<int, parkedCar> SL;
		public Dictionary<int, ActorToSaveStructWithoutGameObject> ATS;
		public InteriorManagerStructToSave IMSTS;
		public WantedNPCToSave Wanted;
		public FireToSave FireStructur;

		/// <summary>
		/// The constructor is the snapshot and reads the static staging fields, so the Save* steps
		/// must run first. GA and ParkingSlotMenubuttons keep references to the live dictionaries
		/// and SEC to the live list, while the other collections are copied.
		/// </summary>
		public StructToSave(bool Tt = true) {
			// Fire state is saved only while isThereFireToSave is set.
			if (isThereFireToSave) {
				FireStructur = SaveFireManager(WholeFire);
			} else {
				FireStructur = default(FireToSave);
			}
			AWS = SaveActiveWalkers();
			WES = SaveWaitEvents();
			isGarbageManagerActive = GarbageManager.IsActive;
			isTicketActive = Belt.Instance.isTicketVisible;
			// CheckElementAvailability runs between reading isTicketVisible and
			// isReportCarBtnEnabled, so the second value is read after that call.
			Belt.Instance.CheckElementAvailability();
			timeWasPaused = Game.Instance.TimePaused;
			ParkingSlotMenubuttons = ParkingSlotMenu.buttons;
			isCarReportBtnEnabled = Belt.Instance.isReportCarBtnEnabled;
			PTP = playerTransformPosition;
			CD = currentDay;
			GT = gameTime;
			ET = elapsedTime;
			TR = ticketsRequired;
			GA = Globals.Active;
			TI = ticketsIssued;
			UC = unseenCount;
			SDTS = StandardDataToSave;
			SB = blockSaveInfo;
			AI = actorIndex;
			CS = new CarStatsStruct(true);
			lST = Game.Instance.lastTimeSave;

			TE = new List<EventToSave>();
			if (timerEvents != null) {
				foreach (Story.Event SE in timerEvents) {
					TE.Add(GetEventToSave(SE));
				}
			}
			TT = new List<int>();
			if (timerNPCs != null) {
				foreach (TimerNPC TN in timerNPCs) {
					TT.Add(TN.time);
				}
			}

			IPD = TrafficManager.Instance.IsParkingDisallowed;
			cAT = new List<int>();
			foreach (int arrivalTime in HelicopterController.Instance.currentArrivalTimes) {
				cAT.Add(arrivalTime);
			}

			// Applies the day-0-or-today rule again; for reusable events this is the only day
			// filter.
			AE = new List<NPCEventToSave>();
			foreach (NPCEventToSave NETS in activeNPCEvents) {
				if (NETS.ETS.day == 0 || NETS.ETS.day == CD) {
					AE.Add(NETS);
				}
			}
			RE = new List<NPCEventToSave>();
			foreach (NPCEventToSave NETS in reusableNPCEvents) {
				if (NETS.ETS.day == 0 || NETS.ETS.day == CD) {
					RE.Add(NETS);
				}
			}
			DE = new List<int>();
			foreach (int doneEvent in doneEvents) {
				DE.Add(doneEvent);
			}
			SETS = new List<PersoneEventWithoutGameObject>();
			foreach (PersoneEventWithoutGameObject personEvent in specialEventsToSave) {
				SETS.Add(personEvent);
			}
			G = new Dictionary<string, int>();
			foreach (KeyValuePair<string, int> kvp in Goals) {
				G.Add(kvp.Key, kvp.Value);
			}
			T = new Dictionary<string, int>();
			foreach (KeyValuePair<string, int> kvp in Tickets) {
				T.Add(kvp.Key, kvp.Value);
			}
			E = new Dictionary<Notebook.Tabs, List<Notebook.Entry>>();
			foreach (KeyValuePair<Notebook.Tabs, List<Notebook.Entry>> kvp in entries) {
				E.Add(kvp.Key, new List<Notebook.Entry>());
				foreach (Notebook.Entry entry in kvp.Value) {
					E[kvp.Key].Add(entry);
				}
			}
			SL = new Dictionary<int, parkedCar>();
			foreach (KeyValuePair<int, parkedCar> kvp in slots) {
				SL.Add(kvp.Key, kvp.Value);
			}
			ATS = new Dictionary<int, ActorToSaveStructWithoutGameObject>();
			foreach (KeyValuePair<int, ActorToSaveStructWithoutGameObject> kvp in actorsToSave) {
				ATS.Add(kvp.Key, kvp.Value);
			}
			IMSTS = new InteriorManagerStructToSave(true);
			SEC = SaveSpecificEventCars();
			// Wanted NPC state is default unless one is active.
			if (WantedNPC.IsActive) {
				Wanted = new WantedNPCToSave(WantedNPC.IsActive, WantedNPC.IsReported, GetEventToSave(WantedNPC.Instance.attachedEvent), WantedNPC.Instance.SD, WantedNPC.Instance.IN, WantedNPC.Instance.gameObject.transform.position, WantedNPC.Instance.WantedState);
			} else {
				Wanted = default(WantedNPCToSave);
			}
		}
	}

	/// <summary>
	/// Serializable copy of Story.Event used in the save records; GetEventToSave and GetStoryEvent
	/// convert between the two.
	/// </summary>
	public class EventToSave {
		public Story.EventTypes type;
		public int day;
		public int time;
		public string name;
		public List<string> conditionsStart;
		public List<string> conditionsActivate;
		public List<string> conditionsLeave;
		public List<string> conditionsFail;
		public string actor;
		public List<string> spawns;
		public List<string> goals;
		public List<string> despawns;
		public string action;
		public string marker;
		public List<string> conversations;
		public List<int> aux;
		public List<string> rewards;
		public List<string> penalties;
		public List<string> done;
		public int no;
		public Story.EventStatus status;
		private StoryNPCToSave StoryNPCData;
		private BehaviourTreeToSave BehaviourTreeData;
	}

	/// <summary>
	/// patronsChance -1 marks an interior without patrons, and LoadInteriors then leaves its chance
	/// alone.
	/// </summary>
	public struct InteriorNPCToSave {
		public float patronsChance;
		public bool isLockedForNewcomers;
		public bool isLockedForPatrons;
		public bool isCollider2dEnabled;
		public InteriorsManager.InteriorEvent attachedEvent;
		public bool interacting;
		public InteriorNPCToSave(float pC, bool iLFN, bool iLFP, bool iC2dE, InteriorsManager.InteriorEvent aE, bool i) {
			patronsChance = pC;
			isLockedForNewcomers = iLFN;
			isLockedForPatrons = iLFP;
			isCollider2dEnabled = iC2dE;
			attachedEvent = aE;
			interacting = i;
		}
	}

	/// <summary>
	/// The constructor copies interior flags, interior events and conversation tables from
	/// InteriorsManager, keeping the event and conversation lists by reference.
	/// </summary>
	public struct InteriorManagerStructToSave {
		public int lastRandom;
		public Dictionary<string, InteriorNPCToSave> interiors;
		public Dictionary<string, List<InteriorsManager.InteriorEvent>> events;
		public Dictionary<string, List<string>[][]> intConversations;
		public InteriorManagerStructToSave(bool T = true) {
			lastRandom = InteriorNPC.lastRandom;
			interiors = new Dictionary<string, InteriorNPCToSave>();
			foreach (KeyValuePair<string, InteriorNPC> kvp in InteriorsManager.interiors) {
				interiors.Add(kvp.Key, new InteriorNPCToSave(kvp.Value.patrons == null ? -1f : kvp.Value.patrons.chance, kvp.Value.isLockedForNewcomers, kvp.Value.isLockedForPatrons, kvp.Value.collider2denabled, kvp.Value.attachedEvent, kvp.Value.interacting));
			}
			events = new Dictionary<string, List<InteriorsManager.InteriorEvent>>();
			foreach (KeyValuePair<string, List<InteriorsManager.InteriorEvent>> kvp in InteriorsManager.Instance.eventsToSave) {
				events.Add(kvp.Key, kvp.Value);
			}
			intConversations = new Dictionary<string, List<string>[][]>();
			foreach (KeyValuePair<string, List<string>[][]> kvp in InteriorsManager.intConversations) {
				intConversations.Add(kvp.Key, kvp.Value);
			}
		}
	}

	public class WalkerToSave {
		public EventToSave ETS;
		public Vector3 position;
		public float stayDuration;
		public WalkerNPCStates state;
	}

	public class WaitEventSave {
		public EventToSave ETS;
		public int time;
	}

	/// <summary>
	/// Saved StoryNPC flags; TransformStoryNPC writes back all of them except sNPCPosition and
	/// actorName.
	/// </summary>
	public struct StoryNPCToSave {
		public bool IsClickable;
		public bool ContinueAction;
		public bool ForcedBreak;
		public EventToSave AttachedEvent;
		public bool AutoActivate;
		public bool wasActivated;
		public bool forcedFinish;
		public bool IsDuringConversation;
		public bool IsSelected;
		public bool passive;
		public int lastConversation;
		public bool triggerReached;
		public Vector3 sNPCPosition;
		public int lastDoneTaskID;
		public string actorName;
		public StoryNPCToSave(bool IC, bool CA, bool FB, Story.Event AE, bool AA, bool WA, bool FF, bool IDC, bool IS, bool P, int LC, bool TR, Vector3 pos, int ID, string name) {
			IsClickable = IC;
			ContinueAction = CA;
			ForcedBreak = FB;
			AttachedEvent = GetEventToSave(AE);
			AutoActivate = AA;
			wasActivated = WA;
			forcedFinish = FF;
			IsDuringConversation = IDC;
			IsSelected = IS;
			passive = P;
			lastConversation = LC;
			triggerReached = TR;
			sNPCPosition = pos;
			lastDoneTaskID = ID;
			actorName = name;
		}
	}

	public struct BehaviourTreeToSave {
		public TaskStatus ExecutionStatus;
		public bool enabled;
		public bool StartWhenEnabled;
		public BehaviourTreeToSave(TaskStatus ES, bool E, bool SWE) {
			ExecutionStatus = ES;
			enabled = E;
			StartWhenEnabled = SWE;
		}
	}

	/// <summary>
	/// One story NPC entry: its event, NPC flags and behaviour tree state, saved and restored
	/// together.
	/// </summary>
	public struct NPCEventToSave {
		public EventToSave ETS;
		public StoryNPCToSave SNTS;
		public BehaviourTreeToSave BTTS;
		public NPCEventToSave(EventToSave eTS, StoryNPCToSave sNTS, BehaviourTreeToSave bTTS) {
			ETS = eTS;
			SNTS = sNTS;
			BTTS = bTTS;
		}
	}

	/// <summary>
	/// Car and slot pair compared by value in SpecificEventCars.
	/// </summary>
	public struct CarSlot {
		public string car;
		public int slot;
		public CarSlot(string C, int S) {
			car = C;
			slot = S;
		}
	}

	public struct WantedNPCToSave {
		public bool IsActive;
		public bool IsReported;
		public EventToSave attachedEvent;
		public float stayDuration;
		public bool isNoticed;
		public Vector3 position;
		public WantedNPCStates currentState;
		public WantedNPCToSave(bool IA, bool IR, EventToSave AE, float SD, bool IN, Vector3 P, WantedNPCStates CS) {
			IsActive = IA;
			IsReported = IR;
			attachedEvent = AE;
			stayDuration = SD;
			isNoticed = IN;
			position = P;
			currentState = CS;
		}
	}

	public struct FireToSave {
		public Fire.Firetype type;
		public int CurrentFireBuilding;
		public CurrentFireBuildingToSave buildingStruct;
		public string CurrentFirePerson;
		public bool TruckCalled;
		public EventToSave storyEvent;
		public int fireTruckSlot;
		public float firetruckDelay;
		public FireToSave(Fire.Firetype T, int CFB, CurrentFireBuildingToSave BS, string CFP, bool TC, EventToSave SE, int FTS, float FTD) {
			type = T;
			CurrentFireBuilding = CFB;
			buildingStruct = BS;
			CurrentFirePerson = CFP;
			TruckCalled = TC;
			storyEvent = SE;
			fireTruckSlot = FTS;
			firetruckDelay = FTD;
		}
	}

	public struct CurrentFireBuildingToSave {
		public List<FireWindowToSave> windows;
		public int currentFireWindowNumber;
		public List<int> nonBurntWindowsNumbers;
		public CurrentFireBuildingToSave(List<FireWindowToSave> W, int CFW, List<int> NBW) {
			windows = W;
			currentFireWindowNumber = CFW;
			nonBurntWindowsNumbers = NBW;
		}
	}

	public struct FireWindowToSave {
		public int individualNumber;
		public bool isBurning;
		public bool isLast;
		public bool isHeatedUp;
		public float fireDuration;
		public float fireDurationLeft;
		public float fireDurationRatio;
		public FireWindowToSave(int IN, bool IB, bool IL, bool IHU, float FD, float FDL, float FDR) {
			individualNumber = IN;
			isBurning = IB;
			isLast = IL;
			isHeatedUp = IHU;
			fireDuration = FD;
			fireDurationLeft = FDL;
			fireDurationRatio = FDR;
		}
	}

	/// <summary>
	/// Event number and time; ForceSave's duplicate check relies on value equality of both fields.
	/// </summary>
	public struct NameTime {
		public int no;
		public float time;
	}

	#endregion SaveStructures
}
