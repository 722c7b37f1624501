/*
 * Contracts for a gaming platform: lifecycle calls, platform type, connectivity check and
 * connection event. A second variant also builds subsystems and moves plugin-created objects under
 * a given Transform.
 */
using System;
using UnityEngine;

namespace TelteVel {
	public interface IGamingPlatformInterface {
		event Action<ConnectionState> ConnectionStateChanged;
		bool Initialized { get; }
		GamingPlatformType GetPlatformType();
		void Initialize();
		bool IsInternetConnectionAvailable();
		void Shutdown();
		void FixedUpdate();
	}

	public interface IGamingPlatformInterfaceWithSubsystems : IGamingPlatformInterface {
		void CreateSubsystems();
		void ReparentObjectsCreatedByPlugins(Transform parent);
	}
}
