/*
 * Runs fade-then-act sequences: it starts the screen fader's fade out, yields frame by frame until
 * the fader reports black, then runs the action. One action switches the game to MainMenu; the
 * other loads the chosen save and closes the menus. Instance is the last controller to wake.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameLevelController : MonoBehaviour {
	public static GameLevelController Instance { get; private set; }

	void Awake() {
		Instance = this;
	}

	public void MainMenuForceFade() {
		StartCoroutine(FadeOutThen(() => Game.Instance.CurrentState = GameState.MainMenu));
	}

	public void LoadForceFade() {
		StartCoroutine(FadeOutThen(() => {
			LoadGameMenu.Instance.ClearContent();
			LoadGameMenu.Instance.gameObject.SetActive(false);
			string save = LoadGameMenu.saveName;
			// For a save name of length 20, this takes the two characters at index 8 and the four
			// at index 11.
			InGameSaveManager.RemoveUnneededSaves(save.Substring(save.Length - 12, 2), save.Substring(save.Length - 9, 4));
			InGameSaveManager.LoadGameOnDemand(LoadGameMenu.savePath);
			// The cutscene is forced off only when the manager exists and the static flag says one
			// is running.
			if (Game.Instance.cutsceneManager && CutsceneManager.IsActive) {
				Game.Instance.cutsceneManager.ForceQuit();
			}
			// Menus are hidden and the confirmation window closed only after the load call has
			// returned.
			Menus.Instance.ChangeState(InGameMenuState.Hidden);
			LoadGameMenu.Instance.confirmationWindow.Hide();
		}));
	}

	IEnumerator FadeOutThen(Action then) {
		Game.Instance.screenFader.FadeOut();
		while (!Game.Instance.screenFader.IsBlack()) {
			yield return null;
		}
		then();
	}
}
