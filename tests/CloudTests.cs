/*
 * Drives the game's cloud saves, achievements, purchases and connection on top of the engine and
 * Google Play stubs. Each test boots through the SaveCloudTest helpers, advances play with
 * EngineHost frames or seconds, and then checks the cloud folder, the local profile files and the
 * captured Log. Cloud titles join the slot and folders with double underscores, so
 * SLOT2__BeatCopSaves18__BeatCopSave05.json lands at
 * Profiles/SLOT2/BeatCopSaves18/BeatCopSave05.json. Many assertions count phrases in the log, so
 * they depend on the exact wording the game logs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SA.Common.Pattern;
using TelteVel;
using TelteVel.Implementations.GooglePlay;
using TelteVel.Interface;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CloudTests : SaveCloudTest {
	/// <summary>
	/// These are the cloud titles of the two in-day saves; Infos holds the profile-info titles of
	/// all three slots, which a finished sync leaves in the cloud even when only SLOT1 has a save.
	/// </summary>
	const string Save0930 = "SLOT1__BeatCopInDaySaves18__BeatCopInDaySave02_0930.json", Save1000 = "SLOT1__BeatCopInDaySaves18__BeatCopInDaySave02_1000.json";
	static readonly string[] Infos = { "SLOT1__ProfileInfo.json", "SLOT2__ProfileInfo.json", "SLOT3__ProfileInfo.json" };

	/// <summary>
	/// Splitting gives one piece more than there are matches, so a log that holds the phrase twice
	/// splits into three pieces and returns 2.
	/// </summary>
	int Count(string text) {
		return Log.ToString().Split(text).Length - 1;
	}

	static GameSave Save(string title, string data) {
		return new GameSave { SaveDescription = new GameSaveDescription { Title = title, TextDescription = "" }, Data = Encoding.UTF8.GetBytes(data) };
	}

	[Fact]
	public void SyncAtStartUpUploadsEveryLocalSaveToAnEmptyCloud() {
		Touch(InDay, "BeatCopInDaySave02_0930.json");
		Boot(true, 2);
		Assert.True(InGameSaveManager.Synchronizing);
		// The sync is still running when Boot returns, so up to 500 frames are run, and the next
		// assert fails if it has not finished by then.
		for (int i = 0; i < 500 && InGameSaveManager.Synchronizing; i++) EngineHost.RunFrame();
		Assert.False(InGameSaveManager.Synchronizing);
		Assert.Equal(new[] { Save0930 }.Concat(Infos), Cloud());
		Assert.Equal(File.ReadAllBytes(Path.Combine(InDay, "BeatCopInDaySave02_0930.json")), CloudData(Save0930));
	}

	[Fact]
	public void CompareProfiles_NewerSideWins_EqualDoesNothing() {
		Touch(InDay, "BeatCopInDaySave02_0930.json");
		// The profile is dated an hour back and synced, so the later rewrites, at two hours back
		// and at now, fall on either side of the cloud's copy.
		ProfileChooser.WriteToProfileInfo(false, DateTime.Now.AddHours(-1));
		Boot(true, 100);
		byte[] synced = CloudData("SLOT1__ProfileInfo.json");

		// Equal: nothing uploaded, downloaded or deleted.
		Log.GetStringBuilder().Clear();
		// The log was just cleared, so the zero count below covers only this boot.
		Boot(true, 100);
		Assert.Equal(new[] { Save0930 }.Concat(Infos), Cloud());
		Assert.Equal(synced, CloudData("SLOT1__ProfileInfo.json"));
		Assert.Equal(0, Count("Add save:") + Count("Delete save:"));

		// Cloud newer: the local profile is cleared and the cloud's copies downloaded.
		File.Delete(Path.Combine(InDay, "BeatCopInDaySave02_0930.json"));
		Touch(InDay, "BeatCopInDaySave02_1000.json");
		// The local side is now two hours back against the cloud's one, so the cloud wins even
		// though the local save set (1000 instead of 0930) differs.
		ProfileChooser.WriteToProfileInfo(false, DateTime.Now.AddHours(-2));
		Boot(true, 100);
		Assert.Equal(new[] { "BeatCopInDaySave02_0930.json" }, Names(InDay));
		Assert.Equal(synced, File.ReadAllBytes(Path.Combine(Slot, "ProfileInfo.json")));

		// Local newer (played offline): the cloud's SLOT1 copies are deleted and the local profile uploaded.
		File.Delete(Path.Combine(InDay, "BeatCopInDaySave02_0930.json"));
		File.WriteAllText(Path.Combine(InDay, "BeatCopInDaySave02_1000.json"), "local");
		ProfileChooser.WriteToProfileInfo(false, DateTime.Now);
		// This is read before Boot, so the cloud copy is compared against exactly the bytes
		// written here.
		byte[] local = File.ReadAllBytes(Path.Combine(Slot, "ProfileInfo.json"));
		// The cloud is up to date once the sync reports done.
		Boot(true, 2);
		for (int i = 0; i < 500 && InGameSaveManager.Synchronizing; i++) EngineHost.RunFrame();
		Assert.Equal(new[] { Save1000 }.Concat(Infos), Cloud());
		Assert.Equal(local, CloudData("SLOT1__ProfileInfo.json"));
		Assert.Equal("local", Encoding.UTF8.GetString(CloudData(Save1000)));
	}

	// A second sync in the same run (as Game.Start runs it) waits for its downloads.
	[Fact]
	public void SecondSyncInARunWaitsForItsDownloads() {
		Touch(InDay, "BeatCopInDaySave02_0930.json");
		ProfileChooser.WriteToProfileInfo(false, DateTime.Now.AddHours(-1));
		Boot(true, 100);
		Boot(true, 100);
		File.Delete(Path.Combine(InDay, "BeatCopInDaySave02_0930.json"));
		ProfileChooser.WriteToProfileInfo(false, DateTime.Now.AddHours(-2));
		// Running these two directly repeats the sync without a new Boot; the cloud is newer now,
		// so Save0930 must be downloaded again.
		InGameSaveManager.GameSavesDescriptionsFileControl();
		InGameSaveManager.CheckCloudSaves();
		while (InGameSaveManager.Synchronizing && Time.time < 100) EngineHost.RunFrame();
		// The loop above stops at 100 seconds of game time; this assert shows the download
		// finished before Synchronizing turned false.
		Assert.Equal(new[] { "BeatCopInDaySave02_0930.json" }, Names(InDay));
	}

	[Fact]
	public void GameSavesQueue_OneJobAtATime_TenRetries_StaleResultsIgnored() {
		Boot(true, 100);
		IGameSavesInterface saves = GamingPlatformManager.GameSaves;
		// Delete results that no queued job asked for: a success, then a failure.
		Singleton<GooglePlaySavedGamesManager>.Instance.DeleteSpanshotByName("SLOT3__ProfileInfo.json");
		// This second delete of the same title finds nothing and fails, because the first one
		// removed SLOT3's info.
		Singleton<GooglePlaySavedGamesManager>.Instance.DeleteSpanshotByName("SLOT3__ProfileInfo.json");
		EngineHost.RunFrames(5);
		saves.LoadGame("missing");
		// A load picked in the native saves UI, heard while the job's own load is under way.
		Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName("SLOT1__ProfileInfo.json");
		saves.DeleteSavedGame("SLOT2__ProfileInfo.json");
		saves.DeleteSavedGame("missing");
		EngineHost.RunSeconds(3);
		string log = Log.ToString();
		// The first attempt plus ten retries gives 11 Act lines.
		Assert.Equal(11, Count("Act Load missing"));
		// Jobs run one at a time: the delete starts only after the load has failed for good.
		Assert.True(log.IndexOf("End (fail)Load missing") < log.IndexOf("Act Delete SLOT2__ProfileInfo.json"));
		Assert.Equal(1, Count("Act Delete SLOT2__ProfileInfo.json"));
		Assert.True(log.IndexOf("End (Success)Delete SLOT2__ProfileInfo.json") < log.IndexOf("Act Delete missing"));
		Assert.Equal(11, Count("Act Delete missing"));
		Assert.Contains("End (fail)Delete missing", log);
		Assert.Equal(new[] { "SLOT1__ProfileInfo.json" }, Cloud());
	}

	[Fact]
	public void GameSavesConflict_NewerTimestampKept() {
		Boot(true, 100);
		IGameSavesInterface saves = GamingPlatformManager.GameSaves;
		saves.SaveGame(Save("SLOT1__shared", "first"));
		EngineHost.RunSeconds(1);
		// Another device wrote it since: later than this one's next save, then earlier.
		CloudData("SLOT1__shared", DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds());
		// The first save left the manager's seen timestamp equal to the file's, so now that the
		// file carries another timestamp, CreateNewSnapshot raises ActionConflict instead of
		// writing.
		saves.SaveGame(Save("SLOT1__shared", "second"));
		EngineHost.RunSeconds(1);
		// The cloud copy dated tomorrow is newer than the second save, so the conflict keeps
		// "first".
		Assert.Equal("first", Encoding.UTF8.GetString(CloudData("SLOT1__shared", 1)));
		saves.SaveGame(Save("SLOT1__shared", "third"));
		EngineHost.RunSeconds(1);
		Assert.Equal("third", Encoding.UTF8.GetString(CloudData("SLOT1__shared")));
		// The second and third saves each met a changed file, one conflict each.
		Assert.Equal(2, Count("Game save conflict at 'SLOT1__shared'"));
	}

	[Fact]
	public void LoadGameSaveResult_RefusesTitleOutsideProfiles() {
		Boot(true, 100);
		// Its .. segments would resolve Profiles/SLOT9/../../outside.json to
		// DataPath/outside.json, so this title must be skipped with a warning while the next one
		// loads.
		GamingPlatformManager.GameSaves.SaveGame(Save("SLOT9__..__..__outside.json", "x"));
		GamingPlatformManager.GameSaves.SaveGame(Save("SLOT2__BeatCopSaves18__BeatCopSave05.json", "y"));
		EngineHost.RunSeconds(1);
		Boot(true, 100);
		Assert.Equal("y", File.ReadAllText(Path.Combine(DataPath, "Profiles", "SLOT2", "BeatCopSaves18", "BeatCopSave05.json")));
		Assert.False(File.Exists(Path.Combine(DataPath, "outside.json")));
		Assert.Contains("[Warning] [InGameSaveManager]Skipping save outside profiles folder: SLOT9__..__..__outside.json", Log.ToString());
	}

	[Fact]
	public void PlatformConnectsOnAndroidOnlyAndShutsDown() {
		Boot();
		Assert.Equal(ConnectionState.Disconnected, InGameSaveManager.CloudConnectionState);
		Assert.False(GamingPlatformManager.Initialized);
		Assert.False(GamingPlatformManager.GameSaves.Initialized);
		// The check sends its request: here to a local proxy, which answers; once it is gone, nothing does.
		HttpListener proxy = new HttpListener();
		// Port 47613 acts as the proxy, and DefaultWebProxy routes the connectivity check's
		// request there instead of out to the network.
		proxy.Prefixes.Add("http://+:47613/");
		proxy.Start();
		IWebProxy systemProxy = WebRequest.DefaultWebProxy;
		WebRequest.DefaultWebProxy = new WebProxy("http://localhost:47613/");
		// The task answers exactly one request, by closing its response, so only the first check
		// below gets an answer.
		Task.Run(() => proxy.GetContext().Response.Close());
		Assert.True(new GooglePlayGamingPlatform().IsInternetConnectionAvailable());
		proxy.Stop();
		// With the listener stopped, the proxy refuses the connection and the check returns false.
		Assert.False(new GooglePlayGamingPlatform().IsInternetConnectionAvailable());
		WebRequest.DefaultWebProxy = systemProxy;
		// Off Android, a platform with no listener yet still initializes.
		GooglePlayGamingPlatform bare = new GooglePlayGamingPlatform();
		bare.Initialize();
		bare.Shutdown();

		Boot(true, 0);
		List<ConnectionState> states = new List<ConnectionState>();
		for (int i = 0; i < 10; i++) {
			EngineHost.RunFrame();
			// Only changes are appended, so back-to-back repeats collapse: Connected, Connected,
			// Connecting records two entries. On the empty list LastOrDefault gives
			// default(ConnectionState), so a first state equal to that default would not be
			// recorded.
			if (states.LastOrDefault() != InGameSaveManager.CloudConnectionState) states.Add(InGameSaveManager.CloudConnectionState);
		}
		Assert.Equal(new[] { ConnectionState.Connected, ConnectionState.Connecting, ConnectionState.Connected }, states);
		Assert.True(GamingPlatformManager.Initialized);
		Assert.True(GamingPlatformManager.GameSaves.Initialized);
		Assert.True(GamingPlatformManager.Achievements.AchivementsAreEnabled);

		// The destroyed manager shut its platform down: a new start hears each plug-in callback once.
		Log.GetStringBuilder().Clear();
		Boot(true, 100);
		// A count of 2 would mean the previous boot's platform still answered the plug-in
		// callbacks.
		Assert.Equal(1, Count("Game correctly connected into the Google Play Service."));
		Assert.Equal(1, Count("GPSaves: Game saves description are loaded correctly."));
	}

	[Fact]
	public void AchievementsMappedClampedAndSkippedWhileDisabled() {
		Boot(true, 100);
		IAchievementsInterface a = GamingPlatformManager.Achievements;
		List<Achievement> list = null;
		a.LoadAchievementsDescriptionsResult += l => list = l;
		int updates = 0;
		// A clean update (ok with an empty message) adds 1 and anything else adds 100, so a total
		// of 3 means three clean callbacks and no failed one.
		a.UpdateAchievementResult += (ok, message) => updates += ok && message == "" ? 1 : 100;
		Func<Achievement> Load = () => {
			a.RequestForAchievements();
			EngineHost.RunFrames(3);
			return list.Single();
		};

		a.TemporaryDisableAchievements = true;
		a.UnlockAchievement("ACHIEVEMENT_1");
		a.IncrementAchievement("ACHIEVEMENT_1", 5, 10);
		EngineHost.RunFrames(3);
		Assert.False(a.IsAchievementUnlocked("ACHIEVEMENT_1"));
		// While achievements are disabled nothing reaches the store, so steps stay at 0 and the
		// achievement stays locked.
		Assert.Equal(0, Load().CurrentStep);

		a.TemporaryDisableAchievements = false;
		a.UnlockAchievement("ACHIEVEMENT_1");
		// GooglePlayManager adds steps with no cap while TotalSteps is 0, as it is for an
		// achievement it creates itself, so the 10 reached after +15 and -3 rests on the step
		// values the game sends.
		a.IncrementAchievement("ACHIEVEMENT_1", 15, 10);
		a.IncrementAchievement("ACHIEVEMENT_1", -3, 10);
		EngineHost.RunFrames(3);
		Achievement got = Load();
		Assert.Equal("store_achievement_1", got.Id);
		Assert.Equal(10, got.CurrentStep);
		Assert.Equal(AchievementType.Incremental, got.Type);
		Assert.Equal(AchievementState.Unlocked, got.State);
		Assert.True(a.IsAchievementUnlocked("ACHIEVEMENT_1"));
		Assert.Equal(3, updates);

		a.TemporaryDisableAchievements = true;
		a.ClearAchievement("ACHIEVEMENT_1");
		a.ResetAchievement("ACHIEVEMENT_1");
		a.ResetAllAchievements();
		EngineHost.RunFrames(3);
		Assert.True(a.IsAchievementUnlocked("ACHIEVEMENT_1"));

		a.TemporaryDisableAchievements = false;
		a.ClearAchievement("ACHIEVEMENT_1");
		EngineHost.RunFrames(3);
		Assert.False(a.IsAchievementUnlocked("ACHIEVEMENT_1"));
		// Clearing ends at Hidden, the state that GooglePlayManager's Reset sets along with 0
		// steps.
		Assert.Equal(AchievementState.Hidden, Load().State);
		a.IncrementAchievement("ACHIEVEMENT_1", 4, 10);
		EngineHost.RunFrames(3);
		a.ResetAchievement("ACHIEVEMENT_1");
		EngineHost.RunFrames(3);
		Assert.Equal(0, Load().CurrentStep);
		a.IncrementAchievement("ACHIEVEMENT_1", 4, 10);
		EngineHost.RunFrames(3);
		a.ResetAllAchievements();
		EngineHost.RunFrames(3);
		Assert.Equal(0, Load().CurrentStep);
	}

	[Fact]
	public void BillingUnpaid() {
		Boot(true, 100);
		IInAppPurchasesInterface p = GamingPlatformManager.InAppPurchases;
		Assert.False(p.IsDlcPurchased("FullGame"));
		p.BuyDlc("FullGame");
		p.RestorePurchases();
		EngineHost.RunFrames(3);
		// Neither buying nor restoring makes the DLC owned, and the failed purchase is logged as
		// an error.
		Assert.False(p.IsDlcPurchased("FullGame"));
		Assert.Contains("[Error] Purchase failed.", Log.ToString());
		AndroidInAppPurchaseManager.Instance.MarkOwnedForTest("FullGame");
		Assert.True(p.IsDlcPurchased("FullGame"));
	}

	[Fact]
	public void UploadImagePulsesWhileSyncingAndHidesAfter() {
		Boot(true, 1);
		GameObject upload = GameObject.Find("uploadImage");
		Image image = upload.GetComponent<Image>();
		Outline outline = upload.GetComponent<Outline>();
		List<float> distances = new List<float>();
		for (int i = 0; i < 500 && InGameSaveManager.Synchronizing; i++) {
			EngineHost.RunFrame();
			Assert.True(image.enabled && outline.enabled);
			// The outline's x distance follows the pulse; more than three distinct values during
			// the sync show that it animates rather than just switching on.
			distances.Add(outline.effectDistance.x);
		}
		Assert.True(distances.Distinct().Count() > 3);
		Assert.True(upload.GetComponent<RectTransform>().sizeDelta.x > 0);
		// The hide comes one frame after Synchronizing turns false, and the distance goes back to
		// 0.
		EngineHost.RunFrame();
		Assert.False(image.enabled || outline.enabled);
		Assert.Equal(0f, outline.effectDistance.x);
	}
}
