/*
 * Runs the in-game pause menu as a state machine over InGameMenuState. Button handlers and Update
 * input call ChangeState, and the base machine then runs the matching _Enter and _Exit methods.
 * Most paths end in Hidden, which unpauses and hides the container, while TopMenu pauses and
 * raises the blocker. Each frame Update handles shortcut keys, sets which of pause, play and
 * back-to-menu are visible from both the menu state and the game state, and picks the cursor.
 */
using Prime31.StateKitLite;
using UnityEngine;
using PathologicalGames;
using UnityEngine.UI;
using TMPro;
using TelteVel;
using Crystal;


public class Menus : StateKitLite<InGameMenuState>
{
    /// <summary>
    /// Static, so the value set through EnableInGameMenu is shared by every instance; while false,
    /// Escape and the pause button never open the top menu, and the switch in UpdateButtons hides
    /// pause and play.
    /// </summary>
    private static bool inGameEnabled = false;

    public GameObject menuContainer;

    public GameObject topMenu;
    public GameObject optionsMenu;
    public GameObject mobileOptionsMenu;
    public GameObject rewindTime;

    public RewindTimeMenu rewindTimeMenu;
    
    //Confirmation
    public TextMeshProUGUI confirmationText;
    public ConfirmationWindow confirmationWindow;

    public Button pauseButton;
    public Button playButton;
    public Button backToMenu;
    public Replay replayKit;

    public Image blocker;

    private static Menus _instance = null;

    public static TextMeshProUGUI SavingText { 
        get { return _instance.savingText; } 
        set { _instance.savingText = value; }
    }

    public TextMeshProUGUI savingText;

    //For disabling menu options from game;
    public static void EnableInGameMenu(bool enabled)
    {
        inGameEnabled = enabled;
    }

    public InGameMenuState GetCurrentState()
    {
        return currentState;
    }

    public static Menus Instance
    {
        get { return _instance; }
        // A second Awake logs the error but still overwrites, so the latest Menus becomes the
        // instance.
        private set
        {
            if (_instance != null)
            {
                Debug.LogError("[Menus] Singleton already set");
            }

            _instance = value;
        }
    }

    /// <summary>
    /// Set only when Options or RewindTime switched the blocker on themselves; the cancel, confirm
    /// and RewindTime exit paths lower the blocker only when this is set, leaving a blocker raised
    /// by TopMenu alone.
    /// </summary>
    public bool disableBlocker = false;

    /// <summary>
    /// Instance is assigned before base.Awake so it exists as soon as the state machine starts;
    /// every button starts hidden and UpdateButtons decides visibility from the first Update on.
    /// </summary>
    protected override void Awake()
    {
        Instance = this;

        base.Awake();

        blocker.enabled = false;

        pauseButton.gameObject.SetActive(false);
        playButton.gameObject.SetActive(false);
        backToMenu.gameObject.SetActive(false);
        replayKit.gameObject.SetActive(false);

        // Entering Initialized clears auto save data, initializes options, hides the menus and
        // moves straight on to Hidden.
        initialState = InGameMenuState.Initialized;
    }

    /// <summary>
    /// Assigning currentState is what makes the base machine run the old state's _Exit and the new
    /// state's _Enter.
    /// </summary>
    public void ChangeState(InGameMenuState state)
    {
        currentState = state;
    }

    public void BackToMenuBtnHandler()
    {
        Game.Instance.CurrentState = GameState.MainMenu;
        backToMenu.gameObject.SetActive(false);
    }

    void UpdateButtons()
    {
        if (inGameEnabled)
        {
            switch (currentState)
            {
                case InGameMenuState.Initialized:
                    pauseButton.gameObject.SetActive(false);
					backToMenu.gameObject.SetActive(false);
                    playButton.gameObject.SetActive(false);
                    break;
                case InGameMenuState.Hidden:

                    if(Game.Instance.CurrentState == GameState.GameOver){
                        pauseButton.gameObject.SetActive(false);
                        backToMenu.gameObject.SetActive(true);
                    }
                    else{
                        pauseButton.gameObject.SetActive(true);
                        backToMenu.gameObject.SetActive(false);
                    }

                    playButton.gameObject.SetActive(false);
                    break;
				case InGameMenuState.TopMenu:
                    pauseButton.gameObject.SetActive(false);
                    backToMenu.gameObject.SetActive(false);
                    playButton.gameObject.SetActive(true);
                    break;
				case InGameMenuState.ExitToMainMenu:
                    pauseButton.gameObject.SetActive(false);
                    backToMenu.gameObject.SetActive(false);
                    playButton.gameObject.SetActive(true);
                    break;
                default:
                    pauseButton.gameObject.SetActive(false);
                    backToMenu.gameObject.SetActive(false);
                    playButton.gameObject.SetActive(false);
                    break;
                    
            }
        }
        else
        {
            pauseButton.gameObject.SetActive(false);
            playButton.gameObject.SetActive(false);
        }

        // Runs after the switch, so for these game states it wins: in Briefing, Debriefing or Game
        // the pause button is shown even when the switch or inGameEnabled hid it, and at GameOver
        // back-to-menu shows only for the "pay_wall" reason.
        if (Game.Instance.CurrentState == GameState.Briefing || Game.Instance.CurrentState == GameState.Debriefing || Game.Instance.CurrentState == GameState.Game || Game.Instance.CurrentState == GameState.GameOver)
        {
            if(Game.Instance.CurrentState == GameState.GameOver)
            {
                if(Globals.GameOverReason == "pay_wall")
                {
                    backToMenu.gameObject.SetActive(true);
                }
                else
                {
                    backToMenu.gameObject.SetActive(false);
                }
            }
            else
            {
                pauseButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// HideAllMenus turns the container on to reset its children, so it is turned off again
    /// afterwards.
    /// </summary>
    void Initialized_Enter()
    {
        //Clear old auto save data
        InGameSaveManager.ClearAutoSaveData();
        
        optionsMenu.GetComponent<OptionsMenu>().Init();

        HideAllMenus();
        menuContainer.gameObject.SetActive(false);

        ChangeState(InGameMenuState.Hidden);
    }
    

    public void  Achievement_Button()
    {
        Debug.LogError("button Show");
        GamingPlatformManager.Achievements.ShowNativeAchievementUi();

        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Switching to Hidden first unpauses and closes the menu before the day is ended and the
    /// notebook tabs and scene are cleared.
    /// </summary>
    void ExitToMainMenu_Enter()
    {
        Globals.EndDay = Game.EndDayReasons.MainMenu;
        ChangeState(InGameMenuState.Hidden);

        Notebook.ForceClearTab(Notebook.Tabs.Notes);
        Notebook.ForceClearTab(Notebook.Tabs.Story);
        Globals.ClearCurrentScene();
        UnityEngine.Analytics.Analytics.CustomEvent("Exit To Main Menu");
        // From gameplay the level controller fades out; from any other game state the switch to
        // MainMenu happens at once.
        if (Game.Instance.CurrentState == GameState.Game)
        {
            GameLevelController.Instance.MainMenuForceFade();
        }
        else
        {
            Game.Instance.CurrentState = GameState.MainMenu;
        }
    }

    /// <summary>
    /// Every return to play passes through here, so this is where pause is lifted and the blocker
    /// dropped.
    /// </summary>
    void Hidden_Enter()
    {
        Game.Instance.SetPause(false);
        menuContainer.gameObject.SetActive(false);

        blocker.enabled = false;
    }

    void TopMenu_Enter()
    {     
        Game.Instance.SetPause(true);
        HideAllMenus();
        topMenu.gameObject.SetActive(true);
        // On tvOS and Android TV the button that parents continueText is selected so controller
        // navigation starts with focus.
        if (Game.isTvOS || Game.IsAndroidTV)
        {
            topMenu.GetComponent<TopMenu>().continueText.transform.parent.gameObject.GetComponent<Button>().Select();
        }
        blocker.enabled = true;
    }



    void Restart_Enter()
    {

        // Each game phase restarts differently; the analytics event and the final switch to Hidden
        // run whatever the phase.
        if (Game.Instance.sceneManager.GetCurrentState() == GameState.Game)
        {
            Globals.EndDay = Game.EndDayReasons.Restart;
            ChangeState(InGameMenuState.Hidden);
        }
        else if (Game.Instance.sceneManager.GetCurrentState() == GameState.Briefing)
        {
            Notebook.Clear();
            BriefingNotebook.Hide();
            Globals.EndDay = Game.EndDayReasons.Restart;
            // Passing through None makes the scene manager enter Briefing afresh instead of
            // assigning the state it already holds.
            Game.Instance.sceneManager.ChangeState(GameState.None);
            Game.Instance.sceneManager.ChangeState(GameState.Briefing);
        }
        else if (Game.Instance.sceneManager.GetCurrentState() == GameState.Debriefing)
        {
            // Steps the day back by one, e.g. from 4 to 3, before ending the debrief; the
            // analytics event below then reports the decremented day.
            Globals.CurrentDay -= 1;
            Globals.ClearLastSavedGame();
            Globals.EndDay = Game.EndDayReasons.Restart;
            Debrief.Instance.EndScene();
        }

        UnityEngine.Analytics.Analytics.CustomEvent("Restart Day", new System.Collections.Generic.Dictionary<string, object>
        {
            {"Day", Globals.CurrentDay }
        });

        ChangeState(InGameMenuState.Hidden);
    }



    public void ContinueBtnHandler()
    {
        ChangeState(InGameMenuState.Hidden);
    }

    public void BackToMainMenu()
    {
        // Listeners are attached after Show; Accept leads to ExitToMainMenu and Cancel only closes
        // the window.
        confirmationWindow.Show("M_MAINMENU_CONFIRMATION_NEW", true);
        confirmationWindow.AddListener(ConfirmationWindow.ButtonType.Accept, ConfirmationBackToMainMenu);
        confirmationWindow.AddListener(ConfirmationWindow.ButtonType.Cancel, ConfirmationCancel);
    }

    public void ConfirmationBackToMainMenu()
    {
        // Lowers the blocker only when Options or RewindTime raised it; a blocker already on for
        // TopMenu stays.
        if(blocker.enabled && disableBlocker)
        {
            blocker.enabled = false;
            disableBlocker = false;
        }

        Belt.Instance.IsActive = false;
        confirmationWindow.Hide();
        ChangeState(InGameMenuState.ExitToMainMenu);
    }

    void ConfirmationCancel()
    {
        if (blocker.enabled && disableBlocker)
        {
            blocker.enabled = false;
            disableBlocker = false;
        }

        confirmationWindow.Hide();
    }

    /// <summary>
    /// Activates the container so its child windows can be toggled, then hides the top menu, mobile
    /// options, rewind panel and confirmation window; callers wanting the container gone turn it
    /// off afterwards.
    /// </summary>
    public void HideAllMenus()
    {
        menuContainer.gameObject.SetActive(true);
        if (Game.isTvOS || Game.IsAndroidTV)
        {
            topMenu.GetComponent<TopMenu>().continueText.transform.parent.gameObject.GetComponent<Button>().Select();
        }
        topMenu.gameObject.SetActive(false);

        mobileOptionsMenu.gameObject.SetActive(false);
        rewindTime.SetActive(false);
		confirmationWindow.Hide();
    }

    public void ExitBtnHandler()
    {
        ChangeState(InGameMenuState.ExitToMainMenu);
    }

    public void OptionsBtnHandler()
    {
        ChangeState(InGameMenuState.Options);
    }

    public void RewindTimeBtnHandler()
    {
        ChangeState(InGameMenuState.RewindTime);
    }

    public void RestartDayBtnHandler()
    {
        confirmationWindow.Show("M_RESTARTDAY_CONFIRMATION_NEW", true, "Restart Day");
        confirmationWindow.AddListener(ConfirmationWindow.ButtonType.Accept, ConfirmationRestartDay);
        confirmationWindow.AddListener(ConfirmationWindow.ButtonType.Cancel, ConfirmationCancel);
    }

    public void LoadGameBtnHandler()
    {
        if (LoadGameMenu.Instance == null)
        {
            Debug.LogError("Instance");
        }

        if (LoadGameMenu.Instance.gameObject == null)
        {
            Debug.LogError("gameobject");
        }

        LoadGameMenu.Instance.gameObject.SetActive(true);
        ChangeState(InGameMenuState.LoadGame);
    }

    private void ConfirmationRestartDay()
    {
        Belt.Instance.IsActive = false;
        //Hide Confirmation Dialog
        confirmationWindow.gameObject.SetActive(false);

        ChangeState(InGameMenuState.Restart);
    }

    void Options_Enter()
    {
        HideAllMenus();

        // If the blocker was off, it is raised here and flagged so the close paths know they may
        // lower it.
        if(blocker.enabled == false)
        {
            blocker.enabled = true;
            disableBlocker = true;
        }

        mobileOptionsMenu.gameObject.SetActive(true);
        if (Game.isTvOS || Game.IsAndroidTV)
        {
            mobileOptionsMenu.GetComponent<OptionsMenu>().applyBtn.Select();
        }
    }

    /// <summary>
    /// Unlike the other close paths, this drops the blocker whether or not disableBlocker was set,
    /// and clears the flag.
    /// </summary>
    void Options_Exit()
    {
        if (blocker.enabled)
        {
            blocker.enabled = false;
            disableBlocker = false;
        }

        if (OptionsMenu.ResetButtonsNavigation != null)
        {
            OptionsMenu.ResetButtonsNavigation();
        }
    }

    void NewGame_Enter()
    {
        HideAllMenus();
    }

    void RewindTime_Enter()
    {
        HideAllMenus();

        if (blocker.enabled == false)
        {
            blocker.enabled = true;
            disableBlocker = true;
        }

        rewindTime.gameObject.SetActive(true);

        rewindTimeMenu.Init();
    }

    void RewindTime_Exit()
    {
        if (blocker.enabled && disableBlocker)
        {
            blocker.enabled = false;
            disableBlocker = false;
        }
    }

    /// <summary>
    /// Records which day to load and marks a load; LoadDay_Enter then moves the game to Briefing
    /// and hides the menu.
    /// </summary>
    public void LoadDay(int num)
    {
        Game.Instance.dayToLoad = num;
        Game.IsLoadGame = true;
        ChangeState(InGameMenuState.LoadDay);
    }

    void LoadDay_Enter()
    {
        Game.Instance.CurrentState = GameState.Briefing;
        ChangeState(InGameMenuState.Hidden);
    }

    /// <summary>
    /// Bypasses the ExitToMainMenu state and its fade; in expo mode saved games are wiped and play
    /// restarts at day 1.
    /// </summary>
    public void ForceQuitToMenu()
    {
        if (Game.Instance.CurrentState == GameState.Game)
        {
            Globals.ClearCurrentScene();
        }

        //Clear saved game on ExpoMode
        if (GameSettings.ExpoMode)
        {
            Globals.ClearSavedGames();
            Globals.CurrentDay = 1;
        }

        Globals.EndDay = Game.EndDayReasons.MainMenu;
        ChangeState(InGameMenuState.Hidden);
        Game.Instance.CurrentState = GameState.MainMenu;
    }

    public void PauseButtonClicked()
    {
        // Opens the top menu only from an unpaused idle state with in-game menus enabled and
        // neither skip-time nor beatCat active; otherwise each condition is logged.
        if ((GetCurrentState() == InGameMenuState.Initialized || GetCurrentState() == InGameMenuState.Hidden) && inGameEnabled && !Game.IsPaused && !SkipTime.IsActive && !Game.Instance.beatCat)
        {
            ChangeState(InGameMenuState.TopMenu);
        }
        else
        {
            Debug.LogError(GetCurrentState() == InGameMenuState.Initialized);
            Debug.LogError(GetCurrentState() == InGameMenuState.Hidden);
            Debug.LogError(inGameEnabled);
            Debug.LogError(!Game.IsPaused);
            Debug.LogError(!SkipTime.IsActive);
            Debug.LogError(!Game.Instance.beatCat);
        }
    }

    public void PlayButtonClicked()
    {
        ChangeState(InGameMenuState.Hidden);
    }

    protected override void Update()
    {
        base.Update();

        if (GlobalInput.GetKey(KeyCode.LeftShift) && GlobalInput.GetKeyDown(KeyCode.R))
        {
            ForceQuitToMenu();
        }

        // Escape toggles: from Initialized or unpaused Hidden it opens TopMenu, and from any other
        // state except LoadGame it returns straight to Hidden, so Escape in Options goes back to
        // play rather than to TopMenu.
        if (GetCurrentState() != InGameMenuState.LoadGame && GlobalInput.GetKeyDown(KeyCode.Escape) && inGameEnabled && !SkipTime.IsActive && !Game.Instance.beatCat)
        {
            if ((GetCurrentState() == InGameMenuState.Initialized || GetCurrentState() == InGameMenuState.Hidden) && !Game.IsPaused)
            {
                ChangeState(InGameMenuState.TopMenu);
            }
            else
            {
                ChangeState(InGameMenuState.Hidden);
            }
        }

        UpdateButtons();

		if (menuContainer.activeInHierarchy)
        {
            CustomCursor.Instance.SetLocalCursor(CustomCursor.Cursors.Arrow);
        }
        else
        {
            CustomCursor.Instance.RestoreDefaultCursor();
        }
    }
}
