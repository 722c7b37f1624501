/*
 * Google Play leaderboards subsystem whose lifecycle methods all do nothing.
 */
namespace TelteVel.Implementations.GooglePlay {
	internal class GooglePlayLeaderboards : IGamingPlatformSystem {
		public void Initialize() {
		}

		public void Shutdown() {
		}

		public void FixedUpdate() {
		}
	}
}
