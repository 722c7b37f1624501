// Stands in for the Google Play achievements service of the Android Native plug-in: achievements kept in memory by store id.
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;

/// <summary>
/// Achievements live only in this object's memory, whereas Google Play keeps them on its servers.
/// An unknown id gets a new hidden entry, and ShowAchievementsUI only logs.
/// </summary>
public class GooglePlayManager : Singleton<GooglePlayManager> {
	public static event Action<GooglePlayResult> ActionAchievementsLoaded;
	public static event Action<GP_AchievementResult> ActionAchievementUpdated;

	public List<GPAchievement> Achievements = new List<GPAchievement>();

	public GPAchievement GetAchievement(string achievementId) {
		GPAchievement achievement = Achievements.Find(a => a.Id == achievementId);
		if (achievement == null) {
			achievement = new GPAchievement { Id = achievementId, Name = achievementId };
			Achievements.Add(achievement);
		}
		return achievement;
	}

	public void LoadAchievements() {
		Later(() => ActionAchievementsLoaded?.Invoke(new GooglePlayResult { IsSucceeded = true }));
	}

	public void ShowAchievementsUI() {
		Debug.Log("Google Play: achievements UI shown");
	}

	public void UnlockAchievementById(string achievementId) {
		Later(() => {
			GetAchievement(achievementId).State = GPAchievementState.STATE_UNLOCKED;
			Updated(achievementId);
		});
	}

	public void IncrementAchievementById(string achievementId, int numsteps) {
		Later(() => {
			GPAchievement achievement = GetAchievement(achievementId);
			achievement.Type = GPAchievementType.TYPE_INCREMENTAL;
			achievement.CurrentSteps += numsteps;
			if (achievement.TotalSteps > 0 && achievement.CurrentSteps >= achievement.TotalSteps) {
				achievement.CurrentSteps = achievement.TotalSteps;
				achievement.State = GPAchievementState.STATE_UNLOCKED;
			}
			Updated(achievementId);
		});
	}

	public void ResetAchievement(string achievementId) {
		Later(() => Reset(GetAchievement(achievementId)));
	}

	public void ResetAllAchievements() {
		Later(() => Achievements.ForEach(Reset));
	}

	void Reset(GPAchievement achievement) {
		achievement.CurrentSteps = 0;
		achievement.State = GPAchievementState.STATE_HIDDEN;
		Updated(achievement.Id);
	}

	void Updated(string achievementId) {
		ActionAchievementUpdated?.Invoke(new GP_AchievementResult { IsSucceeded = true, achievementId = achievementId });
	}
}
