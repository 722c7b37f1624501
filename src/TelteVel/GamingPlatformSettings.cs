/*
 * Lazily loads a map from game achievement keys to store values on first Instance access, then
 * looks it up in either direction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace TelteVel {
	public class GamingPlatformSettings {
		private static GamingPlatformSettings instance;
		private Dictionary<string, string> achievements;

		public static GamingPlatformSettings Instance {
			get {
				if (instance == null) {
					instance = new GamingPlatformSettings();
					instance.achievements = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "GamingPlatformSettings.json")));
				}
				return instance;
			}
		}

		public bool GetAchievementStoreValue(string achievementGameKey, out string storeValue) {
			return achievements.TryGetValue(achievementGameKey, out storeValue);
		}

		public bool GetAchievementGameKey(string storeValue, out string achievementGameKey) {
			// Scans every pair. With no match, the default pair's Key is null, so false is
			// returned; with repeated store values, the first pair found wins.
			achievementGameKey = achievements.FirstOrDefault(a => a.Value == storeValue).Key;
			return achievementGameKey != null;
		}
	}
}
