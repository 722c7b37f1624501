/*
 * Runs the title screen as a state machine over MainMenuStates, using StateKitLite's per-state
 * methods named with _Enter, _Tick and _Exit suffixes. Start moves to Initialize, which leads to
 * WaitForFadeIn. On the first visit the flow then goes through Synchronize, TapToContinue and
 * ChooseProfile before ShowMenu; on later visits it goes straight to the menu once the fade-in
 * clears. Button handlers record a FinishActions value and switch to WaitForFadeOut, and once the
 * screen is black Finish_Enter acts on that value and returns the machine to None. Button
 * interactability and text colour are kept in step through checkButtons, ColorFix and
 * ColorFixBack.
 */
using System.Linq;
using System.IO.Compression;
using UnityEngine;
using Prime31.StateKitLite;
using UnityEngine.SceneManagement;
using System;
using TelteVel;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Analytics;
using TMPro;
/// <summary>
/// None is both the state Awake sets before anything runs and the idle state Finish_Enter returns
/// to after acting.
/// </summary>
public enum MainMenuStates
{
    None,
    Initialize,
    WaitForFadeIn,
    Synchronize,
    TapToContinue,
    ChooseProfile,
    ShowMenu,
    ReadyToStart,
    WaitForFadeOut,
    Finish
}

public class MainMenu : StateKitLite<MainMenuStates>
{
    /// <summary>
    /// Chosen by each button handler just before it switches to WaitForFadeOut, then read once by
    /// Finish_Enter when the fade-out reaches black.
    /// </summary>
    private enum FinishActions
    {
        NewGame,
        ContinueGame,
        RewindDay,
        Credits,
        Quit,
        LoadGame
    }

    private static MainMenu _instance = null;
    /// <summary>
    /// Static, so it keeps its value for later instances of this menu: false only on the first
    /// visit, which is the one that runs sync, tap-to-continue and profile choice.
    /// </summary>
    private static bool StartApp = false;

    private FinishActions finishAction;

    public TMP_InputField dayField;
    /// <summary>
    /// Static day number parsed from dayField by LoadSpecificDay; it is separate from
    /// Game.Instance.dayToLoad, which DayBtnHandler writes.
    /// </summary>
    public static int dayToLoad = 0;

    public Button buyFullGameBtn;
    public Button profileBtn;
    public Button optionsBtn;
    public Button creditsBtn;
    public Button continueBtn;
    public Button newGameBtn;
    public Button loadGameBtn;
    public Button rewindBtn;
    public GameObject mainMenu;
    public int chosenDay;

    public GameObject synchronizing;
    public GameObject tapToContinue;
    public GameObject profilePanel;

    private Button[] dayBtns;
    private ScreenFader fader;
    private Vector3 _lastMousePosition;
    /// <summary>
    /// True only when Continue itself enabled the Menus blocker, so the confirmation handlers
    /// switch the blocker off only in that case and leave one enabled by other code alone.
    /// </summary>
    private bool disableBlocker = false;

    [Tooltip("Obiekty które występują w menu ale nie są ustawiane przez layouty. Referencje, żeby można je było włączać i wyłączać razem z menu")]
    public GameObject[] additionalObjects;
    public bool profileSelected = false;
    /// <summary>
    /// On TV platforms, picks the credits button instead of continue as the focused button after
    /// the fade-in.
    /// </summary>
    public static bool fromCredits = false;

    /// <summary>
    /// The setter logs an error if an instance is already set but still overwrites it, so the last
    /// MainMenu to run Awake is the one returned.
    /// </summary>
    public static MainMenu Instance
    {
        get { return _instance; }
        private set
        {
            if (_instance != null)
            {
                Debug.LogError("[MainMenu] Singleton already set");
            }

            _instance = value;
        }
    }

    /// <summary>
    /// The initial state None keeps every state method idle until Start sets Initialize. The seven
    /// buttons have their Selectable transitions turned off, so their own tint changes do not run
    /// and their text colour is set only through ColorFix and ColorFixBack.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        initialState = MainMenuStates.None;
        continueBtn.GetComponent<Button>().transition = Selectable.Transition.None;
        newGameBtn.GetComponent<Button>().transition = Selectable.Transition.None;
        rewindBtn.GetComponent<Button>().transition = Selectable.Transition.None;
        loadGameBtn.GetComponent<Button>().transition = Selectable.Transition.None;
        optionsBtn.GetComponent<Button>().transition = Selectable.Transition.None;
        creditsBtn.GetComponent<Button>().transition = Selectable.Transition.None;
        profileBtn.GetComponent<Button>().transition = Selectable.Transition.None;
    }

    /// <summary>
    /// Game.Instance and its screenFader must exist by now. The screen goes black at once. Continue
    /// and rewind are enabled only when a save exists; otherwise they keep their scene settings
    /// until checkButtons runs.
    /// </summary>
    void Start()
    {
        fader = Game.Instance.screenFader;
        fader.Black();
        Globals.UpdateSaveGameList();
        if (Globals.AnySaveGameExist())
        {
            continueBtn.interactable = true;
            rewindBtn.interactable = true;
            ColorFix(continueBtn.gameObject);
            ColorFix(rewindBtn.gameObject);
        }
        currentState = MainMenuStates.Initialize;
        mainMenu.SetActive(false);
        SetAdditionalObjects(false);

        tapToContinue.SetActive(false);
        synchronizing.SetActive(false);
        profilePanel.SetActive(false);
    }

    /// <summary>
    /// Continue and rewind are enabled when UpdateSaveGameList returns a count above zero or
    /// in-game saves are available to load. Load is enabled when GetLastSavedDay("NO") returns a
    /// file. Every enable is paired with ColorFix and every disable with ColorFixBack, so the text
    /// colour matches the interactable state.
    /// </summary>
    public void checkButtons()
    {
        //Logic for Continue Button
        int i = Globals.UpdateSaveGameList();
        if  (i > 0 || InGameSaveManager.AreThereSavesToLoad())
        {
            continueBtn.interactable = true;
            rewindBtn.interactable = true;
            ColorFix(continueBtn.gameObject);
            ColorFix(rewindBtn.gameObject);
        }
        else
        {
            continueBtn.interactable = false;
            rewindBtn.interactable = false;
            ColorFixBack(continueBtn.gameObject);
            ColorFixBack(rewindBtn.gameObject);
        }

        //Logic for Load Button
        if (InGameSaveManager.GetLastSavedDay("NO") != null)
        {
            loadGameBtn.interactable = true;
            ColorFix(loadGameBtn.gameObject);
        }
        else
        {
            loadGameBtn.interactable = false;
            ColorFixBack(loadGameBtn.gameObject);
        }
    }

    public MainMenuStates GetCurrentState()
    {
        return currentState;
    }

    /// <summary>
    /// In expo mode or with custom launch settings, continue and load are disabled and greyed here
    /// whatever saves exist. The in-game menu is switched off while the title screen runs.
    /// </summary>
    void Initialize_Enter()
    {
        Debug.Log("[Main Menu] Initialization");
        currentState = MainMenuStates.WaitForFadeIn;


        if (GameSettings.ExpoMode)
        {
            continueBtn.interactable = false;
            ColorFixBack(continueBtn.gameObject);
            loadGameBtn.interactable = false;
            ColorFixBack(loadGameBtn.gameObject);
        }

        if (GameSettings.CustomLaunchSettings)
        {
            continueBtn.interactable = false;
            ColorFixBack(continueBtn.gameObject);
            loadGameBtn.interactable = false;
            ColorFixBack(loadGameBtn.gameObject);
        }
        Analytics.CustomEvent("Menu Started");

        Menus.EnableInGameMenu(false);
    }

    /// <summary>
    /// Returns straight to ShowMenu from whichever state is current, running that state's exit
    /// method.
    /// </summary>
    public void cancelChangeProfile()
    {
        currentState = MainMenuStates.ShowMenu;
    }

    /// <summary>
    /// If the button carries a MenuButtonsColorBank, every child TMP text is set directly to its
    /// standard colour. Otherwise each text gets a mesh refresh and a 0.1 second cross-fade to
    /// white that ignores time scale and includes alpha.
    /// </summary>
    private void ColorFix(GameObject obj)
    {
        if (obj.GetComponent<MenuButtonsColorBank>())
        {
            TextMeshProUGUI[] temp = obj.GetComponentsInChildren<TextMeshProUGUI>();
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i].color = obj.GetComponent<MenuButtonsColorBank>().getStandardColor();
            }
        }
        else
        {
            TextMeshProUGUI[] temp = obj.GetComponentsInChildren<TextMeshProUGUI>();
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i].ForceMeshUpdate();
                temp[i].CrossFadeColor(Color.white, 0.1f, true, true);
            }
        }
    }
    /// <summary>
    /// Mirror of ColorFix for disabled buttons, using the bank's disabled colour, or a grey
    /// cross-fade when there is no bank.
    /// </summary>
    private void ColorFixBack(GameObject obj)
    {
        if (obj.GetComponent<MenuButtonsColorBank>())
        {
            TextMeshProUGUI[] temp = obj.GetComponentsInChildren<TextMeshProUGUI>();
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i].color = obj.GetComponent<MenuButtonsColorBank>().getDisabledColor();
            }
        }
        else
        {
            TextMeshProUGUI[] temp = obj.GetComponentsInChildren<TextMeshProUGUI>();
            for (int i = 0; i < temp.Length; i++)
            {
                temp[i].ForceMeshUpdate();
                temp[i].CrossFadeColor(Color.grey, 0.1f, true, true);
            }
        }
    }

    void WaitForFadeIn_Enter()
    {
        Debug.Log("[Main Menu] Fade in started");
        fader.FadeIn();
    }

    /// <summary>
    /// Polled every frame until the fader reports clear. On the first visit it sets StartApp and
    /// moves to Synchronize. On later visits it shows the menu and extras, focuses a button on TV,
    /// refreshes the buttons and enters ShowMenu.
    /// </summary>
    void WaitForFadeIn_Tick()
    {
        if (fader.IsClear())
        {
            if (!StartApp)
            {
                StartApp = true;
                currentState = MainMenuStates.Synchronize;
            }
            else
            {
                mainMenu.SetActive(true);
                if (Game.isTvOS || Game.IsAndroidTV)
                {
                    if (fromCredits)
                    {
                        creditsBtn.Select();
                    }
                    else
                    {
                        continueBtn.Select();
                    }
                }
                SetAdditionalObjects(true);
                checkButtons();
                currentState = MainMenuStates.ShowMenu;
            }
        }
    }

    void TapToContinue_Enter()
    {
        tapToContinue.SetActive(true);
    }

    void TapToContinue_Tick()
    {
        // A left mouse press, any active touch (held touches count too) or either TV submit button
        // moves on to profile selection.
        if (Input.GetMouseButtonDown(0) || Input.touchCount > 0 || Input.GetButtonDown("IOSTV SUBMIT") || Input.GetButtonDown("IOSTV SUBMIT VOL 2"))
        {            
            currentState = MainMenuStates.ChooseProfile;
        }
    }

    /// <summary>
    /// Hides the prompt whenever this state is left, whatever the next state is.
    /// </summary>
    void TapToContinue_Exit()
    {
        tapToContinue.SetActive(false);
    }


    void Synchronize_Enter()
    {
        synchronizing.SetActive(true);
    }

    /// <summary>
    /// Polls the save manager's sync flag every frame and leaves only once it is cleared.
    /// </summary>
    void Synchronize_Tick()
    {
        if (!InGameSaveManager.Synchronizing)
        {
            currentState = MainMenuStates.TapToContinue;
        }
    }

    void Synchronize_Exit()
    {
        synchronizing.SetActive(false);
    }


    /// <summary>
    /// The chooser panel is switched on and off again in the same call and is never left visible
    /// here. The standard folder structure is set up, the folders are bound to buttons, and profile
    /// 0 is applied. Setting profileSelected lets the next tick leave for ShowMenu.
    /// </summary>
    void ChooseProfile_Enter()
    {
        profilePanel.SetActive(true);        
        profilePanel.SetActive(false);
        ProfileChooser.SetStandardFolderStruct();
        ProfileChooser.Instance.ConnectFoldersWithButtons();
        ProfileChooser.Instance.choosenProfile = 0;
        ProfileChooser.Instance.SetProfile();
        profileSelected = true;   

    }

    void ChooseProfile_Tick()
    {
        // The flag is cleared after the switch, and each new entry into this state sets it again.
        if (profileSelected)
        {
            currentState = MainMenuStates.ShowMenu;
            profileSelected = false;
        }
    }

    /// <summary>
    /// Runs whenever ChooseProfile is left, including through cancelChangeProfile. It shows the
    /// menu and extras, focuses new game on TV and recomputes the buttons.
    /// </summary>
    void ChooseProfile_Exit()
    {
        mainMenu.SetActive(true);
        if (Game.isTvOS || Game.IsAndroidTV)
        {
            newGameBtn.Select();
        }
        SetAdditionalObjects(true);
        checkButtons();
    }
    public void CreditsBtn()
    {
        Debug.Log("[Main Menu] Credits");
        finishAction = FinishActions.Credits;
        currentState = MainMenuStates.WaitForFadeOut;
    }
    /// <summary>
    /// Shows the chooser's cancel button and re-enters ChooseProfile. That state's entry reapplies
    /// profile 0, and its exit shows the menu again.
    /// </summary>
    public void ProfileBtn()
    {
        SetAdditionalObjects(false);        
        profilePanel.GetComponent<ProfileChooser>().cancelButton.gameObject.SetActive(true);
        currentState = MainMenuStates.ChooseProfile;
    }

    /// <summary>
    /// Options are shown through Menus. The main buttons stay visible but have their Button
    /// components disabled, and HideOptions re-enables them.
    /// </summary>
    public void ShowOptions()
    {
        Menus.Instance.OptionsBtnHandler();
        EnableButtons(false);
        SetAdditionalObjects(false);
    }

    /// <summary>
    /// Unlike options, the main buttons are deactivated here rather than disabled. The LoadGame
    /// branch of Finish_Enter shows them again through ShowButtons.
    /// </summary>
    public void ShowLoadGame()
    {
        Menus.Instance.LoadGameBtnHandler();
        MainMenu.Instance.HideButtons();
        SetAdditionalObjects(false);
    }

    /// <summary>
    /// Re-enables the main buttons but keeps the extra objects hidden.
    /// </summary>
    public void HideInDayContinue()
    {
        EnableButtons(true);
        SetAdditionalObjects(false);
    }


    /// <summary>
    /// On TV, focus returns to the options button. If that throws, the fallback selects the Button
    /// on the parent of the top menu's options text.
    /// </summary>
    public void HideOptions()
    {
        EnableButtons(true);
        currentState = MainMenuStates.ShowMenu;
        SetAdditionalObjects(true);
        if (Game.isTvOS || Game.IsAndroidTV)
        {
            try { Instance.optionsBtn.Select(); }
            catch { Menus.Instance.topMenu.GetComponent<TopMenu>().optionsText.transform.parent.GetComponent<Button>().Select(); }
        }
    }

    public void ShowRewindTime()
    {
        Menus.Instance.RewindTimeBtnHandler();
        EnableButtons(false);
    }

    public void HideRewindTime()
    {
        EnableButtons(true);
        if (Game.isTvOS || Game.IsAndroidTV)
        {
            Instance.loadGameBtn.Select();
        }

    }

    /// <summary>
    /// HideMenus also closes the load game menu. The main menu and extras are then shown again, so
    /// the net effect is to close the load screen.
    /// </summary>
    public void MainMenuBtn()
    {
        Debug.Log("[Main Menu] Main Menu");
        HideMenus();
        mainMenu.SetActive(true);
        if (Game.isTvOS || Game.IsAndroidTV)
        {
            continueBtn.Select();
        }
        SetAdditionalObjects(true);
    }

    /// <summary>
    /// Writes the day to Game.Instance.dayToLoad, not to the static field here, and marks a load
    /// before fading out with RewindDay.
    /// </summary>
    public void DayBtnHandler(int day)
    {
        Game.Instance.dayToLoad = day;
        Game.IsLoadGame = true;
        finishAction = FinishActions.RewindDay;
        currentState = MainMenuStates.WaitForFadeOut;
    }

    /// <summary>
    /// With no game over, it fades out to continue. After a game over, it asks through the
    /// confirmation window whether to restart the day or load a save instead, and it switches the
    /// blocker on, recording that in disableBlocker, if the blocker was off.
    /// </summary>
    public void Continue()
    {
        if(!InGameSaveManager.profileStruct.GameOver)
        {
            Debug.Log("[Main Menu] Continue");
            finishAction = FinishActions.ContinueGame;
            currentState = MainMenuStates.WaitForFadeOut;
            Menus.Instance.ChangeState(InGameMenuState.Hidden);
        }
        else
        {
            if (!Menus.Instance.blocker.enabled)
            {
                Menus.Instance.blocker.enabled = true;
                disableBlocker = true;
            }
            Menus.Instance.ChangeState(InGameMenuState.NewGame);
            Menus.Instance.confirmationWindow.Show("M_CONTINUE_AFTER_DEAD", false, string.Empty);
            Menus.Instance.confirmationWindow.AddListener(ConfirmationWindow.ButtonType.RestartDay, ChooseRestartDay);
            Menus.Instance.confirmationWindow.AddListener(ConfirmationWindow.ButtonType.LoadDay, ChooseLoadGame);

        }
    }
    public void LoadSpecificDay()
    {
        // int.Parse throws on empty or non-numeric text, and nothing below runs in that case. With
        // IsLoadSpecificDay set, the ContinueGame branch of Finish_Enter skips its autosave load.
        dayToLoad = int.Parse(dayField.text);
        Belt.Instance.isTicketVisible = true;
        Game.IsLoadSpecificDay = true;
        Debug.Log("[Main Menu] Continue");
        finishAction = FinishActions.ContinueGame;
        currentState = MainMenuStates.WaitForFadeOut;
    }
    /// <summary>
    /// The day index is handed to Game.RewindTimeIndex, and Finish_Enter sets IsRewindDay and opens
    /// the briefing.
    /// </summary>
    public void RewindTime(int day)
    {
        Debug.Log("[Main Menu] Rewind day");
        Game.RewindTimeIndex = day;
        finishAction = FinishActions.RewindDay;
        currentState = MainMenuStates.WaitForFadeOut;
    }

    /// <summary>
    /// Hides the main menu, the extras and the load game menu together.
    /// </summary>
    private void HideMenus()
    {
        mainMenu.SetActive(false);
        SetAdditionalObjects(false);
        LoadGameMenu.Instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// When any save exists, the player must confirm, with Accept leading to
    /// ConfirmationAcceptHandler and Cancel to ConfirmationDenyHandler. With no saves, the
    /// game-over flag is cleared and the fade-out starts at once.
    /// </summary>
    public void NewGame()
    {
        Debug.Log("[Main Menu] New Game");

        if (Globals.AnySaveGameExist() || InGameSaveManager.AreThereSavesToLoad())
        {
            Menus.Instance.ChangeState(InGameMenuState.NewGame);
            Menus.Instance.confirmationWindow.Show("M_NEWGAME_CONFIRMATION_NEW", true, "New Game");
            Menus.Instance.confirmationWindow.AddListener(ConfirmationWindow.ButtonType.Accept, ConfirmationAcceptHandler);
            Menus.Instance.confirmationWindow.AddListener(ConfirmationWindow.ButtonType.Cancel, ConfirmationDenyHandler);
        }
        else
        {
            InGameSaveManager.SwitchGameOver(false);
            finishAction = FinishActions.NewGame;
            currentState = MainMenuStates.WaitForFadeOut;
        }
    }

    /// <summary>
    /// Clears the blocker only if Continue enabled it, then proceeds exactly like a normal
    /// continue.
    /// </summary>
    public void ChooseRestartDay()
    {
        if (Menus.Instance.blocker.enabled && disableBlocker)
        {
            Menus.Instance.blocker.enabled = false;
            disableBlocker = false;
        }
        Menus.Instance.confirmationWindow.Hide();
        Debug.Log("[Main Menu] Continue");
        finishAction = FinishActions.ContinueGame;
        currentState = MainMenuStates.WaitForFadeOut;
        Menus.Instance.ChangeState(InGameMenuState.Hidden);
    }

    /// <summary>
    /// After the blocker check, the confirmation closes and the load game screen opens instead of
    /// fading out.
    /// </summary>
    public void ChooseLoadGame()
    {
        if (Menus.Instance.blocker.enabled && disableBlocker)
        {
            Menus.Instance.blocker.enabled = false;
            disableBlocker = false;
        }
        Menus.Instance.confirmationWindow.Hide();
        ShowLoadGame();
    }

    /// <summary>
    /// The game-over flag is cleared before the fade, so the new game starts without it.
    /// </summary>
    private void ConfirmationAcceptHandler()
    {
        InGameSaveManager.SwitchGameOver(false);
        if (Menus.Instance.blocker.enabled && disableBlocker)
        {
            Menus.Instance.blocker.enabled = false;
            disableBlocker = false;
        }
        Menus.Instance.confirmationWindow.Hide();
        Menus.Instance.ChangeState(InGameMenuState.Hidden);
        finishAction = FinishActions.NewGame;
        currentState = MainMenuStates.WaitForFadeOut;
    }

    private void ConfirmationDenyHandler()
    {
        if (Menus.Instance.blocker.enabled && disableBlocker)
        {
            Menus.Instance.blocker.enabled = false;
            disableBlocker = false;
        }
        Menus.Instance.confirmationWindow.Hide();
    }

    public void Quit()
    {
        Debug.Log("[Main Menu] Quit");
        finishAction = FinishActions.Quit;
        currentState = MainMenuStates.WaitForFadeOut;
    }

    /// <summary>
    /// Only continue, new game, options and credits are toggled; rewind, load and profile keep
    /// their state. The null check on continueBtn guards all four.
    /// </summary>
    public void EnableButtons(bool enabled)
    {
        Debug.Log(enabled);
        if (continueBtn != null)
        {
            if (!enabled)
            {
                continueBtn.enabled = false;
                newGameBtn.enabled = false;
                optionsBtn.enabled = false;
                creditsBtn.enabled = false;
            }
            else
            {
                continueBtn.enabled = true;
                newGameBtn.enabled = true;
                optionsBtn.enabled = true;
                creditsBtn.enabled = true;
            }
        }
    }

    public void HideButtons()
    {
        SetButtonsVisibility(false);
    }

    public void ShowButtons()
    {
        SetButtonsVisibility(true);
    }

    /// <summary>
    /// After the objects are toggled, each button's text colour is reapplied from its interactable
    /// flag, so colours match after reactivation.
    /// </summary>
    private void SetButtonsVisibility(bool visible)
    {
        if (continueBtn != null)
        {
            continueBtn.gameObject.SetActive(visible);
            newGameBtn.gameObject.SetActive(visible);
            optionsBtn.gameObject.SetActive(visible);
            rewindBtn.gameObject.SetActive(visible);
            loadGameBtn.gameObject.SetActive(visible);
            creditsBtn.gameObject.SetActive(visible);
        }
        
        if (continueBtn != null)
        {
            if(continueBtn.GetComponent<Button>().interactable)
            {
                ColorFix(continueBtn.gameObject);
            }
            else
            {
                ColorFixBack(continueBtn.gameObject);
            }
        }
        if (newGameBtn != null)
        {
            if (newGameBtn != null && newGameBtn.GetComponent<Button>().interactable)
            {
                ColorFix(newGameBtn.gameObject);
            }
            else
            {
                ColorFixBack(newGameBtn.gameObject);
            }
        }
        if (optionsBtn != null)
        {
            if (optionsBtn.GetComponent<Button>().interactable)
            {
                ColorFix(optionsBtn.gameObject);
            }
            else
            {
                ColorFixBack(optionsBtn.gameObject);
            }
        }
        if (rewindBtn != null)
        {
            if (rewindBtn.GetComponent<Button>().interactable)
            {
                ColorFix(rewindBtn.gameObject);
            }
            else
            {
                ColorFixBack(rewindBtn.gameObject);
            }
        }
        if(loadGameBtn != null)
        {
            if (loadGameBtn.GetComponent<Button>().interactable)
            {
                ColorFix(loadGameBtn.gameObject);
            }
            else
            {
                ColorFixBack(loadGameBtn.gameObject);
            }
        }
        if(creditsBtn != null)
        {
            if (creditsBtn.GetComponent<Button>().interactable)
            {
                ColorFix(creditsBtn.gameObject);
            }
            else
            {
                ColorFixBack(creditsBtn.gameObject);
            }
        }
    }
    //---------------------------------
    // Wait for fade out
    //---------------------------------
    void WaitForFadeOut_Enter()
    {
        // Every finish path passes through this fade, so Finish_Enter always acts on a black
        // screen.
        fader.FadeOut();
    }

    void WaitForFadeOut_Tick()
    {
        // Polled each frame; Finish is entered only once the fader reports fully black.
        if (fader.IsBlack())
        {
            currentState = MainMenuStates.Finish;
        }
    }


    //---------------------------------
    // Finish
    //---------------------------------
    void Finish_Enter()
    {
        switch (finishAction)
        {

            // When a save was picked, this menu object is deactivated. Saves are pruned using two
            // fields cut from fixed offsets at the end of the name: 2 chars starting 12 from the
            // end and 4 chars starting 9 from the end. For a 20-char name, that is index 8 and
            // index 11. Names shorter than 12 chars would throw. Any running cutscene is then
            // force-quit.
            case FinishActions.LoadGame:

                ShowButtons();
                SetAdditionalObjects(true);
                LoadGameMenu.Instance.ClearContent();

                if (LoadGameMenu.saveName != string.Empty)
                {
                    gameObject.SetActive(false);                    
                    InGameSaveManager.RemoveUnneededSaves(LoadGameMenu.saveName.Substring(LoadGameMenu.saveName.Length-12,2), LoadGameMenu.saveName.Substring(LoadGameMenu.saveName.Length-9, 4));                    
                    InGameSaveManager.LoadGameOnDemand(LoadGameMenu.savePath);
                    if(Game.Instance.cutsceneManager && CutsceneManager.IsActive)
                    {
                        Game.Instance.cutsceneManager.ForceQuit();
                    }
                }
                Menus.Instance.ChangeState(InGameMenuState.Hidden);
                LoadGameMenu.Instance.confirmationWindow.Hide();
                break;
                case FinishActions.Credits:

               
                Game.Instance.CurrentState = GameState.Credits;
                break;

            case FinishActions.NewGame:
                Game.IsNewGame = true;
                Game.Instance.CurrentState = GameState.Intro;
                break;

            // Without a game over and without a specific-day load, the last autosave is compared
            // with the last manual save by day: chars 11-12 of the manual name against chars 16-17
            // of the autosave name, read with GiveIntFromString. When there is no manual save, or
            // its day is not later (for example 05 against 07), the autosave is loaded, and the
            // break skips the briefing. Every other case falls through to IsContinueGame and the
            // briefing.
            case FinishActions.ContinueGame:
                if (!InGameSaveManager.profileStruct.GameOver)
                {
                    FileInfo fi = InGameSaveManager.GetLastAutoSave("NO");
                    if (Game.IsLoadSpecificDay)
                    {

                    }
                    else if (fi != null)
                    {
                        bool isNull = InGameSaveManager.GetLastSavedDay("NO") == null;
                        string auto = InGameSaveManager.GetLastSavedDay("NO") == null ? string.Empty : InGameSaveManager.GetLastSavedDay("NO").Name.Substring(11, 2);

                        if (isNull || InGameSaveManager.GiveIntFromString(auto) <= InGameSaveManager.GiveIntFromString(fi.Name.Substring(16, 2)))
                        {
                            InGameSaveManager.RemoveUnneededSaves(fi.Name.Substring(16, 2), fi.Name.Substring(fi.Name.Length - 9, 4));
                            InGameSaveManager.LoadGameOnDemand(fi.FullName);
                            break;
                        }
                    }
                }
                else
                {
                    // A profile in game over only has the flag cleared here, and then continues
                    // into the briefing.
                    InGameSaveManager.SwitchGameOver(false);
                }

                Game.IsContinueGame = true;
                Game.Instance.CurrentState = GameState.Briefing;
                break;

            case FinishActions.RewindDay:
                Game.IsRewindDay = true;
                Game.Instance.CurrentState = GameState.Briefing;
                break;

            // The analytics event is sent after the quit request in the same call.
            case FinishActions.Quit:
                Application.Quit();
                Analytics.CustomEvent("App Exit");
                break;
        }

        // The machine idles in None after every action, until a handler or Start changes the state
        // again.
        currentState = MainMenuStates.None;
    }


    /// <summary>
    /// Null entries in the inspector array are skipped rather than throwing.
    /// </summary>
    public void SetAdditionalObjects(bool val)
    {
        foreach (GameObject obj in additionalObjects)
        {
            if (obj != null)
                obj.SetActive(val);
        }
    }

    /// <summary>
    /// The only place in this file that chooses LoadGame; it starts the fade-out, after which
    /// Finish_Enter loads LoadGameMenu's chosen save.
    /// </summary>
    public void LoadForceChangeState()
    {
        finishAction = FinishActions.LoadGame;
        currentState = MainMenuStates.WaitForFadeOut;
    }
    
    /// <summary>
    /// Acts only on TV platforms and only for the "New Game" key; any exception from selecting is
    /// logged as a warning rather than thrown.
    /// </summary>
    public void ReselectButtons(string button)
    {
        if(Game.isTvOS || Game.IsAndroidTV)
        {
            try
            {

            
            if (button == "New Game")
            {
                newGameBtn.Select();
            }
                
            }
            catch(Exception e)
            {
                Debug.LogWarning(e.Message);
            }
        }
    }

    public void BuyFullGameBtnHandler()
    {
        Debug.Log("BUY DLC FullGame");
        // A purchase starts when the "FullGame" DLC is not owned, or whenever
        // storyManager.testPayWall is set, even if it is owned.
        if (!GamingPlatformManager.InAppPurchases.IsDlcPurchased("FullGame") || Game.Instance.storyManager.testPayWall)
        {
            GamingPlatformManager.InAppPurchases.BuyDlc("FullGame");
        }
        else
        {
            Debug.Log("You had it");
        }
    }

    public void ClearCloud()
    {
        InGameSaveManager.ClearCloud();
    }

}
