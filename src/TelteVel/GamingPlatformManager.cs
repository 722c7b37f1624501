/*
 * Creates the Google Play platform when this component awakes, forwards FixedUpdate and OnDestroy
 * to it, and exposes its subsystems through static typed properties. Because the fields are
 * static, the last instance to awake is the one every caller reaches, so the properties and
 * StartChildCoroutine need Awake to have run first. Connection changes are copied into
 * InGameSaveManager.CloudConnectionState.
 */
using System.Collections;
using UnityEngine;
using TelteVel.Interface;
using TelteVel.Implementations.GooglePlay;

namespace TelteVel {
	public class GamingPlatformManager : MonoBehaviour {
		private static GamingPlatformManager instance;
		private static GooglePlayGamingPlatform platform;

		public static bool Initialized { get { return platform.Initialized; } }
		public static IGameSavesInterface GameSaves { get { return (IGameSavesInterface)platform.Subsystems[GamingPlatformSubsystemType.GameSaves]; } }
		public static IAchievementsInterface Achievements { get { return (IAchievementsInterface)platform.Subsystems[GamingPlatformSubsystemType.Achievements]; } }
		public static IInAppPurchasesInterface InAppPurchases { get { return (IInAppPurchasesInterface)platform.Subsystems[GamingPlatformSubsystemType.InAppPurchases]; } }

		void Awake() {
			instance = this;
			platform = new GooglePlayGamingPlatform();
			// Subscribing before Initialize lets state changes raised during initialization reach
			// the handler.
			platform.ConnectionStateChanged += OnConnectionStateChanged;
			platform.Initialize();
			platform.ReparentObjectsCreatedByPlugins(transform);
		}

		void FixedUpdate() {
			platform.FixedUpdate();
		}

		void OnDestroy() {
			platform.Shutdown();
		}

		private void OnConnectionStateChanged(ConnectionState state) {
			InGameSaveManager.CloudConnectionState = state;
		}

		public static Coroutine StartChildCoroutine(IEnumerator routine) {
			return instance.StartCoroutine(routine);
		}
	}
}
