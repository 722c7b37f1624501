/*
 * Google Play user information subsystem whose lifecycle methods are all empty.
 */
namespace TelteVel.Implementations.GooglePlay {
	internal class GooglePlayUserInformation : IGamingPlatformSystem {
		public void Initialize() {
		}

		public void Shutdown() {
		}

		public void FixedUpdate() {
		}
	}
}
