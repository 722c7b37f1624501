/// <summary>
/// Lists the top-level game phases assigned to Game.CurrentState; for example, Debrief.EndScene
/// sets Briefing.
/// </summary>
public enum GameState {
	None,
	MainMenu,
	Intro,
	Briefing,
	Game,
	Debriefing,
	GameOver,
	Credits
}
