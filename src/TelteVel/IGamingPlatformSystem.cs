/*
 * Lifecycle contract every platform subsystem implements: start, stop and fixed-step update.
 */
namespace TelteVel {
	public interface IGamingPlatformSystem {
		void Initialize();
		void Shutdown();
		void FixedUpdate();
	}
}
