// Stands in for the Google Play saved games service of the Android Native plug-in: snapshots are files in a cloud folder on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using SA.Common.Pattern;

/// <summary>
/// Snapshots are files on this machine, named by their escaped title in CloudFolder, whereas Google
/// Play keeps them on its servers; ShowSavedGamesUI only logs instead of showing the saves screen.
/// A save raises ActionConflict when its file's last-modified time differs from the one this
/// manager last read or wrote, and Resolve then writes the chosen snapshot on a later frame.
/// </summary>
public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager> {
	public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
	public static event Action<GP_DeleteSnapshotResult> ActionGameSaveRemoved;
	public static event Action<GP_SnapshotConflict> ActionConflict;
	public static event Action ActionNewGameSaveRequest;

	static string cloudFolder;

	// Where the snapshots live; default: env GAME_CLOUD_PATH, else the Cloud folder under persistentDataPath.
	public static string CloudFolder {
		get { return cloudFolder ?? Environment.GetEnvironmentVariable("GAME_CLOUD_PATH") ?? Path.Combine(Application.persistentDataPath, "Cloud"); }
		set { cloudFolder = value; }
	}

	public List<GP_SnapshotMeta> AvailableGameSaves = new List<GP_SnapshotMeta>();
	// Last-modified time of each title as this manager last saw it; a different one on write is a conflict.
	Dictionary<string, long> seen = new Dictionary<string, long>();

	public void LoadAvailableSavedGames() {
		Later(() => {
			AvailableGameSaves = new List<GP_SnapshotMeta>();
			if (Directory.Exists(CloudFolder)) {
				string[] files = Directory.GetFiles(CloudFolder, "*.snapshot");
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string file in files) {
					GP_SnapshotMeta meta = Read(file).meta;
					seen[meta.Title] = meta.LastModifiedTimestamp;
					AvailableGameSaves.Add(meta);
				}
			}
			ActionAvailableGameSavesLoaded?.Invoke(new GooglePlayResult { IsSucceeded = true });
		});
	}

	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] spanshotData, long PlayedTime) {
		byte[] data = (byte[])spanshotData.Clone();
		Later(() => {
			GP_Snapshot snapshot = new GP_Snapshot { meta = new GP_SnapshotMeta { Title = name, Description = description ?? "", LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), TotalPlayedTime = PlayedTime }, bytes = data };
			long time;
			if (File.Exists(FileOf(name)) && seen.TryGetValue(name, out time) && time != Read(FileOf(name)).meta.LastModifiedTimestamp) {
				ActionConflict?.Invoke(new GP_SnapshotConflict { Snapshot = Read(FileOf(name)), ConflictingSnapshot = snapshot, resolve = s => Later(() => Write(s)) });
			} else {
				Write(snapshot);
			}
		});
	}

	public void LoadSpanshotByName(string name) {
		Later(() => {
			GP_SpanshotLoadResult result = new GP_SpanshotLoadResult { Message = "No snapshot titled " + name };
			if (File.Exists(FileOf(name))) {
				result = new GP_SpanshotLoadResult { IsSucceeded = true, Snapshot = Read(FileOf(name)) };
				seen[name] = result.Snapshot.meta.LastModifiedTimestamp;
			}
			ActionGameSaveLoaded?.Invoke(result);
		});
	}

	public void DeleteSpanshotByName(string name) {
		Later(() => {
			GP_DeleteSnapshotResult result = new GP_DeleteSnapshotResult { SnapshotId = name, Message = "No snapshot titled " + name };
			if (File.Exists(FileOf(name))) {
				File.Delete(FileOf(name));
				seen.Remove(name);
				result = new GP_DeleteSnapshotResult { IsSucceeded = true, SnapshotId = name };
			}
			ActionGameSaveRemoved?.Invoke(result);
		});
	}

	public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton, bool allowDelete) {
		Debug.Log("Google Play: saved games UI shown: " + title);
	}

	void Write(GP_Snapshot snapshot) {
		Directory.CreateDirectory(CloudFolder);
		using (BinaryWriter w = new BinaryWriter(File.Create(FileOf(snapshot.meta.Title)))) {
			w.Write(snapshot.meta.Title);
			w.Write(snapshot.meta.Description);
			w.Write(snapshot.meta.LastModifiedTimestamp);
			w.Write(snapshot.meta.TotalPlayedTime);
			w.Write(snapshot.bytes.Length);
			w.Write(snapshot.bytes);
		}
		seen[snapshot.meta.Title] = snapshot.meta.LastModifiedTimestamp;
		ActionGameSaveResult?.Invoke(new GP_SpanshotLoadResult { IsSucceeded = true, Snapshot = snapshot });
	}

	static GP_Snapshot Read(string file) {
		using (BinaryReader r = new BinaryReader(File.OpenRead(file))) {
			return new GP_Snapshot { meta = new GP_SnapshotMeta { Title = r.ReadString(), Description = r.ReadString(), LastModifiedTimestamp = r.ReadInt64(), TotalPlayedTime = r.ReadInt64() }, bytes = r.ReadBytes(r.ReadInt32()) };
		}
	}

	static string FileOf(string title) {
		return Path.Combine(CloudFolder, Uri.EscapeDataString(title) + ".snapshot");
	}
}
