/*
 * Tests saving and loading of game progress through static save-manager state, using real folders
 * for one profile slot and a file-backed cloud. The base class resets that shared static state for
 * each test and boots a program run. Its helpers set the clock and save, create placeholder files,
 * list folders and read the cloud snapshots and the zipped profile info. Each test sets up state,
 * saves or loads, and then checks files, cloud titles and restored values. Cloud uploads and the
 * Saving text depend on run time, so tests advance frames or seconds before checking them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Ionic.Zip;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// SLOT1 chosen as ProfileChooser.SetProfile does; Boot builds the persistent root as the start program does.
public abstract class SaveCloudTest : EngineTest {
	/// <summary>
	/// Paths of the chosen slot and of its day-save and in-day-save folders, captured once SLOT1 is
	/// in use and reused by every helper and test.
	/// </summary>
	protected readonly string Slot, InDay, Days;

	/// <summary>
	/// Save-manager, profile and interior state is static, so it is cleared here before each test.
	/// The cloud folder is nulled before the folder structure is set up.
	/// </summary>
	protected SaveCloudTest() {
		GooglePlaySavedGamesManager.CloudFolder = null;
		ProfileChooser.SetStandardFolderStruct();
		Use("SLOT1");
		Slot = InGameSaveManager.choosenProfilePath;
		Days = InGameSaveManager.profileDaySavesPath;
		InDay = InGameSaveManager.profileInDaySavesPath;
		InGameSaveManager.profileStruct = default(ProfileChooser.ProfileInfoStruct);
		InGameSaveManager.blockSaves = InGameSaveManager.blockSaveInfo = false;
		InGameSaveManager.sceneDump = null;
		InGameSaveManager.GetSpecificEventCars().Clear();
		InteriorsManager.interiors.Clear();
	}

	// A new program run: the sync state it starts with, then the scenes and frames.
	protected void Boot(bool android = false, int frames = 1) {
		// The host is reset before a new run starts, so the run gets fresh scenes and frames.
		EngineHost.Reset();
		NewRun();
		// Tests that check cloud contents boot with android set to true and enough frames for
		// syncing.
		Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		Scene.RegisterScenes();
		Scene.BuildPersistentRoot();
		EngineHost.RunFrames(frames);
	}

	/// <summary>
	/// Turns an hhmm clock reading into minutes since midnight: 1005 gives 10*60+5 = 605, the
	/// lastTimeSave value asserted in the force-save test.
	/// </summary>
	protected static void At(int hhmm) {
		Game.Instance.GameTimeToSave = hhmm / 100 * 60 + hhmm % 100;
	}

	/// <summary>
	/// Sets the day and time, then saves on demand. Passing full as false does not write an in-day
	/// file straight away (see the first test).
	/// </summary>
	protected static void SaveAt(int day, int hhmm, bool full = true) {
		Globals.CurrentDay = day;
		At(hhmm);
		InGameSaveManager.SaveGameOnDemand("", full);
	}

	protected static void Touch(string dir, params string[] names) {
		foreach (string n in names) File.WriteAllText(Path.Combine(dir, n), "x");
	}

	/// <summary>
	/// File names are sorted ordinally, so an array comparison does not depend on the order the
	/// file system returns.
	/// </summary>
	protected static string[] Names(string dir) {
		return Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
	}

	protected static string[] Cloud() {
		string c = GooglePlaySavedGamesManager.CloudFolder;
		// Each snapshot file name is the escaped title plus ".snapshot". The last nine characters
		// are that suffix, so they are cut off before unescaping. A missing folder yields an empty
		// array.
		return Directory.Exists(c) ? Names(c).Select(n => Uri.UnescapeDataString(n.Substring(0, n.Length - 9))).ToArray() : new string[0];
	}

	// The cloud stand-in keeps a snapshot as a file: title, description, modified time, played time, data.
	protected static byte[] CloudData(string title, long setTime = 0) {
		// Escaping the title here matches the unescape in Cloud, so a title with "__" maps to the
		// same file.
		string f = Path.Combine(GooglePlaySavedGamesManager.CloudFolder, Uri.EscapeDataString(title) + ".snapshot");
		string t, d;
		long p;
		byte[] b;
		using (BinaryReader r = new BinaryReader(File.OpenRead(f))) {
			t = r.ReadString();
			d = r.ReadString();
			// The stored modified time is skipped when reading. With a nonzero setTime, the
			// snapshot is rewritten with that time and its other fields unchanged. With 0 the file
			// is only read.
			r.ReadInt64();
			p = r.ReadInt64();
			b = r.ReadBytes(r.ReadInt32());
		}
		if (setTime != 0) {
			using (BinaryWriter w = new BinaryWriter(File.Create(f))) {
				w.Write(t);
				w.Write(d);
				w.Write(setTime);
				w.Write(p);
				w.Write(b.Length);
				w.Write(b);
			}
		}
		return b;
	}

	/// <summary>
	/// ProfileInfo.json is a zip archive. Its "ProfileInfo" entry holds UTF-8 JSON for the profile
	/// struct.
	/// </summary>
	protected ProfileChooser.ProfileInfoStruct Info() {
		using (ZipFile z = ZipFile.Read(Path.Combine(Slot, "ProfileInfo.json")))
		using (MemoryStream m = new MemoryStream()) {
			z["ProfileInfo"].Extract(m);
			return JsonConvert.DeserializeObject<ProfileChooser.ProfileInfoStruct>(Encoding.UTF8.GetString(m.ToArray()));
		}
	}
}

public class SaveTests : SaveCloudTest {
	[Fact]
	public void SaveOnDemandWritesPrunesUploadsAndShowsSaving() {
		// The in-day files 02_0300 and 02_1000 and the day file 03 are expected to be removed by
		// the day 2 09:30 save. The older in-day save 01_1500 and day save 02 are expected to
		// survive.
		Touch(InDay, "BeatCopInDaySave01_1500.json", "BeatCopInDaySave02_0300.json", "BeatCopInDaySave02_1000.json");
		Touch(Days, "BeatCopSave02.json", "BeatCopSave03.json");
		Boot(true, 100);
		Game.Instance.CurrentState = GameState.Game;
		// Start is taken one second early so the LastSaveTime check does not depend on clock
		// resolution.
		DateTime start = DateTime.Now.AddSeconds(-1);
		SaveAt(2, 930);
		string save = Path.Combine(InDay, "BeatCopInDaySave02_0930.json");
		Assert.True(ZipFile.IsZipFile(save));
		Assert.Equal(new[] { "BeatCopInDaySave01_1500.json", "BeatCopInDaySave02_0930.json" }, Names(InDay));
		Assert.Equal(new[] { "BeatCopSave02.json" }, Names(Days));
		Assert.True(Info().LastSaveTime > start);
		// The Saving text is visible 0.6 s after the save and hidden again 1.4 s after it.
		EngineHost.RunSeconds(0.6f);
		Assert.True(Menus.SavingText.gameObject.activeSelf);
		Assert.StartsWith("Saving", Menus.SavingText.text);
		EngineHost.RunSeconds(0.8f);
		Assert.False(Menus.SavingText.gameObject.activeSelf);
		EngineHost.RunSeconds(2);
		// Cloud titles join slot, folder and file name with "__". The profile info of SLOT2 and
		// SLOT3 is uploaded alongside.
		Assert.Equal(new[] { "SLOT1__BeatCopInDaySaves18__BeatCopInDaySave01_1500.json", "SLOT1__BeatCopInDaySaves18__BeatCopInDaySave02_0930.json",
			"SLOT1__BeatCopSaves18__BeatCopSave02.json", "SLOT1__ProfileInfo.json", "SLOT2__ProfileInfo.json", "SLOT3__ProfileInfo.json" }, Cloud());
		Assert.Equal(File.ReadAllBytes(save), CloudData("SLOT1__BeatCopInDaySaves18__BeatCopInDaySave02_0930.json"));
		Assert.Equal(File.ReadAllBytes(Path.Combine(Slot, "ProfileInfo.json")), CloudData("SLOT1__ProfileInfo.json"));

		// A save that is not full adds no in-day file. SaveGameFromDumpScene writes the file for
		// the time set by the partial save.
		SaveAt(2, 1000, false);
		Assert.Equal(2, Names(InDay).Length);
		InGameSaveManager.SaveGameFromDumpScene();
		Assert.Contains("BeatCopInDaySave02_1000.json", Names(InDay));
	}

	[Fact]
	public void LoadOnDemandRestoresWhatWasSaved() {
		// State is set across variables, notebook, belt, actors, events, interiors, timers, event
		// cars and a story NPC. After the save, DataToSave is serialized as a reference to compare
		// against once the save is loaded back.
		Boot();
		Game game = Game.Instance;
		Globals.GameVariables["money"] = 7;
		Globals.Goals["goal"] = 1;
		Globals.Tickets["ticket"] = 2;
		Notebook.entries[Notebook.Tabs.APB].Add(new Notebook.Entry { text = "apb" });
		Belt.Instance.isTicketVisible = true;
		ActorDefinition bob = new ActorDefinition { name = "bob", passing = true };
		GameObject actor = game.people.GetPerson(bob);
		actor.transform.position = new Vector3(1, 2, 0);
		InGameSaveManager.AddActor(new InGameSaveManager.ActorToSaveStruct(actor, actor.transform, bob, 5, new InGameSaveManager.PassingNPCToSave(false), new InGameSaveManager.SpectatorNPCToSave(), new InGameSaveManager.DriverNPCToSave()));
		game.storyManager.StartPreacherEvent(new Story.Event { type = Story.EventTypes.Preacher, no = 7, actor = "preacher" });
		InGameSaveManager.doneEvents.Add(7);
		InteriorNPC bar = new GameObject("bar").AddComponent<InteriorNPC>();
		InteriorsManager.interiors["bar"] = bar;
		bar.isLockedForPatrons = true;
		InGameSaveManager.timerEvents.Add(new Story.Event { no = 3, time = 1100 });
		InGameSaveManager.timerNPCs.Add(new TimerNPC { time = 42 });
		InGameSaveManager.AddSpecificEventCar("taxi", 4);
		GameObject npc = new GameObject("npc");
		StoryNPC story = npc.AddComponent<StoryNPC>();
		story.tree = npc.AddComponent<BehaviorTree>();
		story.tree.ExecutionStatus = TaskStatus.Running;
		story.IsClickable = true;
		story.lastDoneTaskID = 9;
		story.AttachedEvent = new Story.Event { no = 8, day = 3, component = npc };
		game.storyManager.ActiveEventsToSave.Add(story.AttachedEvent);
		SaveAt(3, 1015);
		string saved = JsonConvert.SerializeObject(InGameSaveManager.DataToSave);

		Globals.GameVariables["money"] = 0;
		Globals.Goals["goal"] = 0;
		Globals.Tickets.Clear();
		Notebook.entries.Clear();
		Belt.Instance.isTicketVisible = false;
		bar.isLockedForPatrons = false;
		// The clock is moved away from 10:15 so that the restored time check proves the load set
		// it.
		At(800);
		InGameSaveManager.LoadGameOnDemand(Path.Combine(InDay, "BeatCopInDaySave03_1015.json"));
		Assert.Equal(saved, JsonConvert.SerializeObject(InGameSaveManager.DataToSave));
		Assert.Equal(7, Globals.GameVariables["money"]);
		Assert.Equal(1, Globals.Goals["goal"]);
		Assert.Equal(2, Globals.Tickets["ticket"]);
		Assert.Equal("apb", Notebook.entries[Notebook.Tabs.APB].Single().text);
		Assert.True(Belt.Instance.isTicketVisible);
		Assert.Equal(1015, Game.CurrentGameTime());
		// The load leaves the game paused and in the Game state.
		Assert.True(game.TimePaused);
		Assert.Equal(GameState.Game, game.CurrentState);
		// One frame is run before the separate Load* calls, which restore each part from
		// DataToSave.
		EngineHost.RunFrame();

		InGameSaveManager.LoadActors();
		// The original bob still exists, so the last root named bob is the one LoadActors created.
		GameObject back = EngineHost.Roots().Last(g => g.name == "bob");
		Assert.Equal(new Vector3(1, 2, 0), back.transform.position);
		Assert.NotNull(back.GetComponent<PassingNPC>());
		InGameSaveManager.LoadSpecialEvent();
		Assert.Equal(7, InGameSaveManager.specialEvents.Single()._event.no);
		InGameSaveManager.LoadInteriors();
		Assert.True(bar.isLockedForPatrons);
		InGameSaveManager.LoadSpecificEventCars(InGameSaveManager.DataToSave.SEC);
		Assert.Equal(new[] { "taxi" }, game.trafficManager.carsToSpawn);
		Assert.Equal(1100, InGameSaveManager.GetTimerEventFromLoad().Single().time);
		Assert.Equal(new[] { 42 }, InGameSaveManager.GetTimerTimeFromLoad());
		// The single active event saved comes from the story NPC registered through
		// ActiveEventsToSave.
		InGameSaveManager.NPCEventToSave e = InGameSaveManager.DataToSave.AE.Single();
		StoryNPC fresh = new GameObject("fresh").AddComponent<StoryNPC>();
		InGameSaveManager.TransformStoryNPC(fresh, e.SNTS);
		Assert.True(fresh.IsClickable);
		Assert.Equal(9, fresh.lastDoneTaskID);
		Assert.Equal(8, fresh.AttachedEvent.no);
		BehaviorTree tree = fresh.gameObject.AddComponent<BehaviorTree>();
		InGameSaveManager.TransformBehaviourTree(tree, e.BTTS);
		Assert.Equal(TaskStatus.Running, tree.ExecutionStatus);
	}

	[Fact]
	public void ForceSaveWithinFiveMinutesBeforeOncePerEventAndRobberyBlocks() {
		Boot();
		Story.Event shoplifter = new Story.Event { type = Story.EventTypes.Shoplifter, no = 1, time = 1010 };
		Globals.CurrentDay = 2;
		At(1004);
		InGameSaveManager.ForceSave(shoplifter);
		At(1011);
		InGameSaveManager.ForceSave(shoplifter);
		At(1005);
		InGameSaveManager.ForceSave(new Story.Event { type = Story.EventTypes.Preacher, no = 2, time = 1010 });
		At(900);
		InGameSaveManager.ForceSave(new Story.Event { type = Story.EventTypes.Tagger, no = 3, time = 900 });
		Assert.Empty(Names(InDay));
		At(1005);
		InGameSaveManager.ForceSave(shoplifter);
		At(1008);
		InGameSaveManager.ForceSave(shoplifter);
		Assert.Equal(new[] { "BeatCopInDaySave02_1005.json" }, Names(InDay));
		Assert.Equal(605f, Game.Instance.lastTimeSave);

		// A Robbery save writes its file and then sets the save-block flags. The Fire event
		// afterwards adds no file.
		At(1100);
		InGameSaveManager.ForceSave(new Story.Event { type = Story.EventTypes.Robbery, no = 4, time = 1100 });
		Assert.True(InGameSaveManager.DataToSave.SB);
		Assert.True(InGameSaveManager.blockSaves);
		At(1200);
		InGameSaveManager.ForceSave(new Story.Event { type = Story.EventTypes.Fire, no = 5, time = 1200 });
		Assert.Equal(new[] { "BeatCopInDaySave02_1005.json", "BeatCopInDaySave02_1100.json" }, Names(InDay));
	}

	[Fact]
	public void GameOverWrittenAndNewestAutosaveDeletedHereAndInCloud() {
		// Two in-day saves are made and uploaded before switching game over.
		Boot(true, 100);
		SaveAt(2, 930);
		SaveAt(2, 945);
		EngineHost.RunSeconds(2);
		Assert.Contains("SLOT1__BeatCopInDaySaves18__BeatCopInDaySave02_0945.json", Cloud());
		// Game over marks the profile info, deletes the newest in-day save here at once and from
		// the cloud within a second, and uploads the profile info again.
		InGameSaveManager.SwitchGameOver(true);
		Assert.True(Info().GameOver);
		Assert.Equal(new[] { "BeatCopInDaySave02_0930.json" }, Names(InDay));
		EngineHost.RunSeconds(1);
		Assert.DoesNotContain("SLOT1__BeatCopInDaySaves18__BeatCopInDaySave02_0945.json", Cloud());
		Assert.Contains("SLOT1__BeatCopInDaySaves18__BeatCopInDaySave02_0930.json", Cloud());
		Assert.Equal(File.ReadAllBytes(Path.Combine(Slot, "ProfileInfo.json")), CloudData("SLOT1__ProfileInfo.json"));
		// Clearing game over unsets the flag but does not bring the deleted save back.
		InGameSaveManager.SwitchGameOver(false);
		Assert.False(Info().GameOver);
		Assert.Equal(new[] { "BeatCopInDaySave02_0930.json" }, Names(InDay));
		// With no in-day save left, game over is still written.
		File.Delete(Path.Combine(InDay, "BeatCopInDaySave02_0930.json"));
		InGameSaveManager.SwitchGameOver(true);
		Assert.True(Info().GameOver);
	}

	[Fact]
	public void SaveSummariesReadZipPlainJsonAndDaySaves() {
		Boot();
		// With no saves written, nothing is reported as loadable.
		Assert.False(InGameSaveManager.AreThereSavesToLoad());
		Globals.GameVariables["money"] = 25;
		SaveAt(4, 1130);
		Assert.True(InGameSaveManager.AreThereSavesToLoad());
		FileInfo last = InGameSaveManager.GetLastAutoSave();
		// The summary read from the newest in-day save holds game variables, including "day".
		Assert.Equal(25, InGameSaveManager.ReadDataFromAutoSave(last)["money"]);
		Assert.Equal(4, InGameSaveManager.ReadDataFromAutoSave(last)["day"]);
		// The zipped save is replaced with plain JSON, and the summary still reads the same value.
		File.WriteAllText(last.FullName, JsonConvert.SerializeObject(InGameSaveManager.DataToSave));
		Assert.Equal(25, InGameSaveManager.ReadDataFromAutoSave(last)["money"]);

		string day = Path.Combine(Days, "BeatCopSave04.json");
		File.WriteAllText(day, JsonConvert.SerializeObject(new Globals.SavedData { GameVariables = new Dictionary<string, int> { { "day", 4 } } }));
		Assert.Equal(4, InGameSaveManager.ReadDataFromSave(InGameSaveManager.GetLastSavedDay())["day"]);
		// An empty day save reads as null.
		File.WriteAllText(day, "");
		Assert.Null(InGameSaveManager.ReadDataFromSave(new FileInfo(day)));
	}

	[Fact]
	public void ActorRegistryAndEventCarsAsSaved() {
		Boot();
		ActorDefinition def = new ActorDefinition { name = "walker" };
		GameObject[] people = new GameObject[3];
		// actorIndex is reset before each add, yet after three adds with ids 0, 1 and 2 it is 3.
		for (int i = 0; i < 3; i++) {
			people[i] = Game.Instance.people.GetPerson(def);
			InGameSaveManager.actorIndex = 0;
			InGameSaveManager.AddActor(new InGameSaveManager.ActorToSaveStruct(people[i], people[i].transform, def, i, new InGameSaveManager.PassingNPCToSave(false), new InGameSaveManager.SpectatorNPCToSave(), new InGameSaveManager.DriverNPCToSave()));
		}
		Assert.True(InGameSaveManager.ContainsActor(0) && InGameSaveManager.ContainsActor(1) && InGameSaveManager.ContainsActor(2));
		Assert.Equal(3, InGameSaveManager.actorIndex);
		// After removing ids 0 and 2, id 0 is still contained and id 2 is not.
		InGameSaveManager.RemoveActor(0);
		InGameSaveManager.RemoveActor(2);
		Assert.True(InGameSaveManager.ContainsActor(0));
		Assert.False(InGameSaveManager.ContainsActor(2));
		// Person 1 is destroyed and a frame is run, so the next save keeps only actor 0 and no
		// longer contains id 1.
		UnityEngine.Object.Destroy(people[1]);
		EngineHost.RunFrame();

		// One removal of taxi 4 after two adds leaves only the bus in the saved event cars.
		InGameSaveManager.AddSpecificEventCar("taxi", 4);
		InGameSaveManager.AddSpecificEventCar("taxi", 4);
		InGameSaveManager.AddSpecificEventCar("bus", 5);
		InGameSaveManager.RemoveSpecificEventCar("taxi", 4);
		SaveAt(2, 930);
		Assert.Equal(new[] { 0 }, InGameSaveManager.DataToSave.ATS.Keys);
		Assert.False(InGameSaveManager.ContainsActor(1));
		Assert.Equal("bus", InGameSaveManager.DataToSave.SEC.Single().car);
	}

	[Fact]
	public void RemoveUnneededSaves_TooOldAndNewerInDaySavesAndLaterDaySaves() {
		Boot();
		// Each case lists in-day saves as DD_HHMM and expects the survivors after pruning for the
		// given day and hour. The boundaries sit one minute apart: for day 03 at 1900, 03_1300
		// goes and 03_1301 stays.
		Assert.Equal(new[] { "02_1200", "02_1859", "03_1301" }, Kept("03", "1900", "01_1500", "02_1159", "02_1200", "02_1859", "02_1900", "03_1300", "03_1301"));
		Assert.Equal(new[] { "01_1000", "01_1659" }, Kept("02", "1900", "01_0959", "01_1000", "01_1659", "01_1700"));
		Assert.Equal(new[] { "01_1500" }, Kept("02", "1100", "01_1459", "01_1500"));
		Assert.Equal(new[] { "02_1700", "03_0501", "03_1100" }, Kept("03", "1100", "02_1659", "02_1700", "03_0500", "03_0501", "03_1100", "03_1101", "04_0800"));
		Assert.Equal(new[] { "03_0801" }, Kept("03", "1400", "02_2300", "03_0800", "03_0801"));
		Touch(Days, "BeatCopSave03.json", "BeatCopSave04.json");
		// Even with no in-day saves, day saves past the given day are removed.
		Kept("03", "1400");
		Assert.Equal(new[] { "BeatCopSave03.json" }, Names(Days));
	}

	string[] Kept(string day, string hour, params string[] saves) {
		// The in-day folder is emptied first, so every case starts from only its own files.
		foreach (string f in Directory.GetFiles(InDay)) File.Delete(f);
		Touch(InDay, saves.Select(s => "BeatCopInDaySave" + s + ".json").ToArray());
		InGameSaveManager.RemoveUnneededSaves(day, hour);
		// "BeatCopInDaySave" is 16 characters, so the next 7 are the DD_HHMM part.
		return Names(InDay).Select(n => n.Substring(16, 7)).ToArray();
	}

	[Fact]
	public void GetLastSaves_ByDayThenTime_AndGiveIntFromString() {
		// Without Boot, the folders set up by the constructor are empty, so there is no last
		// autosave.
		Assert.Null(InGameSaveManager.GetLastAutoSave());
		Touch(InDay, "BeatCopInDaySave02_1500.json", "BeatCopInDaySave03_0800.json", "BeatCopInDaySave03_1200.json", "BeatCopInDaySave01_2300.json");
		// The latest save is picked by day and then by time: 03_1200 wins over 03_0800 and over
		// the earlier days.
		Assert.Equal("BeatCopInDaySave03_1200.json", InGameSaveManager.GetLastAutoSave().Name);
		Touch(Days, "BeatCopSave02.json", "BeatCopSave10.json", "BeatCopSave09.json");
		// Day numbers are compared as numbers, so 10 is later than 09 and 02.
		Assert.Equal("BeatCopSave10.json", InGameSaveManager.GetLastSavedDay().Name);
		// Leading zeros are accepted ("0930" gives 930), and non-digits throw FormatException.
		Assert.Equal(9, InGameSaveManager.GiveIntFromString("09"));
		Assert.Equal(930, InGameSaveManager.GiveIntFromString("0930"));
		Assert.Equal(1200, InGameSaveManager.GiveIntFromString("1200"));
		Assert.Throws<FormatException>(() => InGameSaveManager.GiveIntFromString("ab"));
	}
}
