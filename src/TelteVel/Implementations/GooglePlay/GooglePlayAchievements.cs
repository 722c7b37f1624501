/*
 * Maps the game's achievement calls onto the Google Play plugin's singleton manager and reports
 * the plugin's results back through two events. Before each request, a game achievement key is
 * translated to a store id through the shared settings. Ids in update results are translated back,
 * for logging only. Initialize must run first: it turns achievements on, clears the temporary
 * disable flag and subscribes to the manager's load and update actions, which Shutdown removes
 * again. The write methods are skipped while achievements are disabled; reads, loading and the
 * native UI are not gated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;
using TelteVel.Interface;


namespace TelteVel.Implementations.GooglePlay
{
    //-------------------------------------
    // Public Methods
    //-------------------------------------

    internal class GooglePlayAchievements : IAchievementsInterface, IGamingPlatformSystem
    {
        //-------------------------------------
        // IAchievementsInterface
        //-------------------------------------

        #region IAchievementsInterface

        public event Action<Boolean, String> UpdateAchievementResult;

        /// <summary>
        /// Raised after every load result, failed or not, with the achievements the manager holds
        /// at that moment converted to the game's type.
        /// </summary>
        public event Action<List<Achievement>> LoadAchievementsDescriptionsResult;

        /// <summary>
        /// Only Initialize sets this, always to true; while it is false every write method returns
        /// without sending a request.
        /// </summary>
        public Boolean AchivementsAreEnabled { get; private set; }

        /// <summary>
        /// Checked together with AchivementsAreEnabled by the write methods; each Initialize resets
        /// it to false.
        /// </summary>
        public Boolean TemporaryDisableAchievements { get; set; }

        #endregion

        #region IGamingPlatformSystem

        /// <summary>
        /// Each call resets TemporaryDisableAchievements to false and subscribes the two handlers
        /// again.
        /// </summary>
        public void Initialize()
        {
            InitializeInternalVariables();

            RegisterCallbacks();
        }

        private void InitializeInternalVariables()
        {
            AchivementsAreEnabled = true;
            TemporaryDisableAchievements = false;
        }

        /// <summary>
        /// Only the subscriptions are removed; both flags keep their current values.
        /// </summary>
        public void Shutdown()
        {

            UnregisterCallbacks();
        }

        public void FixedUpdate()
        {

            //nothing to do
        }

        #endregion

        #region IAchievementsInterface

        /// <summary>
        /// Opens the plugin's achievements screen without checking either flag.
        /// </summary>
        public void ShowNativeAchievementUi()
        {
            Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
        }

        /// <summary>
        /// The list arrives later through OnAchievmentsLoaded, which raises
        /// LoadAchievementsDescriptionsResult.
        /// </summary>
        public void RequestForAchievements()
        {
            var manager = Singleton<GooglePlayManager>.Instance;
            manager.LoadAchievements();
        }

        /// <summary>
        /// Guarded by both flags, then the game key is mapped to its store id; the outcome arrives
        /// through OnAchievmentsUpdated.
        /// </summary>
        public void UnlockAchievement(String achievementId)
        {
            if (TemporaryDisableAchievements || !AchivementsAreEnabled)
            {
                Debug.LogError("cos bylo nei tak");
                return;
            }

            var achievementGooglePlayId = ConvertGameIdToGooglePlayId(achievementId);
            var manager = Singleton<GooglePlayManager>.Instance;
            manager.UnlockAchievementById(achievementGooglePlayId);
            Debug.LogError(achievementGooglePlayId + " " + achievementId);
        }

        /// <summary>
        /// Sends the same reset request as ResetAchievement, under the same guard.
        /// </summary>
        public void ClearAchievement(String achievementId)
        {
            if (TemporaryDisableAchievements || !AchivementsAreEnabled)
            {
                return;
            }

            var achievementGooglePlayId = ConvertGameIdToGooglePlayId(achievementId);
            var manager = Singleton<GooglePlayManager>.Instance;
            manager.ResetAchievement(achievementGooglePlayId);
        }

        public void IncrementAchievement(String achievementId, Int32 value, Int32 maxValue)
        {
            if (TemporaryDisableAchievements || !AchivementsAreEnabled)
            {
                return;
            }

            // The amount sent is kept within 0..maxValue: with maxValue 10, a value of 15 becomes
            // 10 and -3 becomes 0.
            value = Mathf.Clamp(value, 0, maxValue);
            var achievementGooglePlayId = ConvertGameIdToGooglePlayId(achievementId);
            var manager = Singleton<GooglePlayManager>.Instance;
            manager.IncrementAchievementById(achievementGooglePlayId, value);
        }

        public void ResetAchievement(String achievementId)
        {
            if (TemporaryDisableAchievements || !AchivementsAreEnabled)
            {
                return;
            }

            var achievementGooglePlayId = ConvertGameIdToGooglePlayId(achievementId);
            var manager = Singleton<GooglePlayManager>.Instance;
            manager.ResetAchievement(achievementGooglePlayId);
        }

        /// <summary>
        /// Resets every achievement through the manager; no key translation is needed.
        /// </summary>
        public void ResetAllAchievements()
        {
            if (TemporaryDisableAchievements || !AchivementsAreEnabled)
            {
                return;
            }

            var manager = Singleton<GooglePlayManager>.Instance;
            manager.ResetAllAchievements();
        }

        /// <summary>
        /// Not gated by either flag. Only STATE_UNLOCKED gives true, so revealed and hidden
        /// achievements give false.
        /// </summary>
        public Boolean IsAchievementUnlocked(String achievementId)
        {
            var achievementGooglePlayId = ConvertGameIdToGooglePlayId(achievementId);
            var manager = Singleton<GooglePlayManager>.Instance;
            var googlePlayAchievement = manager.GetAchievement(achievementGooglePlayId);
            Boolean isUnlocked = googlePlayAchievement.State == GPAchievementState.STATE_UNLOCKED;

            return isUnlocked;
        }
        #endregion

        //--------------------------------------
        // Additional Methods
        //--------------------------------------

        private List<Achievement> GetAchievements()
        {
            // The manager's count presizes the list, so adding each translated entry does not make
            // it grow.
            Int32 achievementsCount = Singleton<GooglePlayManager>.Instance.Achievements.Count;
            var achievements = new List<Achievement>(achievementsCount);

            foreach (var googlePlayAchievement in Singleton<GooglePlayManager>.Instance.Achievements)
            {
                var achievement = TranslateAchievement(googlePlayAchievement);

                achievements.Add(achievement);
            }

            return achievements;
        }

        /// <summary>
        /// Copies the fields and maps the two plugin enums. A type or state outside the listed
        /// cases throws ArgumentOutOfRangeException, which escapes to the caller, here
        /// OnAchievmentsLoaded.
        /// </summary>
        private static Achievement TranslateAchievement(GPAchievement googlePlayAchievement)
        {
            var achievement = new Achievement
            {
                Id = googlePlayAchievement.Id,
                Name = googlePlayAchievement.Name,
                Description = googlePlayAchievement.Description,
                CurrentStep = googlePlayAchievement.CurrentSteps,
                TotalSteps = googlePlayAchievement.TotalSteps
            };

            switch (googlePlayAchievement.Type) {

                case GPAchievementType.TYPE_STANDARD:
                    achievement.Type = AchievementType.Standard;
                    break;

                case GPAchievementType.TYPE_INCREMENTAL:
                    achievement.Type = AchievementType.Incremental;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            switch (googlePlayAchievement.State) {

                case GPAchievementState.STATE_UNLOCKED:
                    achievement.State = AchievementState.Unlocked;
                    break;

                case GPAchievementState.STATE_REVEALED:
                    achievement.State = AchievementState.Revealed;
                    break;

                case GPAchievementState.STATE_HIDDEN:
                    achievement.State = AchievementState.Hidden;
                    break;

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return achievement;
        }

        /// <summary>
        /// Both handlers hang on static actions of the manager class, so they stay attached until
        /// UnregisterCallbacks runs.
        /// </summary>
        private void RegisterCallbacks()
        {
            GooglePlayManager.ActionAchievementsLoaded += OnAchievmentsLoaded;
            GooglePlayManager.ActionAchievementUpdated += OnAchievmentsUpdated;
        }

        private void UnregisterCallbacks()
        {
            GooglePlayManager.ActionAchievementsLoaded -= OnAchievmentsLoaded;
            GooglePlayManager.ActionAchievementUpdated -= OnAchievmentsUpdated;
        }

        /// <summary>
        /// Success and failure only differ in how they are logged; both go on to raise the event.
        /// </summary>
        private void OnAchievmentsLoaded(GooglePlayResult result)
        {
            if (result.isSuccess)
            {
                GamingPlatformLogger.Log("Achievements are correct loaded from the Google PLay Service.");
            }
            else
            {
                GamingPlatformLogger.LogError("Achievements cannot be loaded from the Google PLay Service. " + result.message);
            }

            // The list is built only when someone listens, so no translation work is done
            // otherwise.
            if (LoadAchievementsDescriptionsResult != null)
            {
                List<Achievement> achievements = GetAchievements();
                LoadAchievementsDescriptionsResult(achievements);
            }
        }

        private void OnAchievmentsUpdated(GP_AchievementResult result)
        {
            // The store id is mapped back to the game key for the log lines only; the event
            // carries just the outcome and the message.
            string achievementGameKey = ConvertGooglePlayIdToGameId(result.achievementId);

            if (result.isSuccess)
            {
                GamingPlatformLogger.Log("Achievement " + achievementGameKey + " was updated successfully.");

                if (UpdateAchievementResult != null)
                {
                    // A success carries an empty message.
                    UpdateAchievementResult(true, String.Empty);
                }
            }
            else
            {
                GamingPlatformLogger.Log("Achievement " + achievementGameKey + " was not updated. " + result.message);

                if (UpdateAchievementResult != null)
                {
                    UpdateAchievementResult(false, result.message);
                }
            }
        }

        /// <summary>
        /// The callee's return value is not used; the string it writes to the out argument is
        /// returned as the store id.
        /// </summary>
        private String ConvertGameIdToGooglePlayId(String achievementId)
        {
            String achievementGooglePlayId = String.Empty;

            GamingPlatformSettings.Instance.GetAchievementStoreValue(achievementId, out achievementGooglePlayId);

            return achievementGooglePlayId;
        }

        /// <summary>
        /// Same lookup in the other direction, returning the game key written to the out argument.
        /// </summary>
        private String ConvertGooglePlayIdToGameId(String achievementGooglePlayId)
        {
            var achievementGameKey = String.Empty;

            GamingPlatformSettings.Instance.GetAchievementGameKey(achievementGooglePlayId, out achievementGameKey);

            return achievementGameKey;
        }

        public void UpdateBitStat(String name, Boolean value, Int32 index, params KeyValuePair<String, Int32[]>[] achievements)
        {
        }
    }
}
