using System.Collections.Generic;
using System.IO;

/// <summary>
/// Game-wide state: variables, flags, goals, tickets and the day saves list. Stats (money, police,
/// mafia, gang) and the day live in GameVariables under those keys.
/// </summary>
public static class Globals {

	// A day save: the JSON file "BeatCopSaveDD.json" in InGameSaveManager.profileDaySavesPath.
	public class SavedData {
		public Dictionary<string, int> GameVariables;
		public Dictionary<string, int> GlobalVariables;
		public Dictionary<string, int> LocalVariables;
		public Dictionary<string, bool> Flags;
		public Dictionary<string, bool> Volatile;
	}

	public static class CarStats {
		public static int spawned;
		public static int badTires;
		public static int badLights;
	}

	public static string GameOverReason;
	public static Game.EndDayReasons EndDay;

	public static Dictionary<string, bool> Active = new Dictionary<string, bool>();
	public static Dictionary<string, int> Tickets = new Dictionary<string, int>();
	public static Dictionary<string, int> Goals = new Dictionary<string, int>();
	public static int TicketsIssued;
	public static int TicketsRequired;

	public static Dictionary<string, int> GameVariables = new Dictionary<string, int>() {
		{ "money", 0 }, { "police", 0 }, { "mafia", 0 }, { "gang", 0 }, { "day", 1 }
	};
	public static Dictionary<string, int> GlobalVariables = new Dictionary<string, int>();
	public static Dictionary<string, int> LocalVariables = new Dictionary<string, int>();
	public static Dictionary<string, bool> Flags = new Dictionary<string, bool>();
	public static Dictionary<string, bool> Daily = new Dictionary<string, bool>();

	static FileInfo[] saveGames = new FileInfo[0];

	public static int CurrentDay {
		get { return GameVariables["day"]; }
		set { GameVariables["day"] = value; }
	}

	// No profile is chosen before the first menu, so a missing folder counts as no saves.
	public static int UpdateSaveGameList() {
		string path = InGameSaveManager.profileDaySavesPath;
		saveGames = Directory.Exists(path) ? new DirectoryInfo(path).GetFiles() : new FileInfo[0];
		return saveGames.Length;
	}

	public static bool AnySaveGameExist() {
		return saveGames.Length > 0;
	}

	public static void ClearSavedGames() {
		UpdateSaveGameList();
		foreach (FileInfo save in saveGames) {
			save.Delete();
		}
		UpdateSaveGameList();
	}

	public static void ClearLastSavedGame() {
		FileInfo last = InGameSaveManager.GetLastSavedDay();
		if (last != null) {
			last.Delete();
		}
		UpdateSaveGameList();
	}

	public static void ClearCurrentScene() {
		LocalVariables.Clear();
		Daily.Clear();
	}
}
