/// <summary>
/// Lists the states the in-game Menus move between; for example, Hidden is set after a forced load.
/// </summary>
public enum InGameMenuState {
	None,
	Initialized,
	Hidden,
	TopMenu,
	Options,
	RewindTime,
	Restart,
	LoadGame,
	LoadDay,
	NewGame,
	ExitToMainMenu
}
