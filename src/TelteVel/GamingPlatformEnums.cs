/*
 * Enumerations shared by the platform layer: connection states, the supported platform and
 * subsystem kinds.
 */
namespace TelteVel {
	public enum ConnectionState { Disconnected, Connecting, Connected }

	public enum GamingPlatformType { GooglePlay }

	public enum GamingPlatformSubsystemType { Achievements, GameSaves, InAppPurchases, Leaderboards, UserInformation }
}
