/*
 * Builds the persistent "Game" root and the main menu by hand, assigning every component field
 * before activation, and lets typed commands drive the result. Each root is created inactive and
 * switched on only at the end, so component Awake and OnEnable calls run with references already
 * wired. RegisterScenes and BuildPersistentRoot must run before Run or Report, which look up
 * Game.Instance and Menus.Instance. Commands find widgets by name among active objects only, act
 * on them, and then advance EngineHost by at least one frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TelteVel;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Unity's part: the persistent root and the "mainmenu" scene, built inactive, wired field by field
/// and activated, and the typed commands of the start program.
/// </summary>
public static class Scene {
	/// <summary>
	/// Number of day buttons made for the rewind menu; RewindTimeMenu.Init shows at most this many
	/// saved days.
	/// </summary>
	const int RewindDays = 30;

	/// <summary>
	/// SetParent(null) leaves the new object at the scene root, as for top-level roots.
	/// </summary>
	static GameObject Make(string name, Transform parent) {
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent);
		return go;
	}

	/// <summary>
	/// TextMeshProUGUI is a TMP_Text, so TextOf and LabelOf find these labels.
	/// </summary>
	static TextMeshProUGUI Label(string name, Transform parent, string text) {
		TextMeshProUGUI t = Make(name, parent).AddComponent<TextMeshProUGUI>();
		t.text = text;
		return t;
	}

	// A button with an image and, when label is given, a text child.
	static Button Btn(string name, Transform parent, string label, UnityAction onClick, string labelName = "label") {
		GameObject go = Make(name, parent);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		// The label child is child 0 of the button, which LabelOf depends on; buttons built with a
		// null label get no text child here.
		if (label != null) Label(labelName, go.transform, label);
		// A null action leaves the button with no listener; several callers add their own
		// afterwards.
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	/// <summary>
	/// Reads the text component of child 0, so it only suits buttons built by Btn with a label.
	/// </summary>
	static TextMeshProUGUI LabelOf(Button b) {
		return b.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
	}

	public static void RegisterScenes() {
		// The lambda defers building, so the menu objects are created only when EngineHost invokes
		// it for "mainmenu".
		EngineHost.RegisterScene("mainmenu", () => BuildMainMenu());
	}

	public static GameObject BuildPersistentRoot() {
		GameObject root = new GameObject("Game");
		// While the root is inactive, components added below do not wake, so their Awake runs only
		// at SetActive(true) after all fields are set.
		root.SetActive(false);
		Transform r = root.transform;
		Game game = root.AddComponent<Game>();
		game.sceneManager = Make("sceneManager", r).AddComponent<GameSceneManager>();
		game.screenFader = Make("screenFader", r).AddComponent<ScreenFader>();
		game.storyManager = Make("storyManager", r).AddComponent<StoryManager>();
		game.trafficManager = Make("trafficManager", r).AddComponent<TrafficManager>();
		game.people = Make("people", r).AddComponent<People.PeopleManager>();
		game.crowdGenerator = Make("crowdGenerator", r).AddComponent<CrowdGenerator>();
		game.cutsceneManager = Make("cutsceneManager", r).AddComponent<CutsceneManager>();
		GameObject cam = Make("gameCamera", r);
		// The MainCamera tag lets Camera.main find this camera; with size 5.4 and a 16:9 aspect,
		// GameCamera's edges sit 9.6 units either side of its x.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 5.4f;
		game.gameCamera = cam.AddComponent<GameCamera>();
		game.PC = Make("PC", r).AddComponent<PlayerCharacter>();
		Make("gamingPlatformManager", r).AddComponent<GamingPlatformManager>();
		GameObject belt = Make("belt", r);
		Belt b = belt.AddComponent<Belt>();
		b.ticketButton = Btn("ticketButton", belt.transform, "Ticket", null);
		b.reportCarButton = Btn("reportCarButton", belt.transform, "Report car", null);
		// These start states match Belt's false defaults for isTicketVisible and
		// isReportCarBtnEnabled, which CheckElementAvailability reapplies.
		b.ticketButton.gameObject.SetActive(false);
		b.reportCarButton.interactable = false;
		Make("helicopterController", r).AddComponent<HelicopterController>();
		Make("interiorsManager", r).AddComponent<InteriorsManager>();
		Make("gameLevelController", r).AddComponent<GameLevelController>();
		CustomCursor cc = Make("customCursor", r).AddComponent<CustomCursor>();
		cc.arrowTexture = new Texture2D(32, 32);
		cc.clockTexture = new Texture2D(32, 32);
		cc.examineTexture = new Texture2D(32, 32);
		cc.negativeTexture = new Texture2D(32, 32);
		cc.arrestTexture = new Texture2D(32, 32);
		cc.shootTexture = new Texture2D(32, 32);
		cc.getinTexture = new Texture2D(32, 32);
		MouseEmulatorScript emulator = Make("mouseEmulator", r).AddComponent<MouseEmulatorScript>();
		emulator.cursor = Make("cursor", emulator.transform).AddComponent<Image>();
		// MouseEmulatorScript.SetCursor looks sprites up by these exact names.
		emulator.sprites = new[] { "Arrow", "Clock", "Examine", "Negative", "Getin", "Arrest" }.Select(n => new Sprite { name = n }).ToArray();
		BuildMenus(r);
		Make("EventSystem", r).AddComponent<EventSystem>();
		// Keeps the root across scene loads; it is called while the root is still inactive, before
		// activation.
		UnityEngine.Object.DontDestroyOnLoad(root);
		root.SetActive(true);
		return root;
	}

	/// <summary>
	/// Builds the in-game Menus object and its children under the persistent root, including the
	/// shared confirmation window and the load-button template.
	/// </summary>
	static void BuildMenus(Transform r) {
		GameObject go = Make("Menus", r);
		Transform m = go.transform;
		Menus menus = go.AddComponent<Menus>();
		menus.blocker = Make("blocker", m).AddComponent<Image>();
		menus.pauseButton = Btn("pauseButton", m, "Pause", menus.PauseButtonClicked);
		menus.playButton = Btn("playButton", m, "Play", menus.PlayButtonClicked);
		menus.backToMenu = Btn("backToMenu", m, "Main menu", menus.BackToMenuBtnHandler);
		menus.replayKit = Make("replayKit", m).AddComponent<Replay>();
		menus.savingText = Label("savingText", m, "");
		menus.savingText.gameObject.SetActive(false);
		GameObject upload = Make("uploadImage", m);
		upload.AddComponent<Image>();
		upload.AddComponent<Outline>();
		upload.AddComponent<UploadImageScript>();

		menus.menuContainer = Make("menuContainer", m);
		Transform c = menus.menuContainer.transform;
		menus.topMenu = Make("topMenu", c);
		menus.topMenu.SetActive(false);
		Transform t = menus.topMenu.transform;
		TopMenu top = menus.topMenu.AddComponent<TopMenu>();
		// The label children are named continueText, optionsText and restartText, and LabelOf
		// hands their text components to TopMenu.
		top.continueText = LabelOf(Btn("topContinueBtn", t, "Continue", menus.ContinueBtnHandler, "continueText"));
		top.optionsText = LabelOf(Btn("topOptionsBtn", t, "Options", menus.OptionsBtnHandler, "optionsText"));
		top.restartText = LabelOf(Btn("topRestartBtn", t, "Restart day", menus.RestartDayBtnHandler, "restartText"));
		Btn("topExitBtn", t, "Exit to main menu", menus.BackToMainMenu);

		GameObject options = Make("optionsMenu", c);
		// One object serves as both optionsMenu and mobileOptionsMenu.
		menus.optionsMenu = menus.mobileOptionsMenu = options;
		options.SetActive(false);
		options.AddComponent<PlatformSpecific>().mobile = true;
		OptionsMenu om = options.AddComponent<OptionsMenu>();
		Transform o = options.transform;
		om.menus = menus;
		om.resolutionDownBtn = Btn("resolutionDownBtn", o, "<", null);
		om.resolutionText = Label("resolutionText", o, "");
		om.resolutionUpBtn = Btn("resolutionUpBtn", o, ">", null);
		om.windowedText = Label("windowedText", o, "");
		om.windowedToggle = Make("windowedToggle", o).AddComponent<Toggle>();
		om.volumeText = Label("volumeText", o, "");
		om.slider = Make("slider", o).AddComponent<Slider>();
		om.volBtnDown = Btn("volBtnDown", o, "-", null);
		om.volumeValueText = Label("volumeValueText", o, "");
		om.volBtnUp = Btn("volBtnUp", o, "+", null);
		GameObject language = Make("language", o);
		om.languageCanvasGroup = language.AddComponent<CanvasGroup>();
		om.languageDownBtn = Btn("languageDownBtn", language.transform, "<", null);
		om.languageText = Label("languageText", language.transform, "");
		om.languageUpBtn = Btn("languageUpBtn", language.transform, ">", null);
		// The language row is the object OptionsMenu may hide, which is why the navigation below
		// also names resolutionUpBtn.
		om.objectsToHide = new GameObject[] { language };
		om.conversationDownBtn = Btn("conversationDownBtn", o, "<", null);
		om.conversationText = Label("conversationText", o, "");
		om.conversationUpBtn = Btn("conversationUpBtn", o, ">", null);
		GameObject ios = Make("replayKitOptions", o);
		om.ReplayKitDownBtn = Btn("ReplayKitDownBtn", ios.transform, "<", null);
		om.replayKitText = Label("replayKitText", ios.transform, "");
		om.ReplayKitUpBtn = Btn("ReplayKitUpBtn", ios.transform, ">", null);
		// The replay kit row is the only object in IOSSpecific.
		om.IOSSpecific = new GameObject[] { ios };
		om.RestorePurchaseBtnGO = Btn("RestorePurchaseBtnGO", o, "Restore purchases", om.RestorePurchaseBtnHandler).gameObject;
		om.creditsBtn = Btn("creditsBtn", o, "Credits", om.InOptionsCreditsBtn);
		om.applyBtn = Btn("applyBtn", o, "Apply", null);
		om.backBtn = Btn("backBtn", o, "Back", null);
		// The conversation row moves up to the resolution row while the language row is hidden.
		Navigation nav = om.conversationUpBtn.navigation;
		nav.selectOnUp = om.languageUpBtn;
		// Navigation is a struct property, so the changed copy must be assigned back; editing nav
		// alone would change nothing.
		om.conversationUpBtn.navigation = nav;
		om.conversationUpBtn.gameObject.AddComponent<RedirectMove>().upSelectable = om.resolutionUpBtn;

		GameObject rewind = Make("rewindTime", c);
		menus.rewindTime = rewind;
		rewind.SetActive(false);
		menus.rewindTimeMenu = rewind.AddComponent<RewindTimeMenu>();
		// All 30 slots are made up front; Init later fills and shows only as many as there are
		// saves.
		menus.rewindTimeMenu.days = new RewindTimeDay[RewindDays];
		for (int i = 0; i < RewindDays; i++) {
			// These buttons get no label, so their only children are the title and description
			// Text objects.
			Button day = Btn("days" + i, rewind.transform, null, null);
			RewindTimeDay d = day.gameObject.AddComponent<RewindTimeDay>();
			d.title = Make("title", day.transform).AddComponent<Text>();
			d.description = Make("description", day.transform).AddComponent<Text>();
			day.onClick.AddListener(d.OnMouseDownHandler);
			menus.rewindTimeMenu.days[i] = d;
		}
		// Back returns to the continue state, and when a MainMenu exists it also hides that menu's
		// rewind view; in game, MainMenu.Instance may be absent.
		Btn("rewindBackBtn", rewind.transform, "Back", () => {
			menus.ContinueBtnHandler();
			if (MainMenu.Instance) MainMenu.Instance.HideRewindTime();
		});

		GameObject load = Make("loadGameMenu", m);
		LoadGameMenu lgm = load.AddComponent<LoadGameMenu>();
		lgm.loadGameScrollView = Make("loadGameScrollView", load.transform);
		lgm.loadGameScrollView.AddComponent<ScrollRect>();
		GameObject viewport = Make("viewport", lgm.loadGameScrollView.transform);
		// The viewport mask is sized to the screen size at build time and does not follow later
		// changes.
		viewport.AddComponent<Mask>().rectTransform.sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
		lgm.scrollViewContent = Make("scrollViewContent", viewport.transform);
		Make("horizontalScrollbar", lgm.loadGameScrollView.transform);
		// Only the vertical scrollbar gets a component; the horizontal one stays an empty object.
		lgm.verticalScrollbar = Make("verticalScrollbar", lgm.loadGameScrollView.transform).AddComponent<Scrollbar>();
		lgm.verticalScrollbar.gameObject.AddComponent<Image>();
		lgm.cancelButton = Btn("cancelButton", load.transform, "Cancel", lgm.cancelBtn);
		lgm.acceptButton = Btn("acceptButton", load.transform, "Accept", lgm.acceptBtn);
		// The prefab is an active object under an inactive holder, as an asset outside the scene.
		GameObject prefabs = Make("prefabs", m);
		prefabs.SetActive(false);
		// Because the template sits under the inactive holder, Active() never reaches it and
		// commands cannot click it.
		Button lb = Btn("loadButtonPrefab", prefabs.transform, null, null);
		LoadButton loadButton = lb.gameObject.AddComponent<LoadButton>();
		loadButton.GameTimeText = Label("GameTimeText", lb.transform, "");
		loadButton.StatsText = Label("StatsText", lb.transform, "");
		loadButton.DateText = Label("DateText", lb.transform, "");
		lb.onClick.AddListener(loadButton.onButtonPress);
		lgm.loadButtonPrefab = lb.gameObject;
		lgm.logo = Make("logo", m);
		lgm.blur_animated = Make("blur_animated", m);

		GameObject panel = Make("confirmationPanel", m);
		GameObject cw = Make("confirmationWindow", panel.transform);
		ConfirmationWindow w = cw.AddComponent<ConfirmationWindow>();
		w.textfield = Label("textfield", cw.transform, "");
		w.acceptBtn = Btn("acceptBtn", cw.transform, "Accept", null);
		w.cancelBtn = Btn("cancelBtn", cw.transform, "Cancel", null);
		w.RestartDay = Btn("RestartDay", cw.transform, "Restart day", null);
		w.LoadDay = Btn("LoadDay", cw.transform, "Load game", null);
		// One ConfirmationWindow is shared by Menus and LoadGameMenu, and
		// GameLevelController.LoadForceFade hides it through LoadGameMenu.
		menus.confirmationWindow = lgm.confirmationWindow = w;
		// confirmationText is the same text component as the window's textfield.
		menus.confirmationText = w.textfield;
	}

	/// <summary>
	/// Each call creates a new MainMenu root, built inactive and activated at the end for the same
	/// wiring reason as the persistent root.
	/// </summary>
	public static GameObject BuildMainMenu() {
		GameObject root = new GameObject("MainMenu");
		root.SetActive(false);
		Transform r = root.transform;
		MainMenu mm = root.AddComponent<MainMenu>();
		mm.mainMenu = Make("mainMenu", r);
		Transform p = mm.mainMenu.transform;
		mm.continueBtn = Btn("continueBtn", p, "Continue", mm.Continue);
		mm.newGameBtn = Btn("newGameBtn", p, "New game", mm.NewGame);
		mm.loadGameBtn = Btn("loadGameBtn", p, "Load game", mm.ShowLoadGame);
		mm.rewindBtn = Btn("rewindBtn", p, "Rewind time", mm.ShowRewindTime);
		mm.optionsBtn = Btn("optionsBtn", p, "Options", mm.ShowOptions);
		mm.creditsBtn = Btn("creditsBtn", p, "Credits", mm.CreditsBtn);
		mm.profileBtn = Btn("profileBtn", p, "Profile", mm.ProfileBtn);
		Btn("quitBtn", p, "Quit", mm.Quit);
		// Profile and quit are left out, so only these six buttons get MenuButtonsColorBank.
		foreach (Button b in new Button[] { mm.continueBtn, mm.newGameBtn, mm.loadGameBtn, mm.rewindBtn, mm.optionsBtn, mm.creditsBtn }) {
			b.gameObject.AddComponent<MenuButtonsColorBank>();
		}

		GameObject extras = Make("extras", r);
		Transform e = extras.transform;
		mm.buyFullGameBtn = Btn("buyFullGameBtn", e, "Buy full game", mm.BuyFullGameBtnHandler);
		// Menus.Instance is read at click time, so the persistent root must exist when this button
		// is clicked.
		Btn("restorePurchasesBtn", e, "Restore purchases", () => Menus.Instance.optionsMenu.GetComponent<OptionsMenu>().RestorePurchaseBtnHandler());
		Btn("achievementsBtn", e, "Achievements", () => Menus.Instance.Achievement_Button());
		Btn("clearCloudBtn", e, "Clear cloud", mm.ClearCloud);
		mm.dayField = Make("dayField", e).AddComponent<TMP_InputField>();
		Btn("loadDayBtn", e, "Load day", mm.LoadSpecificDay);

		mm.synchronizing = Label("synchronizing", r, "Synchronizing...").gameObject;
		mm.tapToContinue = Label("tapToContinue", r, "Tap to continue").gameObject;

		// ChooseProfile_Enter shows and hides profilePanel in one go, so the slots stand beside it,
		// among the objects shown with the menu.
		mm.profilePanel = Make("profilePanel", r);
		ProfileChooser pc = mm.profilePanel.AddComponent<ProfileChooser>();
		// slots is parented to the menu root, not to profilePanel, so hiding profilePanel leaves
		// the slots as they are.
		pc.slots = Make("slots", r);
		Transform s = pc.slots.transform;
		Button[] slotButtons = new Button[3];
		for (int i = 0; i < 3; i++) {
			// Each lambda captures its own copy; capturing i directly would make every slot pass 3
			// once the loop ends.
			int profile = i;
			Button slot = Btn("slot" + (i + 1) + "Button", s, null, () => pc.ProfileButton(profile));
			Label("name", slot.transform, "");
			Label("stats", slot.transform, "");
			Label("date", slot.transform, "");
			TVsButtonsHighlight highlight = slot.gameObject.AddComponent<TVsButtonsHighlight>();
			highlight.SlotsTransform = s;
			highlight.selectedSprite = new Sprite();
			highlight.defaultSprite = new Sprite();
			// Listeners run in the order added, so TVsSelectButton(-1) runs after ProfileButton
			// for the same click.
			slot.onClick.AddListener(() => highlight.TVsSelectButton(-1));
			slotButtons[i] = slot;
		}
		pc.slot1Button = slotButtons[0];
		pc.slot2Button = slotButtons[1];
		pc.slot3Button = slotButtons[2];
		pc.acceptButton = Btn("acceptButton", s, "Accept", pc.AcceptButton);
		pc.cancelButton = Btn("cancelButton", s, "Cancel", pc.CancelButton);
		// The cancel button starts hidden and is not reachable by click until shown.
		pc.cancelButton.gameObject.SetActive(false);
		mm.additionalObjects = new GameObject[] { extras, pc.slots };

		// Builds two logos in order: "initialLogo" with initialLogo true, then "titleLogo" with it
		// false.
		foreach (bool initial in new bool[] { true, false }) {
			MoveLogo logo = Make(initial ? "initialLogo" : "titleLogo", r).AddComponent<MoveLogo>();
			logo.initialLogo = initial;
			logo.Blur = Make("Blur", logo.transform).AddComponent<Image>();
			logo.Logo = Make("Logo", logo.transform).AddComponent<Image>();
		}
		root.SetActive(true);
		return root;
	}

	// Every object active in the hierarchy, in hierarchy order.
	public static List<GameObject> Active() {
		List<GameObject> all = new List<GameObject>();
		// Collect stops at any object whose activeSelf is false, so none of its descendants are
		// listed even when they are active themselves.
		foreach (GameObject root in EngineHost.Roots()) Collect(root.transform, all);
		return all;
	}

	static void Collect(Transform t, List<GameObject> all) {
		if (!t.gameObject.activeSelf) return;
		all.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), all);
	}

	public static GameObject Find(string name) {
		// Returns the first match in hierarchy order, or null when no active object has that name.
		return Active().FirstOrDefault(g => g.name == name);
	}

	public static T Find<T>(string name) where T : Component {
		// Objects with that name but without a T are skipped, so a later object carrying T can
		// still be returned.
		return Active().Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	// The nth (from 1) active, interactable button of that name.
	public static Button FindButton(string name, int nth = 1) {
		// IsActive() requires the button to be enabled and active in the hierarchy; with nth 2,
		// the first match is skipped, and nth 0 or less skips none.
		return Active().Where(g => g.name == name).Select(g => g.GetComponent<Button>()).Where(b => b != null && b.IsActive() && b.interactable).Skip(nth - 1).FirstOrDefault();
	}

	/// <summary>
	/// Runs one typed command (at least one frame) and returns what it prints.
	/// </summary>
	public static string Run(string line) {
		// Splitting into at most three parts keeps the spaces in the value, so "type dayField a b"
		// gives the name dayField and the text "a b".
		string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string command = w.Length > 0 ? w[0] : "";
		string name = w.Length > 1 ? w[1] : "";
		string value = w.Length > 2 ? w[2] : "";
		string output = "";
		switch (command) {
			case "click":
				// A value that is not an integer throws here; Program catches the exception and
				// prints "bad command".
				Button b = FindButton(name, value == "" ? 1 : int.Parse(value));
				if (b != null) b.onClick.Invoke();
				else output = "no active, interactable button " + name + "\n";
				// The frame runs even when no button was found, so every click command advances
				// time.
				EngineHost.RunFrame();
				break;
			case "key":
				// Names are matched case-insensitively and joined by '+', for example "key
				// LeftShift+Return"; all the keys are held for the same single frame and then
				// released.
				KeyCode[] keys = name.Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
				foreach (KeyCode k in keys) Input.PressKey(k);
				EngineHost.RunFrame();
				foreach (KeyCode k in keys) Input.ReleaseKey(k);
				break;
			case "axis":
				Input.SetAxis(name, float.Parse(value, CultureInfo.InvariantCulture));
				EngineHost.RunFrame();
				// The axis holds the value for exactly one frame before it is reset to zero.
				Input.SetAxis(name, 0f);
				break;
			case "tap":
				Input.PressMouseButton(0);
				EngineHost.RunFrame();
				break;
			case "type":
				TMP_InputField field = Find<TMP_InputField>(name);
				// The text is assigned directly, with no per-character typing.
				if (field != null) field.text = value;
				else output = "no active input field " + name + "\n";
				EngineHost.RunFrame();
				break;
			case "toggle":
				Toggle toggle = Find<Toggle>(name);
				// Setting isOn goes through Toggle's setter, which raises onValueChanged when the
				// value changes.
				if (toggle != null) toggle.isOn = !toggle.isOn;
				else output = "no active toggle " + name + "\n";
				EngineHost.RunFrame();
				break;
			case "slide":
				Slider slider = Find<Slider>(name);
				// Slider's value setter clamps to the slider's range; the number is parsed with
				// the invariant culture, so "0.5" works and "0,5" does not.
				if (slider != null) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
				else output = "no active slider " + name + "\n";
				EngineHost.RunFrame();
				break;
			case "wait":
				// The time is never less than one frame's deltaTime, so "wait 0" still advances
				// one frame.
				EngineHost.RunSeconds(Math.Max(float.Parse(name, CultureInfo.InvariantCulture), Time.deltaTime));
				break;
			case "quit":
				Application.Quit();
				break;
			case "screen":
				EngineHost.RunFrame();
				// The frame runs first, so the report reflects the state after any pending
				// updates.
				output = Report();
				break;
			default:
				// An unknown or empty command also lands here and still advances one frame.
				output = "commands: click NAME [N], key KEY[+KEY], axis NAME VALUE, tap, type NAME TEXT, toggle NAME, slide NAME VALUE, wait SECONDS, screen, quit\n";
				EngineHost.RunFrame();
				break;
		}
		return output;
	}

	/// <summary>
	/// The game and menu states, the fader, the selection, and every active text and button.
	/// </summary>
	public static string Report() {
		// Unity's null check on the EventSystem and on the selection keeps the header valid when
		// nothing is selected.
		GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
		StringBuilder sb = new StringBuilder();
		sb.Append("== game ").Append(Game.Instance.CurrentState)
			.Append(", main menu ").Append(MainMenu.Instance ? MainMenu.Instance.GetCurrentState().ToString() : "-")
			.Append(", menus ").Append(Menus.Instance.GetCurrentState())
			.Append(Game.IsPaused ? " (paused)" : "").Append(Menus.Instance.blocker.enabled ? " (blocker)" : "")
			.Append(", fader ").Append(Game.Instance.screenFader.alpha.ToString("0.00", CultureInfo.InvariantCulture))
			.Append(", selected ").Append(selected ? selected.name : "-").Append('\n');
		// The order of the branches matters: a button shows its child texts on its own line, for
		// example newGameBtn [on] "New game".
		foreach (GameObject go in Active()) {
			Button b = go.GetComponent<Button>();
			Transform parent = go.transform.parent;
			if (b != null) {
				sb.Append(go.name).Append(b.interactable ? " [on]" : " [greyed]").Append(b.enabled ? "" : " [disabled]");
				for (int i = 0; i < go.transform.childCount; i++) {
					string text = TextOf(go.transform.GetChild(i).gameObject);
					// Children are read directly here rather than through Active(), so inactive
					// label children are filtered out by their activeSelf.
					if (text != null && go.transform.GetChild(i).gameObject.activeSelf) sb.Append(" \"").Append(text).Append('"');
				}
				sb.Append(go == selected ? " (selected)\n" : "\n");
			} else if (TextOf(go) != null && (parent == null || parent.GetComponent<Button>() == null)) {
				sb.Append(go.name).Append(go.GetComponent<TMP_InputField>() != null ? " [input]" : "").Append(" \"").Append(TextOf(go)).Append("\"\n");
			} else if (go.GetComponent<Toggle>() != null) {
				sb.Append(go.name).Append(go.GetComponent<Toggle>().isOn ? " [x]\n" : " [ ]\n");
			} else if (go.GetComponent<Slider>() != null) {
				sb.Append(go.name).Append(" [").Append(go.GetComponent<Slider>().value.ToString(CultureInfo.InvariantCulture)).Append("]\n");
			}
		}
		return sb.ToString();
	}

	static string TextOf(GameObject go) {
		// TMP text is checked first, then legacy Text, then an input field; newlines become " / "
		// so each item stays on one report line.
		string text = go.GetComponent<TMP_Text>()?.text ?? go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_InputField>()?.text;
		return text?.Replace("\n", " / ");
	}
}
