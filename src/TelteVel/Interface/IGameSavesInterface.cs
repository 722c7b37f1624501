/*
 * Game save subsystem contract: saves are listed, loaded and deleted by title, written directly or
 * through a coroutine, and a native UI can be shown. Outcomes arrive through events rather than
 * return values, while Initialized and Synchronizing report status.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TelteVel.Interface {
	public interface IGameSavesInterface : IGamingPlatformSystem {
		event Action<string> ErrorCallback;
		event Action CreateNewGameSaveRequest;
		event Action<List<GameSaveDescription>> GameSavesDescriptionsLoaded;
		event Action<GameSave> LoadGameSaveResult;
		event Action<bool, string> DeleteGameSaveResult;
		event Action<bool, string> SaveGameResult;
		bool Initialized { get; }
		bool Synchronizing { get; }
		void ShowNativeGameSavesUi(int savesCount);
		void RequestForGameSavesDescriptions();
		void SaveGame(GameSave gameSave);
		IEnumerator SaveGameCoroutine(GameSave gameSave);
		void LoadGame(string title);
		void DeleteSavedGame(string title);
	}
}
