/*
 * Gives each xUnit test a clean setup and teardown, with test parallelization turned off because
 * every test shares static engine and save-manager state. The constructor resets EngineHost, makes
 * a fresh temporary folder that becomes Application.persistentDataPath, sets a fixed 1920x1080
 * fullscreen Linux player and sends Console output into Log. Dispose undoes these steps, and
 * NewRun and Use prepare InGameSaveManager for a run and a profile slot.
 */
using System;
using System.IO;
using System.Reflection;
using TelteVel;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and its own data folder.
public abstract class EngineTest : IDisposable {
	protected readonly string DataPath;
	protected readonly StringWriter Log = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected EngineTest() {
		EngineHost.Reset();
		// A GUID in "N" form (32 hex digits) gives every test its own folder.
		DataPath = Path.Combine(Path.GetTempPath(), "gametests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Application.persistentDataPath = DataPath;
		Application.platform = RuntimePlatform.LinuxPlayer;
		Screen.width = 1920;
		Screen.height = 1080;
		Screen.fullScreen = true;
		Console.SetOut(Log);
	}

	// A new run of the program: the cloud sync state InGameSaveManager starts with.
	protected static void NewRun() {
		// If a field is renamed, GetField gives null and SetValue then throws, failing the test.
		foreach (var (n, v) in new (string, object)[] { ("_platformConnected", false), ("_gSaves", null), ("notEndYet", true), ("loadingSave", false), ("cloudConnectionState", ConnectionState.Connected) }) {
			typeof(InGameSaveManager).GetField(n, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, v);
		}
		InGameSaveManager.Synchronizing = false;
	}

	// The folders ProfileChooser.SetProfile points the save manager at.
	protected void Use(string slot) {
		InGameSaveManager.choosenProfilePath = Path.Combine(DataPath, "Profiles", slot);
		InGameSaveManager.profileDaySavesPath = Path.Combine(InGameSaveManager.choosenProfilePath, "BeatCopSaves18");
		InGameSaveManager.profileInDaySavesPath = Path.Combine(InGameSaveManager.choosenProfilePath, "BeatCopInDaySaves18");
	}

	public void Dispose() {
		EngineHost.Reset();
		Console.SetOut(console);
		// A folder that cannot be deleted is left behind rather than failing the test.
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
