/*
 * Routes platform-layer messages to Unity's Debug log as normal or error entries.
 */
using UnityEngine;

namespace TelteVel {
	public static class GamingPlatformLogger {
		public static void Log(string message) {
			Debug.Log(message);
		}

		public static void LogError(string message) {
			Debug.LogError(message);
		}
	}
}
