using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent root of the game: holds the managers, the game state (kept by sceneManager), the
/// pause flags and the game clock, which counts game minutes since midnight.
/// </summary>
public class Game : MonoBehaviour {

	public enum EndDayReasons {
		MainMenu,
		Restart
	}

	public const float DayStartTime = 7 * 60;
	const int ReferenceHeight = 540;

	public static Game Instance;
	// Android gives no platform of its own for a TV: the host sets this on an Android TV device.
	public static bool IsAndroidTV;
	public static bool isTvOS {
		get { return Application.platform == RuntimePlatform.tvOS; }
	}
	public static bool IsPaused { get; private set; }
	public static bool IsLoadGame;
	public static bool IsNewGame;
	public static bool IsContinueGame;
	public static bool IsRewindDay;
	public static bool IsLoadSpecificDay;
	public static int RewindTimeIndex;

	public GameSceneManager sceneManager;
	public ScreenFader screenFader;
	public StoryManager storyManager;
	public TrafficManager trafficManager;
	public People.PeopleManager people;
	public CrowdGenerator crowdGenerator;
	public CutsceneManager cutsceneManager;
	public GameCamera gameCamera;
	public PlayerCharacter PC;

	public bool beatCat;
	public int dayToLoad;
	public float GameTimeToSave = DayStartTime;
	public float ElapsedTimeToSave;
	public float lastTimeSave;
	public bool TimePaused { get; private set; }

	List<OverlayElement> overlayElements = new List<OverlayElement>();

	public static int DisplayScale {
		get { return Math.Max(1, Screen.height / ReferenceHeight); }
	}

	public static Transform PlayerTransform {
		get { return Instance.PC.transform; }
	}

	public GameState CurrentState {
		get { return sceneManager.GetCurrentState(); }
		set { sceneManager.ChangeState(value); }
	}

	// hhmm, e.g. 930 for 09:30.
	public static int CurrentGameTime() {
		int minutes = (int)Instance.GameTimeToSave;
		return minutes / 60 * 100 + minutes % 60;
	}

	void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start() {
		InGameSaveManager.GameSavesDescriptionsFileControl();
		InGameSaveManager.CheckCloudSaves();
	}

	// One game minute passes per second of play.
	void Update() {
		if (CurrentState == GameState.Game && !IsPaused && !TimePaused) {
			GameTimeToSave += Time.deltaTime;
			ElapsedTimeToSave += Time.deltaTime;
		}
	}

	public void SetPause(bool pause) {
		IsPaused = pause;
	}

	public void PauseTime(bool pause) {
		TimePaused = pause;
	}

	public IEnumerator TryToSave() {
		if (!InGameSaveManager.blockSaves) {
			lastTimeSave = GameTimeToSave;
			InGameSaveManager.SaveGameOnDemand();
		}
		yield break;
	}

	public void AddOverlayElement(OverlayElement element) {
		overlayElements.Add(element);
	}

	public void RemoveOverlayElement(OverlayElement element) {
		overlayElements.Remove(element);
	}
}
