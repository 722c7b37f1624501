// Stands in for the result and data types of the Android Native Google Play plug-in.
using System;

public class GooglePlayResult {
	public bool IsSucceeded;
	public string Message = "";

	public bool isSuccess { get { return IsSucceeded; } }
	public string message { get { return Message; } }
}

public class GooglePlayConnectionResult {
	public bool IsSuccess;
	public int code;
}

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GP_AchievementResult : GooglePlayResult {
	public string achievementId;
}

public enum GPAchievementType { TYPE_STANDARD, TYPE_INCREMENTAL }

public enum GPAchievementState { STATE_UNLOCKED, STATE_REVEALED, STATE_HIDDEN }

public class GPAchievement {
	public string Id;
	public string Name;
	public string Description = "";
	public int CurrentSteps;
	public int TotalSteps;
	public GPAchievementType Type = GPAchievementType.TYPE_STANDARD;
	public GPAchievementState State = GPAchievementState.STATE_HIDDEN;
}

public class GP_SnapshotMeta {
	public string Title;
	public string Description;
	public string CoverImageUrl = "";
	public long LastModifiedTimestamp;
	public long TotalPlayedTime;
}

public class GP_Snapshot {
	public GP_SnapshotMeta meta;
	public byte[] bytes;
}

public class GP_SpanshotLoadResult : GooglePlayResult {
	public GP_Snapshot Snapshot;
}

public class GP_DeleteSnapshotResult : GooglePlayResult {
	public string SnapshotId;
}

public class GP_SnapshotConflict {
	public GP_Snapshot Snapshot;
	public GP_Snapshot ConflictingSnapshot;
	internal Action<GP_Snapshot> resolve;

	public void Resolve(GP_Snapshot snapshot) {
		resolve(snapshot);
	}
}
