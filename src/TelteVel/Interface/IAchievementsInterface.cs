/*
 * Achievement subsystem contract with calls to request, unlock, clear, increment and reset
 * achievements. Results come back through events carrying a bool and a string, or the loaded
 * achievement list, and callers can check or temporarily suspend whether achievements are enabled.
 */
using System;
using System.Collections.Generic;

namespace TelteVel.Interface {
	public interface IAchievementsInterface : IGamingPlatformSystem {
		event Action<bool, string> UpdateAchievementResult;
		event Action<List<Achievement>> LoadAchievementsDescriptionsResult;
		bool AchivementsAreEnabled { get; }
		bool TemporaryDisableAchievements { get; set; }
		void ShowNativeAchievementUi();
		void RequestForAchievements();
		void UnlockAchievement(string achievementId);
		void ClearAchievement(string achievementId);
		void IncrementAchievement(string achievementId, int value, int maxValue);
		void ResetAchievement(string achievementId);
		void ResetAllAchievements();
		bool IsAchievementUnlocked(string achievementId);
	}
}
