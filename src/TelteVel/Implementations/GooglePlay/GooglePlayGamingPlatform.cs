/*
 * Bridges the game's platform interface to the Google Play plugin. It owns five Google Play
 * subsystems, forwards the frame tick to them and reports connection changes. Initialize
 * subscribes to the connection's static actions, builds the subsystems and, on Android only,
 * starts connecting. The subsystems themselves are initialized only when the player-connected
 * action fires. Plugin connection states are mapped onto the game's connection enum, and Shutdown
 * unsubscribes, shuts every subsystem down and disconnects.
 */
using System;
using System.Net;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;

namespace TelteVel.Implementations.GooglePlay
{
	//-------------------------------------
	// Public Methods
	//-------------------------------------
	public class GooglePlayGamingPlatform : AGamingPlatformSubsystems, IGamingPlatformInterfaceWithSubsystems
	{
		//-------------------------------------
		// IGamingPlatformInterface
		//-------------------------------------

        #region IGamingPlatformInterface

        public event Action<ConnectionState> ConnectionStateChanged;

        /// <summary>
        /// Set to true only after every subsystem has been initialized on connect; cleared when the
        /// player disconnects.
        /// </summary>
        public Boolean Initialized { get; private set; }

        public GamingPlatformType GetPlatformType()
        {
            return GamingPlatformType.GooglePlay;
        }

        public void Initialize()
        {
            // We are subscribing to all Google Play Events.
            RegisterCallbacks();

            // Built before connecting, because OnActionPlayerConnected iterates Subsystems.
            CreateSubsystems();

            if (Singleton<GooglePlayConnection>.Instance == null)
            {
            }

            if (Singleton<GooglePlaySavedGamesManager>.Instance == null)
            {
            }

            if (AndroidInAppPurchaseManager.Instance == null)
            {
            }

            // Initialized on every platform, before the Android check.
            Singleton<GoogleCloudMessageService>.Instance.Init();

            // Google Play must run on the Android Platform only
            if (Application.platform == RuntimePlatform.Android)
            {
                // Once we have all needed Google Play callbacks registered we can start connecting to the service
                Singleton<GooglePlayConnection>.Instance.Connect();
            }
            else if (ConnectionStateChanged != null)
            {
                // Off Android the disconnected state is reported to any listener at once.
                ConnectionStateChanged(ConnectionState.Disconnected);
            }
        }

        /// <summary>
        /// Blocking GET of the resource. Statuses 200 through 298 return the body and any other
        /// status returns an empty string. Exceptions from GetResponse are not caught here.
        /// </summary>
        private static string GetHtmlFromUri(string resource)
        {
            string html = string.Empty;
            HttpWebRequest req =  (HttpWebRequest)WebRequest.Create(resource);
            using (HttpWebResponse resp =  (HttpWebResponse)req.GetResponse())
            {
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;
                if (isSuccess)
                {
                    using (System.IO.StreamReader reader = new System.IO.StreamReader(resp.GetResponseStream()))
                    {
                        html = reader.ReadToEnd();
                    }
                }
            }
            return html;
        }

        /// <summary>
        /// Blocks the calling thread for up to the 10000 ms timeout.
        /// </summary>
        public Boolean IsInternetConnectionAvailable()
        {
                try
                {
                    HttpWebRequest iNetRequest = (HttpWebRequest)WebRequest.Create("http://google.com");
                    iNetRequest.Timeout = 10000;
                    // The request is sent and its response awaited; no response, or any
                    // exception, gives false.
                    using (iNetRequest.GetResponse())
                    {
                        return iNetRequest.HaveResponse;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
        }


        /// <summary>
        /// Unsubscribes first, so connection actions raised while the subsystems and the connection
        /// shut down no longer reach this instance.
        /// </summary>
        public void Shutdown()
        {
            UnregisterCallbacks();

            foreach (var subsystem in Subsystems)
            {
                subsystem.Value.Shutdown();
            }

            Singleton<GooglePlayConnection>.Instance.Disconnect();
        }

        /// <summary>
        /// Forwards the tick to each subsystem in the dictionary's enumeration order.
        /// </summary>
        public void FixedUpdate()
        {
            foreach (var subsystem in Subsystems)
            {
                subsystem.Value.FixedUpdate();
            }
        }

        #endregion

        /// <summary>
        /// Each call replaces the dictionary with new instances, one per subsystem type.
        /// </summary>
        public void CreateSubsystems()
        {
            Subsystems = new Dictionary<GamingPlatformSubsystemType, IGamingPlatformSystem>
            {
                { GamingPlatformSubsystemType.Achievements, new GooglePlayAchievements() },
                { GamingPlatformSubsystemType.GameSaves, new GooglePlayGameSaves() },
                { GamingPlatformSubsystemType.InAppPurchases, new GooglePlayInAppPurchases() },
                { GamingPlatformSubsystemType.Leaderboards, new GooglePlayLeaderboards() },
                { GamingPlatformSubsystemType.UserInformation, new GooglePlayUserInformation() }
            };
        }

        /// <summary>
        /// Moves each of six plugin-created objects found by name under parent and tags it
        /// Singleton. GameObject.Find returns only active objects, and a missing one is only
        /// logged, so the rest are still handled.
        /// </summary>
        public void ReparentObjectsCreatedByPlugins(Transform parent)
        {
            GameObject managerface = GameObject.Find("GooglePlayManager");
            if (managerface != null)
            {
                managerface.transform.SetParent(parent);
                managerface.tag = "Singleton";
            }
            else
                Debug.Log("Play Manager not found");


            GameObject connectionface = GameObject.Find("GooglePlayConnection");
            if (connectionface != null)
            {
                connectionface.transform.SetParent(parent);
                connectionface.tag = "Singleton";
            }
            else
                Debug.Log("Play Connections not found");

            GameObject questsface = GameObject.Find("GooglePlayQuests");
            if (questsface != null)
            {
                questsface.transform.SetParent(parent);
                questsface.tag = "Singleton";
            }
            else
                Debug.Log("Play Quests not found");

            GameObject inappface = GameObject.Find("AndroidInAppPurchaseManager");
            if (inappface != null)
            {
                inappface.transform.SetParent(parent);
                inappface.tag = "Singleton";
            }
            else
                Debug.Log("Play InApp not found");

            GameObject savesface = GameObject.Find("GooglePlaySavedGamesManager");
            if (savesface != null)
            {
                savesface.transform.SetParent(parent);
                savesface.tag = "Singleton";
            }
            else
                Debug.Log("Play Saves not found");

            GameObject cloudface = GameObject.Find("GoogleCloudMessageService");
            if (cloudface != null)
            {
                cloudface.transform.SetParent(parent);
                cloudface.tag = "Singleton";
            }
            else
                Debug.Log("GoogleCloudMessageService not found");
        }
        //--------------------------------------
        // Additional Methods
        //--------------------------------------

        private void RegisterCallbacks()
        {
            GooglePlayConnection.ActionConnectionResultReceived += OnActionConnectionResultReceived;
            GooglePlayConnection.ActionConnectionStateChanged += OnActionConnectionStateChanged;
            GooglePlayConnection.ActionPlayerDisconnected += OnActionPlayerDisconnected;
            GooglePlayConnection.ActionPlayerConnected += OnActionPlayerConnected;
        }

        private void UnregisterCallbacks()
        {
            GooglePlayConnection.ActionConnectionResultReceived -= OnActionConnectionResultReceived;
            GooglePlayConnection.ActionConnectionStateChanged -= OnActionConnectionStateChanged;
            GooglePlayConnection.ActionPlayerDisconnected -= OnActionPlayerDisconnected;
            GooglePlayConnection.ActionPlayerConnected -= OnActionPlayerConnected;
        }

        /// <summary>
        /// With no listener the method returns before the switch, so an unlisted state throws
        /// ArgumentOutOfRangeException only while someone listens. STATE_UNCONFIGURED and
        /// STATE_DISCONNECTED both map to Disconnected.
        /// </summary>
        private void OnActionConnectionStateChanged(GPConnectionState connectionState)
        {
            if (ConnectionStateChanged == null)
            {
                return;
            }

            switch (connectionState) {
                case GPConnectionState.STATE_UNCONFIGURED:
                    ConnectionStateChanged(ConnectionState.Disconnected);
                    break;

                case GPConnectionState.STATE_DISCONNECTED:
                    ConnectionStateChanged(ConnectionState.Disconnected);
                    break;

                case GPConnectionState.STATE_CONNECTING:
                    ConnectionStateChanged(ConnectionState.Connecting);
                    break;

                case GPConnectionState.STATE_CONNECTED:
                    ConnectionStateChanged(ConnectionState.Connected);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(connectionState.ToString(), connectionState, null);
            }
        }

        /// <summary>
        /// Only logs the outcome, with the error code on failure; no event is raised here.
        /// </summary>
        private void OnActionConnectionResultReceived(GooglePlayConnectionResult result)
        {
            if (result.IsSuccess)
            {
                GamingPlatformLogger.Log("Game is correct connected with the Google Play Service.");
            }
            else
            {
                GamingPlatformLogger.LogError("Game cannot connect with the Google Play Service. Error code: " + result.code + ".");
            }
        }
        /// <summary>
        /// Subsystems are initialized on every connect. Reconnecting calls Initialize again, which
        /// subscribes callbacks again; game saves, still initialized, ignore it.
        /// </summary>
        private void OnActionPlayerConnected()
        { 
            foreach (var subsystem in Subsystems)
            {
                subsystem.Value.Initialize();
            }
            // Set only after the loop, so it stays false if a subsystem's Initialize throws.
            Initialized = true;
            GamingPlatformLogger.Log("Game correctly connected into the Google Play Service.");
        }

        /// <summary>
        /// Only the flag is cleared; the subsystems stay initialized and subscribed until Shutdown.
        /// </summary>
        private void OnActionPlayerDisconnected()
        {
            Initialized = false;
            GamingPlatformLogger.Log("Game correctly disconnected from the Google Play Service.");
        }
    }
}
