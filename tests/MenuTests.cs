/*
 * Drives the game's start-up and main-menu flow end to end through typed scene commands, with the
 * game's own save code writing the saves each test starts from. The constructor resets shared
 * static state, marks the run as a first launch on Android and builds the persistent root, so
 * every test begins at the fading start screen. The explicit Dispose resets the same statics
 * again. Tests typically seed saves with Everywhere or Save, call StartUp to get past the fade,
 * the sync and the tap, then issue commands through Do, which fails on any non-empty reply. They
 * then check menu state, scene objects, static flags and log lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using TelteVel;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// A new run of the start program (its scene, Android, typed commands), saves made by the game's own code.
public class MenuTests : EngineTest, IDisposable {
	/// <summary>
	/// Profile folder names used for every slot; the chosen profile folder must be one of them, and
	/// the slot-picker tests match slot buttons by these names.
	/// </summary>
	static readonly string[] Slots = { "SLOT1", "SLOT2", "SLOT3" };

	public MenuTests() {
		Defaults();
		// A new run of the program: first menu, cloud not reached yet.
		typeof(MainMenu).GetField("StartApp", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		NewRun();
		// Left null so no cloud folder carries over from an earlier test;
		// ClearCloudDeletesEveryCloudSave reads it only after StartUp has run.
		GooglePlaySavedGamesManager.CloudFolder = null;
		// Set before the scenes and the root are built, so everything built in the next lines sees
		// Android from its first frame.
		Application.platform = RuntimePlatform.Android;
		Scene.RegisterScenes();
		Scene.BuildPersistentRoot();
		ProfileChooser.SetStandardFolderStruct();
	}

	/// <summary>
	/// Explicit interface implementation: the bare Dispose() call inside cannot bind back to this
	/// method, so it reaches the accessible Dispose member and there is no recursion. Defaults runs
	/// first so no static value set by the test outlives it.
	/// </summary>
	void IDisposable.Dispose() {
		Defaults();
		Dispose();
	}

	/// <summary>
	/// Every value here is static and would otherwise carry from one test into the next; the
	/// constructor and Dispose both call this. The distinct stats 1, 2 and 3 let slot and
	/// load-button texts such as "$5 Police: 1 Mafia: 2 Gang: 3" be matched exactly, with money
	/// later overwritten by Save.
	/// </summary>
	static void Defaults() {
		// Default frame time of 0.02 s; the start-up test raises it for a while and sets it back.
		Time.deltaTime = 0.02f;
		// English, so asserted button and dialog texts match; the options test switches to Deutsch
		// through the menu.
		Strings.ChangeLanguage(Strings.CodeToLanguage("en"));
		// Clears the chosen profile, its save folders and every load-mode flag, so the next
		// start-up picks a profile and a mode on its own.
		InGameSaveManager.profileStruct = default(ProfileChooser.ProfileInfoStruct);
		InGameSaveManager.choosenProfilePath = InGameSaveManager.profileDaySavesPath = InGameSaveManager.profileInDaySavesPath = null;
		InGameSaveManager.blockSaves = false;
		Game.IsContinueGame = Game.IsLoadSpecificDay = Game.IsNewGame = Game.IsLoadGame = Game.IsRewindDay = Game.IsAndroidTV = SkipTime.IsActive = false;
		Notebook.Clear();
		Globals.LocalVariables.Clear();
		Globals.GameVariables = new Dictionary<string, int>() { { "money", 0 }, { "police", 1 }, { "mafia", 2 }, { "gang", 3 }, { "day", 1 } };
		Globals.GameOverReason = null;
	}

	// Every slot (the program takes the first folder listed): in-day saves (day, hhmm, money), then day saves.
	void Everywhere(int[] inDay, params int[] days) {
		// inDay is read as triples: { 2, 930, 5, 2, 1000, 7 } makes two in-day saves on day 2, one
		// at 09:30 with $5 and one at 10:00 with $7. An empty array makes none.
		foreach (string slot in Slots) {
			Use(slot);
			for (int i = 0; i < inDay.Length; i += 3) Save(inDay[i], inDay[i + 1], inDay[i + 2]);
			foreach (int day in days) {
				// Each day save copies the current game variables and overrides only day, so its
				// stats match Defaults.
				Globals.SavedData data = new Globals.SavedData { GameVariables = new Dictionary<string, int>(Globals.GameVariables) { ["day"] = day } };
				// D2 pads the day, so day 3 is written as BeatCopSave03.json in the slot's
				// day-save folder.
				File.WriteAllText(Path.Combine(InGameSaveManager.profileDaySavesPath, "BeatCopSave" + day.ToString("D2") + ".json"), JsonConvert.SerializeObject(data));
			}
		}
		// The paths left by the last slot are cleared, so the game decides at start-up which slot
		// becomes the profile.
		InGameSaveManager.choosenProfilePath = InGameSaveManager.profileDaySavesPath = InGameSaveManager.profileInDaySavesPath = null;
	}

	/// <summary>
	/// Sets the day, money and time that the save reads, then writes it through the game's own
	/// on-demand save.
	/// </summary>
	static void Save(int day, int hhmm, int money) {
		Globals.CurrentDay = day;
		Globals.GameVariables["money"] = money;
		// hhmm becomes minutes of the day: 930 gives 9 * 60 + 30 = 570, and 1000 gives 600, which
		// later tests read back from GameTimeToSave after loading.
		Game.Instance.GameTimeToSave = hhmm / 100 * 60 + hhmm % 100;
		InGameSaveManager.SaveGameOnDemand();
	}

	// As a user: wait for the fade and the sync, tap, wait for the menu.
	static void StartUp() {
		// Two seconds at the default 0.02 s frame cover the fade-in and the cloud sync.
		Do("wait 2");
		Do("tap");
		// One more second lets the menu reach ShowMenu before the test clicks.
		Do("wait 1");
	}

	// A typed command that finds what it names.
	static void Do(string command) {
		// Scene.Run answers with an empty string when the command succeeds, so any other reply
		// fails here and is shown in the assertion message.
		Assert.Equal("", Scene.Run(command));
	}

	static MainMenuStates Menu() {
		return MainMenu.Instance.GetCurrentState();
	}

	/// <summary>
	/// Text of the TextMeshProUGUI on the named object, such as the confirmation window's
	/// textfield.
	/// </summary>
	static string Text(string name) {
		return Scene.Find<TextMeshProUGUI>(name).text;
	}

	/// <summary>
	/// Steps with long 0.25 s frames to watch each start-up stage: half faded after two frames,
	/// then Synchronize with its indicator, then Tap to continue only after syncing has ended.
	/// </summary>
	[Fact]
	public void StartUpFadesInWaitsForSyncAndTapThenShowsTheMenuByTheSaves() {
		Everywhere(new[] { 2, 930, 5 });
		Time.deltaTime = 0.25f;
		EngineHost.RunFrames(2);
		Assert.Equal(MainMenuStates.WaitForFadeIn, Menu());
		// Two frames of 0.25 s leave the fader at 0.5 while the menu still waits for the fade, and
		// no main menu object exists yet.
		Assert.Equal(0.5f, Game.Instance.screenFader.alpha);
		Assert.Null(Scene.Find("mainMenu"));
		int syncing = 0;
		// Bounded to 100 frames. Each frame checks that the synchronizing indicator exists exactly
		// while the state is Synchronize, and that TapToContinue is never reached while a sync is
		// still running.
		for (int i = 0; Menu() != MainMenuStates.TapToContinue; i++) {
			Assert.True(i < 100);
			if (Menu() == MainMenuStates.Synchronize && InGameSaveManager.Synchronizing) syncing++;
			Assert.Equal(Menu() == MainMenuStates.Synchronize, Scene.Find("synchronizing") != null);
			EngineHost.RunFrame();
			Assert.False(InGameSaveManager.Synchronizing && Menu() == MainMenuStates.TapToContinue);
		}
		Time.deltaTime = 0.02f;
		// At least one frame must have been spent in Synchronize with a sync running, so that
		// stage was not skipped.
		Assert.True(syncing > 0);
		Assert.True(Game.Instance.screenFader.IsClear());
		Do("wait 1");
		// Picks the one screen line that starts with tap, so the button name and its shown text
		// are checked together.
		Assert.Equal("tapToContinue \"Tap to continue\"", Scene.Run("screen").Split('\n').Single(l => l.StartsWith("tap")));
		Do("tap");
		Do("wait 0.1");
		Assert.Equal(MainMenuStates.ShowMenu, Menu());
		Assert.Null(Scene.Find("tapToContinue"));
		// The game chose one of the three seeded slots by itself, and its in-day folder is
		// BeatCopInDaySaves18 inside that slot.
		Assert.Contains(Path.GetFileName(InGameSaveManager.choosenProfilePath), Slots);
		Assert.Equal(Path.Combine(InGameSaveManager.choosenProfilePath, "BeatCopInDaySaves18"), InGameSaveManager.profileInDaySavesPath);
		string screen = Scene.Run("screen");
		// With one autosave per slot and no day saves, each listed button state must appear in the
		// screen listing.
		foreach (string line in new[] { "continueBtn [on]", "rewindBtn [on]", "loadGameBtn [greyed]", "newGameBtn [on]", "profileBtn [on]" }) Assert.Contains(line, screen);
	}

	/// <summary>
	/// Only SLOT2 gets a save, so the picker shows SLOT2 with that save and SLOT3 as New. Accepting
	/// a slot moves all profile paths there, and Continue is interactable only while the chosen
	/// folder holds a save.
	/// </summary>
	[Fact]
	public void ProfileSlotsShowTheirNewestSaveAndAcceptSwitchesFolders() {
		Use("SLOT2");
		Save(2, 930, 5);
		StartUp();
		Do("click profileBtn");
		Button slot2 = Slot("SLOT2"), slot3 = Slot("SLOT3");
		// Child 1 holds the summary built from Save(2, 930, 5) and the Defaults stats. Child 2
		// holds a date-and-time stamp, which the pattern matches without fixing its separators.
		Assert.Equal("Day 2 09:30\n$5 Police: 1 Mafia: 2 Gang: 3", slot2.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text);
		Assert.Matches(@"^\d\d\W\d\d\W\d\d \d\d\W\d\d$", slot2.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text);
		// An empty slot hides its summary and labels its stamp New.
		Assert.False(slot3.transform.GetChild(1).gameObject.activeSelf);
		Assert.Equal("New", slot3.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text);
		Do("click " + slot2.name);
		Do("click acceptButton");
		Assert.Equal(Path.Combine(DataPath, "Profiles", "SLOT2", "BeatCopInDaySaves18"), InGameSaveManager.profileInDaySavesPath);
		Assert.True(MainMenu.Instance.continueBtn.interactable);
		Do("click " + slot3.name);
		Do("click acceptButton");
		Assert.Equal(Path.Combine(DataPath, "Profiles", "SLOT3"), InGameSaveManager.choosenProfilePath);
		Assert.Equal(Path.Combine(DataPath, "Profiles", "SLOT3", "BeatCopSaves18"), InGameSaveManager.profileDaySavesPath);
		Assert.False(MainMenu.Instance.continueBtn.interactable);
		Do("click profileBtn");
		// Cancelling the picker returns to the main menu and leaves the main menu object in place.
		Do("click cancelButton");
		Assert.Equal(MainMenuStates.ShowMenu, Menu());
		Assert.NotNull(Scene.Find("mainMenu"));
	}

	/// <summary>
	/// Finds the one active slot button whose first of three children shows the given folder name;
	/// Single throws if none or several match.
	/// </summary>
	static Button Slot(string name) {
		return Scene.Active().Where(g => g.name.StartsWith("slot") && g.transform.childCount == 3 && g.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text == name).Select(g => g.GetComponent<Button>()).Single();
	}

	/// <summary>
	/// GameOver is set directly to check that accepting a new game clears it. Cancelling first must
	/// close the window and leave the menu as it was; accepting then fades out, and half a second
	/// later the game is in the intro with a black screen.
	/// </summary>
	[Fact]
	public void NewGameAsksWhenSavesExistThenClearsGameOverAndFadesToIntro() {
		Everywhere(new[] { 2, 930, 5 });
		StartUp();
		InGameSaveManager.profileStruct.GameOver = true;
		Do("click newGameBtn");
		Assert.StartsWith("Start a new game?", Text("textfield"));
		Do("click cancelBtn");
		Assert.Null(Scene.Find("confirmationWindow"));
		Assert.Equal(MainMenuStates.ShowMenu, Menu());
		Do("click newGameBtn");
		Do("click acceptBtn");
		Assert.False(InGameSaveManager.profileStruct.GameOver);
		Assert.Null(Scene.Find("confirmationWindow"));
		Assert.Equal(MainMenuStates.WaitForFadeOut, Menu());
		Do("wait 0.5");
		Assert.Equal(GameState.Intro, Game.Instance.CurrentState);
		Assert.True(Game.IsNewGame);
		Assert.True(Game.Instance.screenFader.IsBlack());
	}

	/// <summary>
	/// Two autosaves on day 2, at 09:30 with $5 and at 10:00 with $7. After game over, Continue
	/// shows the game-over choice instead of loading; without game over it loads the 10:00 save.
	/// </summary>
	[Fact]
	public void ContinueAfterGameOverOffersTheChoiceAndOtherwiseLoadsTheNewestAutosave() {
		Everywhere(new[] { 2, 930, 5, 2, 1000, 7 });
		StartUp();
		InGameSaveManager.profileStruct.GameOver = true;
		Do("click continueBtn");
		Assert.StartsWith("Game over.", Text("textfield"));
		// The game-over form has LoadDay and RestartDay but no accept button, and it blocks input
		// behind it until a choice is made.
		Assert.NotNull(Scene.FindButton("LoadDay"));
		Assert.Null(Scene.Find("acceptBtn"));
		Assert.True(Menus.Instance.blocker.enabled);
		Do("click RestartDay");
		Assert.False(Menus.Instance.blocker.enabled);
		Do("wait 0.5");
		Assert.Equal(GameState.Briefing, Game.Instance.CurrentState);
		Assert.True(Game.IsContinueGame);
		Assert.False(InGameSaveManager.profileStruct.GameOver);
		Assert.False(Game.Instance.TimePaused);

		// Flag, money and time are zeroed so the values read after Continue can only come from the
		// loaded save: $7 and 600 minutes, that is 10:00.
		Game.IsContinueGame = false;
		Globals.GameVariables["money"] = 0;
		Game.Instance.GameTimeToSave = 0;
		Do("click continueBtn");
		Do("wait 0.1");
		Assert.Equal(GameState.Game, Game.Instance.CurrentState);
		Assert.Equal(7, Globals.GameVariables["money"]);
		Assert.Equal(600, Game.Instance.GameTimeToSave);
		// Loading into play leaves time paused. The main menu object is gone, which Unity's bool
		// conversion reports as false.
		Assert.True(Game.Instance.TimePaused);
		Assert.False(Game.IsContinueGame);
		Assert.False(MainMenu.Instance);
	}

	// Autosave against day save, by day number, a tie to the autosave: the slot shows, and Continue loads, the later.
	[Fact]
	public void NewestSave_AutosaveAgainstDaySaveByDay_TieGoesToTheAutosave() {
		// Day save 3 beats the day-2 autosave, so Continue starts day 3 at the briefing. After
		// Save(3, 800, 9) both are on day 3, and the autosave is taken on the tie: the slot shows
		// 08:00 and Continue loads $9 straight into play.
		Everywhere(new[] { 2, 930, 5 }, 3);
		StartUp();
		string slot = Path.GetFileName(InGameSaveManager.choosenProfilePath);
		Assert.StartsWith("Day 3 07:00", Slot(slot).transform.GetChild(1).GetComponent<TextMeshProUGUI>().text);
		Do("click continueBtn");
		Do("wait 0.6");
		Assert.Equal(GameState.Briefing, Game.Instance.CurrentState);
		Assert.True(Game.IsContinueGame);
		Assert.False(Game.Instance.TimePaused);
		Save(3, 800, 9);
		Globals.GameVariables["money"] = 0;
		Do("click profileBtn");
		Assert.StartsWith("Day 3 08:00", Slot(slot).transform.GetChild(1).GetComponent<TextMeshProUGUI>().text);
		Do("click continueBtn");
		Do("wait 0.1");
		Assert.Equal(GameState.Game, Game.Instance.CurrentState);
		Assert.Equal(9, Globals.GameVariables["money"]);
	}

	/// <summary>
	/// With one day save and no autosaves, the list is empty and a vertical move on it must not log
	/// an ArgumentOutOfRangeException. Two autosaves are then listed, navigated with wrap-around,
	/// and loaded.
	/// </summary>
	[Fact]
	public void LoadMenuListsInDaySavesNavigatesAndAsksUnlessNewest() {
		Everywhere(new int[0], 1);
		StartUp();
		Transform content = LoadGameMenu.Instance.scrollViewContent.transform;
		Do("click loadGameBtn");
		Do("axis Vertical -1");
		Assert.Equal(0, content.childCount);
		Assert.DoesNotContain("[Error] ArgumentOutOfRangeException", Log.ToString());
		Do("click cancelButton");
		Save(2, 930, 5);
		Save(2, 1000, 7);

		Do("click loadGameBtn");
		// Button order in the list is not fixed, so times are collected and compared sorted, and
		// IndexOf locates a given save.
		string[] times = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<LoadButton>().GameTimeText.text).ToArray();
		Assert.Equal(new[] { "Day 2\n09:30", "Day 2\n10:00" }, times.OrderBy(t => t));
		Assert.StartsWith("$5\nPolice: 1", content.GetChild(Array.IndexOf(times, "Day 2\n09:30")).GetComponent<LoadButton>().StatsText.text);
		Assert.Null(Scene.Find("continueBtn"));
		Assert.Same(content.GetChild(0).gameObject, EventSystem.current.currentSelectedGameObject);
		Do("axis Vertical -1");
		Assert.Same(content.GetChild(1).gameObject, EventSystem.current.currentSelectedGameObject);
		Scene.Run("screen");
		// Another down move from the last button wraps back to the first.
		Do("axis Vertical -1");
		Assert.Same(content.GetChild(0).gameObject, EventSystem.current.currentSelectedGameObject);
		Scene.Run("screen");
		// Moving right from the list goes to the accept button.
		Do("axis Horizontal 1");
		Assert.Same(LoadGameMenu.Instance.acceptButton.gameObject, EventSystem.current.currentSelectedGameObject);

		// The buttons share the clone name, and the trailing number is the list index plus one.
		Do("click loadButtonPrefab(Clone) " + (Array.IndexOf(times, "Day 2\n09:30") + 1));
		Do("click acceptButton");
		// The older save asks before loading. Cancelling both dialogs empties the list, clears the
		// chosen path and brings the main menu back.
		Assert.StartsWith("Load this save?", Text("textfield"));
		Do("click cancelBtn");
		Do("click cancelButton");
		Assert.Equal(0, content.childCount);
		Assert.Equal("", LoadGameMenu.savePath);
		Assert.False(LoadGameMenu.Instance.gameObject.activeSelf);
		Assert.NotNull(Scene.FindButton("continueBtn"));

		Do("click loadGameBtn");
		times = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<LoadButton>().GameTimeText.text).ToArray();
		// The newest save loads without a confirmation window and sets $7 and 600 minutes.
		Do("click loadButtonPrefab(Clone) " + (Array.IndexOf(times, "Day 2\n10:00") + 1));
		Do("click acceptButton");
		Assert.Null(Scene.Find("confirmationWindow"));
		Do("wait 0.6");
		Assert.Equal(GameState.Game, Game.Instance.CurrentState);
		Assert.Equal(7, Globals.GameVariables["money"]);
		Assert.Equal(600, Game.Instance.GameTimeToSave);
	}

	/// <summary>
	/// Changes four settings and the window mode; Apply must store them in PlayerPrefs, switch the
	/// strings to German and close the options. A second round changes settings and presses Back,
	/// which asks first and then restores the last applied values.
	/// </summary>
	[Fact]
	public void OptionsApplyStoresAndSwitchesLanguage_BackWithChangesAsksAndRestores() {
		StartUp();
		Do("click optionsBtn");
		Assert.Equal(InGameMenuState.Options, Menus.Instance.GetCurrentState());
		Assert.Equal("English", Text("languageText"));
		Assert.Null(Scene.FindButton("newGameBtn"));
		Do("click languageUpBtn");
		Do("click volBtnDown");
		Do("click conversationUpBtn");
		Do("click resolutionDownBtn");
		Do("toggle windowedToggle");
		Assert.Equal("Deutsch", Text("languageText"));
		// One step down shows a volume of 9, stored as 90. A conversation speed of 1.50x is stored
		// as 150.
		Assert.Equal("9", Text("volumeValueText"));
		// string.Format uses the current culture, so the expected text follows the machine's
		// decimal separator instead of fixing one.
		Assert.Equal(string.Format("{0:0.00}x", 1.5f), Text("conversationText"));
		Do("click applyBtn");
		Assert.Equal("Neu", Strings.GetCodeString("M_MENU_NEW"));
		Assert.Equal("de", PlayerPrefs.GetString("localeID"));
		Assert.Equal(90f, PlayerPrefs.GetFloat("volume"));
		Assert.Equal(150, PlayerPrefs.GetInt("conversationSpeed"));
		Assert.Equal(150, Conversations.conversationSpeedValue);
		// One step down in resolution plus the windowed toggle give 1280x720, not full screen.
		Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.Null(Scene.Find("optionsMenu"));
		Assert.Equal(InGameMenuState.Hidden, Menus.Instance.GetCurrentState());
		Assert.NotNull(Scene.FindButton("newGameBtn"));

		Do("click optionsBtn");
		bool windowed = Scene.Find<Toggle>("windowedToggle").isOn;
		Do("toggle windowedToggle");
		Do("click volBtnDown");
		Do("click backBtn");
		// The language is German by now, so the expected text comes from the string table rather
		// than a literal. Line breaks are flattened to spaces for the comparison.
		Assert.Equal(Strings.GetCodeString("M_CONFIRMATION_WINDOW"), Text("textfield").Replace("\n", " "));
		Do("click acceptBtn");
		// Accepting discards the unapplied changes: the toggle is back to its earlier value and
		// the volume still shows 9.
		Assert.Equal(windowed, Menus.Instance.optionsMenu.GetComponent<OptionsMenu>().windowedToggle.isOn);
		Assert.Equal("9", Menus.Instance.optionsMenu.GetComponent<OptionsMenu>().volumeValueText.text);
		Assert.Null(Scene.Find("optionsMenu"));
		Assert.Equal(MainMenuStates.ShowMenu, Menu());
	}

	/// <summary>
	/// DayBtnHandler(1) starts day 1 as a load, and Shift+R then returns to the main menu. Two day
	/// saves give exactly two rewind entries, days0 and days1, and days1 loads day 2.
	/// </summary>
	[Fact]
	public void RewindListsDaySavesAndLeadsToBriefing_DayFieldRefusesText() {
		Everywhere(new int[0], 1, 2);
		StartUp();
		MainMenu.Instance.DayBtnHandler(1);
		Do("wait 0.6");
		Assert.Equal(GameState.Briefing, Game.Instance.CurrentState);
		Assert.True(Game.IsLoadGame && Game.Instance.dayToLoad == 1);
		Do("key LeftShift+R");
		Do("wait 1");
		// Cleared so that the load flag checked after the rewind click can only have been set by
		// that click.
		Game.IsLoadGame = false;
		Do("click rewindBtn");
		Assert.Equal("Day 1", Scene.Find("days0").GetComponent<RewindTimeDay>().title.text);
		Assert.Equal("Day 2", Scene.Find("days1").GetComponent<RewindTimeDay>().title.text);
		Assert.Null(Scene.Find("days2"));
		Assert.True(Menus.Instance.blocker.enabled);
		Do("click days1");
		Assert.Equal(GameState.Briefing, Game.Instance.CurrentState);
		Assert.Equal(2, Game.Instance.dayToLoad);
		Assert.True(Game.IsLoadGame);
		Assert.Null(Scene.Find("rewindTime"));
		Assert.False(Menus.Instance.blocker.enabled);

		// Text that is not a number logs a FormatException and leaves the main menu showing. The
		// value 3 is then accepted as a continue on a specific day.
		Do("type dayField x");
		Do("click loadDayBtn");
		Assert.Contains("[Error] FormatException", Log.ToString());
		Assert.Equal(MainMenuStates.ShowMenu, Menu());
		Do("type dayField 3");
		Do("click loadDayBtn");
		Do("wait 0.6");
		Assert.Equal(3, MainMenu.dayToLoad);
		Assert.True(Game.IsLoadSpecificDay && Game.IsContinueGame);
		Assert.Equal(MainMenuStates.None, Menu());
	}

	// MainMenu.LoadSpecificDay sets Game.IsLoadSpecificDay only after the parse accepts the text.
	[Fact]
	public void DayField_RefusedTextLeavesContinueLoadingTheNewestAutosave() {
		// After the refused text, Continue must still load the 09:30 autosave into play rather
		// than a specific day.
		Everywhere(new[] { 2, 930, 5 });
		StartUp();
		Do("type dayField x");
		Do("click loadDayBtn");
		Do("click continueBtn");
		Do("wait 0.6");
		Assert.Equal(GameState.Game, Game.Instance.CurrentState);
	}

	[Fact]
	public void CreditsThenQuitEndsTheProgramWithAnalytics() {
		StartUp();
		Do("click creditsBtn");
		Do("wait 0.5");
		Assert.Equal(GameState.Credits, Game.Instance.CurrentState);
		Do("click quitBtn");
		Do("wait 0.1");
		Assert.True(EngineHost.QuitRequested);
		Assert.Contains("[Log] Analytics event: Menu Started", Log.ToString());
		Assert.Contains("[Log] Analytics event: App Exit", Log.ToString());
	}

	[Fact]
	public void PauseMenuFromBriefingAndGame() {
		Everywhere(new int[0], 1);
		StartUp();
		Do("click continueBtn");
		Do("wait 0.5");
		Assert.Equal(GameState.Briefing, Game.Instance.CurrentState);
		Assert.True(Game.IsContinueGame);
		Do("click pauseButton");
		Assert.Equal(InGameMenuState.TopMenu, Menus.Instance.GetCurrentState());
		Assert.True(Game.IsPaused && Menus.Instance.blocker.enabled);
		Assert.NotNull(Scene.FindButton("playButton"));
		Do("click topContinueBtn");
		Assert.False(Game.IsPaused || Menus.Instance.blocker.enabled);
		Assert.Null(Scene.Find("topMenu"));
		Do("key Escape");
		Assert.True(Game.IsPaused);
		Do("click topOptionsBtn");
		// Options opened in play have no language row.
		Assert.Null(Scene.Find("language"));
		Do("click backBtn");
		Assert.Equal(InGameMenuState.TopMenu, Menus.Instance.GetCurrentState());
		Assert.True(Game.IsPaused && Menus.Instance.blocker.enabled);
		Do("key Escape");
		Assert.False(Game.IsPaused);

		// One APB entry, so Restart can be seen emptying that tab.
		Notebook.entries[Notebook.Tabs.APB].Add(new Notebook.Entry());
		Do("click pauseButton");
		Do("click topRestartBtn");
		Assert.StartsWith("Restart the day?", Text("textfield"));
		Do("click acceptBtn");
		Assert.Empty(Notebook.entries[Notebook.Tabs.APB]);
		Assert.Equal(Game.EndDayReasons.Restart, Globals.EndDay);
		Assert.Equal(GameState.Briefing, Game.Instance.CurrentState);
		Assert.Contains("Analytics event: Restart Day {Day=1}", Log.ToString());
		Assert.False(Game.IsPaused);

		// Put into play with the screen faded in, so Exit starts from the Game state.
		Game.Instance.CurrentState = GameState.Game;
		Game.Instance.screenFader.FadeIn();
		Do("wait 0.5");
		// One entry per tab plus a local variable, so what Exit clears can be checked tab by tab.
		foreach (List<Notebook.Entry> tab in Notebook.entries.Values) tab.Add(new Notebook.Entry());
		Globals.LocalVariables["met"] = 1;
		Do("click pauseButton");
		Do("click topExitBtn");
		Assert.StartsWith("Exit to the main menu?", Text("textfield"));
		Do("click acceptBtn");
		Assert.Empty(Notebook.entries[Notebook.Tabs.Notes]);
		Assert.Empty(Notebook.entries[Notebook.Tabs.Story]);
		Assert.Single(Notebook.entries[Notebook.Tabs.APB]);
		Assert.Empty(Globals.LocalVariables);
		// Still Game right after accepting; the switch to the main menu waits for the fade-out.
		Assert.Equal(GameState.Game, Game.Instance.CurrentState);
		Do("wait 0.6");
		Assert.Equal(GameState.MainMenu, Game.Instance.CurrentState);
		Do("wait 1");
		Assert.Equal(MainMenuStates.ShowMenu, Menu());

		Do("click continueBtn");
		Do("wait 0.5");
		Assert.Equal(GameState.Briefing, Game.Instance.CurrentState);
		// Shift+R from the briefing goes straight back to the main menu.
		Do("key LeftShift+R");
		Assert.Equal(GameState.MainMenu, Game.Instance.CurrentState);
	}

	[Fact]
	public void AchievementsButtonAsksForTheNativeScreen() {
		StartUp();
		Do("click achievementsBtn");
		Assert.Contains("[Log] Google Play: achievements UI shown", Log.ToString());
	}

	[Fact]
	public void BuyAndRestoreStayUnpaid() {
		StartUp();
		Do("click buyFullGameBtn");
		Do("click restorePurchasesBtn");
		Do("wait 0.1");
		Assert.Contains("[Error] Purchase failed.", Log.ToString());
		Assert.Contains("[Log] Purchases restored", Log.ToString());
		Assert.False(GamingPlatformManager.InAppPurchases.IsDlcPurchased("FullGame"));
	}

	[Fact]
	public void ClearCloudDeletesEveryCloudSave() {
		Everywhere(new[] { 2, 930, 5 });
		StartUp();
		string cloud = GooglePlaySavedGamesManager.CloudFolder;
		Assert.Equal(6, Directory.GetFiles(cloud).Length);
		Do("click clearCloudBtn");
		Do("wait 1");
		Assert.Empty(Directory.GetFiles(cloud));
	}

	// Before any frame: Initialized_Enter and its nested Hidden ran from Awake; Shift+R re-sets MainMenu: no reload.
	[Fact]
	public void StateKit_InitialStateEntersFromAwake_SameStateIsIgnored() {
		Assert.Equal(InGameMenuState.Hidden, Menus.Instance.GetCurrentState());
		Assert.False(Menus.Instance.menuContainer.activeSelf);
		Assert.False(Menus.Instance.optionsMenu.GetComponent<OptionsMenu>().RestorePurchaseBtnGO.activeSelf);
		StartUp();
		MainMenu first = MainMenu.Instance;
		Do("key LeftShift+R");
		Do("wait 0.1");
		Assert.Same(first, MainMenu.Instance);
		Assert.Equal(MainMenuStates.ShowMenu, Menu());
	}

	[Fact]
	public void UpdateButtons_PauseInPlay_PlayInTopMenu_BackAtGameOverOnlyForThePayWall() {
		StartUp();
		Menus m = Menus.Instance;
		Func<string> shown = () => string.Join(" ", new[] { m.pauseButton, m.playButton, m.backToMenu }.Where(b => b.gameObject.activeSelf).Select(b => b.name));
		// On the main menu, before any game state is set, none of the three buttons is active.
		Scene.Run("screen");
		Assert.Equal("", shown());
		foreach (var (state, menu, reason, buttons) in new (GameState, InGameMenuState, string, string)[] {
			(GameState.Briefing, InGameMenuState.Hidden, null, "pauseButton"),
			(GameState.Briefing, InGameMenuState.TopMenu, null, "pauseButton playButton"),
			(GameState.Game, InGameMenuState.Hidden, null, "pauseButton"),
			(GameState.Debriefing, InGameMenuState.Options, null, "pauseButton"),
			(GameState.GameOver, InGameMenuState.Hidden, "arrested", ""),
			(GameState.GameOver, InGameMenuState.Hidden, "pay_wall", "backToMenu") }) {
			Game.Instance.CurrentState = state;
			m.ChangeState(menu);
			Globals.GameOverReason = reason;
			Scene.Run("screen");
			Assert.Equal(buttons, shown());
		}
		// backToMenu leads to the main menu, where none of the three buttons is shown.
		Do("click backToMenu");
		Assert.Equal(GameState.MainMenu, Game.Instance.CurrentState);
		Do("wait 1");
		Assert.Equal("", shown());
		Assert.Equal(MainMenuStates.ShowMenu, Menu());
	}
}
