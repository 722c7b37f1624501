using Prime31.StateKitLite;
using UnityEngine.SceneManagement;

/// <summary>
/// Game state machine (Game.CurrentState). MainMenu and Game load their scenes; Briefing, Game and
/// Debriefing open the in-game menu.
/// </summary>
public class GameSceneManager : StateKitLite<GameState> {

	protected override void Awake() {
		base.Awake();
		initialState = GameState.MainMenu;
	}

	public GameState GetCurrentState() {
		return currentState;
	}

	public void ChangeState(GameState state) {
		currentState = state;
	}

	void MainMenu_Enter() {
		SceneManager.LoadScene("mainmenu");
	}

	void Briefing_Enter() {
		Menus.EnableInGameMenu(true);
	}

	void Game_Enter() {
		Menus.EnableInGameMenu(true);
		SceneManager.LoadScene("game");
	}

	void Debriefing_Enter() {
		Menus.EnableInGameMenu(true);
	}
}
