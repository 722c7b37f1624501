/*
 * Serializes Google Play saved-game requests through a queue, so that only one save, load or
 * delete is in flight at a time, and forwards the plugin's results to the game as events. Public
 * calls enqueue jobs. A coroutine started by Initialize issues the head job, then matches incoming
 * result records against it, retrying a failed job before moving on. Result handlers both raise
 * the game events and append records to the callbacks list that the coroutine consumes. Saves
 * reach the queue at the end of the frame they are requested in, and Synchronizing stays true
 * until the queue drains.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;
using TelteVel.Interface;

namespace TelteVel.Implementations.GooglePlay
{
    //-------------------------------------
    // Public Methods
    //-------------------------------------

    internal class GooglePlayGameSaves : IGameSavesInterface, IGamingPlatformSystem
    {
        /// <summary>
        /// Kinds of job; the same values tag result records so CheckEnd can pair each record with a
        /// job of its kind.
        /// </summary>
        internal enum QueueOperationType
        {
            Delete = 0,
            Add = 1,
            Load = 2
        }

        /// <summary>
        /// Serves both as a queued job and as a result record. Jobs use param, arg and
        /// retryCounter; records use param and success. done means issued on a job but consumed on
        /// a record.
        /// </summary>
        internal class GPQueueElement
        {
            internal QueueOperationType type;
            internal string param;
            internal object arg;
            internal bool done;
            internal bool success;
            /// <summary>
            /// A job may be issued up to 11 times: a failure seen with the counter at 10 down to 1
            /// causes a retry, and a failure seen at 0 ends the job.
            /// </summary>
            internal int retryCounter = 10;

            /// <summary>
            /// Sends the request for the job's type and sets done, which makes the coroutine wait
            /// for a result instead of issuing the job again.
            /// </summary>
            public void Act()
            {
                Debug.Log("GPSaves: Act " + type.ToString() + ' ' + param);
                switch (type)
                {
                    case QueueOperationType.Delete:
                        Singleton<GooglePlaySavedGamesManager>.Instance.DeleteSpanshotByName(param);
                        break;
                    case QueueOperationType.Add:
                        // arg holds the GameSave only for Add jobs, as built in MakeNewGameSave.
                        var save = (GameSave)arg;
                        // A new empty 0x0 texture is passed as the cover image on every save and
                        // destroyed once the request is made.
                        var cover = new Texture2D(0, 0);
                        Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(save.SaveDescription.Title, save.SaveDescription.TextDescription, cover, save.Data,save.SaveDescription.TotalPlayedTime);
                        UnityEngine.Object.Destroy(cover);
                        break;
                    case QueueOperationType.Load:
                        Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(param);
                        break;
                    default:
                        break;
                }
                done = true;
                return;
            }
            /// <summary>
            /// True when the given result is this element's: the same operation type and, for a
            /// success, the same title. A failure names no title, so any failure of the type counts.
            /// </summary>
            public bool CheckEnd (GPQueueElement result)
            {
                return result.type == this.type && (!result.success || result.param == this.param);
            }
        }

        /// <summary>
        /// The job issued or about to be issued; null when the loop is idle, which lets it dequeue
        /// the next one.
        /// </summary>
        private GPQueueElement currentAction;
        /// <summary>
        /// Pending jobs in request order; only the coroutine takes them out.
        /// </summary>
        private Queue<GPQueueElement> actions = new Queue<GPQueueElement>();
        /// <summary>
        /// SaveGame calls whose job is not yet enqueued, because MakeNewGameSave waits for the end
        /// of the frame first.
        /// </summary>
        private int savesToQueue;
        /// <summary>
        /// Result notifications from the plugin, recorded as elements whose success flag carries
        /// the outcome and whose param holds the title a success names. They are matched to the
        /// current job by CheckEnd.
        /// </summary>
        private List<GPQueueElement> callbacks = new List<GPQueueElement>();
        //-------------------------------------
        // IGameSavesInterface
        //-------------------------------------

        #region IGameSavesInterface

        public event Action<String> ErrorCallback;

        public event Action CreateNewGameSaveRequest;

        public event Action<List<GameSaveDescription>> GameSavesDescriptionsLoaded;

        public event Action<GameSave> LoadGameSaveResult;

        public event Action<Boolean, String> DeleteGameSaveResult;

        public event Action<Boolean, String> SaveGameResult;

        /// <summary>
        /// Gates every public request and keeps UpdateCoroutine running; Shutdown clears it.
        /// </summary>
        public Boolean Initialized { get; private set; }

        /// <summary>
        /// Counts saves not yet queued, queued jobs and the job in flight, so this reads true until
        /// the last job ends.
        /// </summary>
        public Boolean Synchronizing { get { return savesToQueue > 0 || actions.Count > 0 || currentAction != null; } }

        public void Initialize()
        {
            // Already initialized: a second call would start a second loop and subscribe twice.
            if (Initialized)
            {
                return;
            }
            // Set before the coroutine starts, since its loop condition reads this flag and would
            // end at once while it is false.
            Initialized = true;
            RegisterCallbacks();

            GamingPlatformManager.StartChildCoroutine(UpdateCoroutine());
        }

        /// <summary>
        /// Pending jobs and the current one are kept, so the work resumes once Initialize runs
        /// again; the loop stops at its next condition check.
        /// </summary>
        public void Shutdown()
        {
            UnregisterCallbacks();
            Initialized = false;
            if (currentAction != null)
            {
                // Its result is no longer heard, so the job is issued again after the next Initialize.
                currentAction.done = false;
            }
        }

        /// <summary>
        /// Runs once per frame until Shutdown. Each frame it either issues the current job or looks
        /// for its result. On failure it retries by clearing done, so the job is reissued next
        /// frame. When a result is consumed, or after the last retry, it moves on.
        /// </summary>
        private IEnumerator UpdateCoroutine()
        {
            while (Initialized)
            {
                // A new job is taken only when none is current, which keeps a single request in
                // flight.
                if (currentAction == null && actions.Count > 0)
                {
                    currentAction = actions.Dequeue();
                }

                if (currentAction != null)
                {
                    if (!currentAction.done)
                    {
                        // Act runs only while done is false, so a job is not reissued while it
                        // waits for its result. Results heard before the request is issued are not
                        // its own, so they are dropped.
                        callbacks.Clear();
                        currentAction.Act();
                    }
                    else
                    {
                        // Stops at the first callback that CheckEnd matches to the current job.
                        foreach (var callback in callbacks)
                        {
                            if (currentAction.CheckEnd(callback))
                            {
                                // Marks the record as consumed, so the RemoveAll below drops it.
                                callback.done = true;

                                if (callback.success)
                                {
                                    Debug.Log("GPSaves: End (Success)" + currentAction.type.ToString() + ' ' + currentAction.param);
                                    currentAction = null;
                                }
                                else
                                {
                                    if (currentAction.retryCounter > 0)
                                    {
                                        Debug.Log("GPSaves: End (Fail - Retry)" + currentAction.type.ToString() + ' ' + currentAction.param);
                                        currentAction.retryCounter--;
                                        currentAction.done = false;
                                    }
                                    else
                                    {
                                        Debug.Log("GPSaves: End (fail)" + currentAction.type.ToString() + ' ' + currentAction.param);
                                        currentAction = null;
                                    }
                                }
                                break;
                            }
                        }
                        // Only matched callbacks are removed here. Unmatched ones are dropped when
                        // the next request is issued.
                        callbacks.RemoveAll(c => c.done);
                    }
                }
                // The loop takes one step per frame; results arriving in between are only recorded
                // and are examined on the next step.
                yield return null;
            }
        }

        public void FixedUpdate()
        {
        }

        #endregion
        #region IGameSavesInterface

        /// <summary>
        /// Shown directly, outside the queue, with the title and both flags fixed here.
        /// </summary>
        public void ShowNativeGameSavesUi(Int32 savesCount)
        {
            if (!Initialized)
            {
                Debug.Log("GPSaves: Game save module is not initialized! Function: ShowNativeGameSavesUi");
                return;
            }
            Singleton<GooglePlaySavedGamesManager>.Instance.ShowSavedGamesUI("Game saves", savesCount, true, true);
        }

        /// <summary>
        /// Not queued; the answer arrives at OnActionAvailableGameSavesLoaded.
        /// </summary>
        public void RequestForGameSavesDescriptions()
        {
            if (!Initialized)
            {
                Debug.Log("GPSaves: Game save module is not initialized! Function: RequestForGameSavesDescriptions");
                return;
            }
            Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
        }

        public void SaveGame(GameSave gameSave)
        {
            if (!Initialized)
            {
                Debug.Log("GPSaves: Game save module is not initialized! Function: SaveGame");
                return;
            }
            // Counted now, so Synchronizing reads true at once, before the job reaches the queue.
            savesToQueue++;
            GamingPlatformManager.StartChildCoroutine(MakeNewGameSave(gameSave));
        }

        /// <summary>
        /// Ends right after scheduling the save; it does not wait for the save to finish.
        /// </summary>
        public IEnumerator SaveGameCoroutine(GameSave gameSave)
        {
            SaveGame(gameSave);
            yield break;
        }

        /// <summary>
        /// The counter drops and the job is enqueued in the same step, so Synchronizing stays true
        /// across the hand-over. This also happens if Shutdown ran during the wait.
        /// </summary>
        private IEnumerator MakeNewGameSave (GameSave gameSave)
        {
            yield return new WaitForEndOfFrame();
            savesToQueue--;
            // The title becomes param, which CheckEnd compares with the title in a successful save
            // result.
            actions.Enqueue(new GPQueueElement() { type = QueueOperationType.Add, param = gameSave.SaveDescription.Title, arg = gameSave});
        }

        public void LoadGame(String title)
        {
            if (!Initialized)
            {
                Debug.Log("GPSaves: Game save module is not initialized! Function: LoadGame");
                return;
            }
            // Enqueued at once, unlike saves: SaveGame(A) followed by LoadGame(A) in the same
            // frame queues the load before the save.
            actions.Enqueue(new GPQueueElement() { type = QueueOperationType.Load, param = title });
        }

        public void DeleteSavedGame(String title)
        {
            if (!Initialized)
            {
                Debug.Log("GPSaves: Game save module is not initialized! Function: DeleteSavedGame");
                return;
            }
            // A successful delete result carries the snapshot id as its param, so CheckEnd matches
            // it to this job only when that id equals the title given here.
            actions.Enqueue(new GPQueueElement() { type = QueueOperationType.Delete, param = title });
        }

        #endregion

        #region Additional Methods

        /// <summary>
        /// The handlers hang on static actions, so each one has to be removed in
        /// UnregisterCallbacks for results to stop reaching this instance.
        /// </summary>
        private void RegisterCallbacks()
        {
            GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += OnActionAvailableGameSavesLoaded;
            GooglePlaySavedGamesManager.ActionGameSaveLoaded += OnActionGameSaveLoaded;
            GooglePlaySavedGamesManager.ActionGameSaveRemoved += OnActionGameSaveRemoved;
            GooglePlaySavedGamesManager.ActionConflict += OnActionConflict;
            GooglePlaySavedGamesManager.ActionGameSaveResult += OnActionGameSaveResult;
            GooglePlaySavedGamesManager.ActionNewGameSaveRequest += OnActionNewGameSaveRequest;
        }

        private void UnregisterCallbacks()
        {
            GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= OnActionAvailableGameSavesLoaded;
            GooglePlaySavedGamesManager.ActionGameSaveLoaded -= OnActionGameSaveLoaded;
            GooglePlaySavedGamesManager.ActionGameSaveRemoved -= OnActionGameSaveRemoved;
            GooglePlaySavedGamesManager.ActionConflict -= OnActionConflict;
            GooglePlaySavedGamesManager.ActionGameSaveResult -= OnActionGameSaveResult;
            GooglePlaySavedGamesManager.ActionNewGameSaveRequest -= OnActionNewGameSaveRequest;
        }

        /// <summary>
        /// On success every listed save is queued for loading, so a load of each save follows every
        /// listing.
        /// </summary>
        private void OnActionAvailableGameSavesLoaded(GooglePlayResult result)
        {
            if (result.IsSucceeded)
            {
                Debug.Log("GPSaves: Game saves description are loaded correctly.");
                foreach (GP_SnapshotMeta metaData in Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves)
                {
                    LoadGame(metaData.Title);
                }
            }
            else
            {
                Debug.Log("GPSaves: Game saves description cannot be loaded. " + result.Message);
            }

            // Raised on failure too, with whatever saves the manager lists at that moment.
            if (GameSavesDescriptionsLoaded != null)
            {
                var gameSavesDescriptions = GetGameSavesDescriptions();
                GameSavesDescriptionsLoaded(gameSavesDescriptions);
            }
        }

        private void OnActionNewGameSaveRequest()
        {
            // Records a successful Add result that names no title, so it finishes no pending Add job.
            callbacks.Add(new GPQueueElement() { type = QueueOperationType.Add, success = true });
            if (CreateNewGameSaveRequest != null)
            {
                CreateNewGameSaveRequest();
            }
        }

        private void OnActionGameSaveResult(GP_SpanshotLoadResult result)
        {
            // Recorded before the events are raised; the coroutine pairs it with the Add job on
            // its next step. A failure has a null title, which CheckEnd accepts for any Add job.
            callbacks.Add(new GPQueueElement() { type = QueueOperationType.Add, param = result.IsSucceeded ? result.Snapshot.meta.Title : null, success = result.IsSucceeded});
            if (result.IsSucceeded)
            {
                Debug.Log("GPSaves: Game save: " + result.Snapshot.meta.Title + " is saved correctly.");

                if (SaveGameResult != null)
                {
                    SaveGameResult(true, String.Empty);
                }
            }
            else
            {
                Debug.Log("GPSaves: Game cannot be saved. " + result.Message);

                if (SaveGameResult != null)
                {
                    SaveGameResult(false, result.Message);
                }
            }
        }

        /// <summary>
        /// The snapshot with the later LastModifiedTimestamp is kept; on equal timestamps, for
        /// example both 500, the conflicting one wins. Conflicts are not recorded in callbacks, so
        /// the current job keeps waiting for its own result.
        /// </summary>
        private void OnActionConflict(GP_SnapshotConflict conflict)
        {
            Debug.Log("GPSaves: Game save conflict at '" + conflict.Snapshot.meta.Title + "' with '" + conflict.ConflictingSnapshot.meta.Title);
            Debug.Log("GPSaves: Snapshot '" + conflict.Snapshot.meta.LastModifiedTimestamp + "' Conflicting '" + conflict.ConflictingSnapshot.meta.LastModifiedTimestamp);

            //resolve conflict 
            if (conflict.Snapshot.meta.LastModifiedTimestamp > conflict.ConflictingSnapshot.meta.LastModifiedTimestamp)
            {
                conflict.Resolve(conflict.Snapshot);
            }
            else
            {
                conflict.Resolve(conflict.ConflictingSnapshot);
            }
        }

        private void OnActionGameSaveRemoved(GP_DeleteSnapshotResult result)
        {
            // Recorded with the snapshot id as param, which CheckEnd compares with the title the
            // Delete job was queued with.
            callbacks.Add(new GPQueueElement() { type = QueueOperationType.Delete, param = result.SnapshotId, success = result.IsSucceeded });
            if (result.IsSucceeded)
            {
                Debug.Log("GPSaves: Game save '" + result.SnapshotId + "' is deleted correctly.");

                if (DeleteGameSaveResult != null)
                {
                    DeleteGameSaveResult(true, String.Empty);
                }
            }
            else
            {
                Debug.Log("GPSaves: Game save cannot be deleted. " + result.Message);

                if (DeleteGameSaveResult != null)
                {
                    DeleteGameSaveResult(false, result.Message);
                }
            }
        }

        private void OnActionGameSaveLoaded(GP_SpanshotLoadResult result)
        {
            // Same record shape as a save result, but typed Load so that only a Load job can
            // consume it.
            callbacks.Add(new GPQueueElement() { type = QueueOperationType.Load, param = result.IsSucceeded ? result.Snapshot.meta.Title : null, success = result.IsSucceeded });
            if (result.IsSucceeded)
            {
                Debug.Log("GPSaves: Game save is correct loaded.");

                if (LoadGameSaveResult != null)
                {
                    // The snapshot is translated only when someone listens.
                    GameSave gameSave = TranslateSnaphotToGameSave(result.Snapshot);
                    LoadGameSaveResult(gameSave);
                }
            }
            else
            {
                Debug.Log("GPSaves: Game save cannot be loaded.");

                if (LoadGameSaveResult != null)
                {
                    // A failed load is reported as null, with no message.
                    LoadGameSaveResult(null);
                }
            }
        }

        /// <summary>
        /// The byte array is cloned, so the GameSave does not share its buffer with the snapshot.
        /// </summary>
        private GameSave TranslateSnaphotToGameSave(GP_Snapshot snapshot)
        {
            var gameSave = new GameSave
            {
                SaveDescription = TranslateSnapshotMetaToGameSaveDescription(snapshot.meta),
                Data = snapshot.bytes.Clone() as Byte[]
            };
            return gameSave;
        }

        /// <summary>
        /// Built fresh from the manager's current list on each call; an empty list gives an empty
        /// result.
        /// </summary>
        private List<GameSaveDescription> GetGameSavesDescriptions()
        {
            var gameSavesDescriptions = new List<GameSaveDescription>();

            foreach (var snapshotMeta in Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves)
            {
                var gameSaveDescription = TranslateSnapshotMetaToGameSaveDescription(snapshotMeta);

                gameSavesDescriptions.Add(gameSaveDescription);
            }

            return gameSavesDescriptions;
        }

        /// <summary>
        /// Field-by-field copy of the metadata into the game's description type.
        /// </summary>
        private GameSaveDescription TranslateSnapshotMetaToGameSaveDescription(GP_SnapshotMeta snapshotMeta)
        {
            var gameSaveDescription = new GameSaveDescription
            {
                Title = snapshotMeta.Title,
                TextDescription = snapshotMeta.Description,
                CoverImageUrl = snapshotMeta.CoverImageUrl,
                LastModifiedTimestamp = snapshotMeta.LastModifiedTimestamp,
                TotalPlayedTime = snapshotMeta.TotalPlayedTime
            };
            return gameSaveDescription;
        }

        /// <summary>
        /// Raises ErrorCallback when someone listens, then logs the message as an error in either
        /// case.
        /// </summary>
        private void ReportError(String errorMessage)
        {
            if (ErrorCallback != null)
            {
                ErrorCallback(errorMessage);
            }
            GamingPlatformLogger.LogError(errorMessage);
        }

        #endregion

    }
}
