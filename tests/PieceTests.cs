/*
 * Exercises single game components in isolation: each test builds only the objects a component
 * needs, runs frames and checks what the component did to positions, colours, selection, static
 * tables or the log. Go, Add and Sized make bare or sized objects, and Root builds the persistent
 * root and runs one frame. SpawnBubble, Meter, Marker and Mask assemble fuller fixtures.
 * Components are usually assembled on an inactive object and switched on last, so their activation
 * code sees every field already set. Defaults resets the static flags these tests change, both
 * before and after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BehaviorDesigner.Runtime;
using Com.LuisPedroFonseca.ProCamera2D;
using Newtonsoft.Json;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The in-game pieces, driven frame by frame by the engine stand-in.
public class PieceTests : EngineTest, IDisposable {
	public PieceTests() {
		Defaults();
	}

	/// <summary>
	/// The bare Dispose() call cannot bind to this explicit implementation, so it reaches the
	/// class's accessible Dispose member.
	/// </summary>
	void IDisposable.Dispose() {
		Defaults();
		Dispose();
	}

	/// <summary>
	/// Resets the static flags and paths these tests change, so TV mode, GUI colour and load
	/// selection never carry into another test.
	/// </summary>
	static void Defaults() {
		Game.IsAndroidTV = false;
		GUI.color = Color.white;
		LoadGameMenu.savePath = LoadGameMenu.saveName = string.Empty;
		Game.IsLoadGame = false;
	}

	static GameObject Go(string name, Transform parent = null) {
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent);
		return go;
	}

	static T Add<T>(string name, Transform parent = null) where T : Component {
		return Go(name, parent).AddComponent<T>();
	}

	// The persistent root after its first frame, when the main menu scene has replaced the rest.
	static void Root() {
		Scene.BuildPersistentRoot();
		EngineHost.RunFrame();
	}

	static GameObject Sized(GameObject go, float w, float h) {
		((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
		return go;
	}

	/// <summary>
	/// Rounds to whole units and formats the result as "x y", so positions compare as text without
	/// float noise.
	/// </summary>
	static string At(Vector3 v) {
		return Mathf.RoundToInt(v.x) + " " + Mathf.RoundToInt(v.y);
	}

	// The scene's camera (orthographic size 5.4 at 0,0) on 1920x1080, display scale 2: world x maps to
	// bubble units 50 * (x + 9.6), y to 50 * (y + 5.4); the bubble area is 960 x 540.
	static Bubble SpawnBubble(float width) {
		Root();
		// The pool named Bubbles is where the bubble returns when it closes.
		Go("Bubbles").AddComponent<SpawnPool>();
		GameObject go = Sized(Go("bubble", Go("canvas").transform), width, 80);
		// Built inactive, so the Bubble's activation code runs only after every tail and text
		// field is assigned.
		go.SetActive(false);
		Bubble b = go.AddComponent<Bubble>();
		// Each tail has a different height (10, 12, 14, 6, 8), so the offset in a placed bubble's
		// y shows which tail's size was used.
		b.tailBottom = Sized(Go("tailBottom", go.transform), 20, 10);
		b.tailBottomLeft = Sized(Go("tailBottomLeft", go.transform), 20, 12);
		b.tailBottomRight = Sized(Go("tailBottomRight", go.transform), 20, 14);
		b.tailLeft = Sized(Go("tailLeft", go.transform), 20, 6);
		b.tailRight = Sized(Go("tailRight", go.transform), 20, 8);
		b.text = Add<TextMeshProUGUI>("text", go.transform);
		b.option1Text = Add<TextMeshProUGUI>("text", Add<Button>("option1", go.transform).transform);
		b.option2Text = Add<TextMeshProUGUI>("text", Add<Button>("option2", go.transform).transform);
		go.SetActive(true);
		// Sent the way a spawn pool would after taking the bubble out.
		go.SendMessage("OnSpawned");
		return b;
	}

	static Transform Speaker() {
		Actor a = Add<Actor>("speaker");
		// The bubble is aimed one world unit above the speaker's position.
		a.bubbleAnchor = new Vector3(0, 1, 0);
		return a.transform;
	}

	// Shows the bubble over a speaker at world x, y; after a frame: its anchored position and the tails shown.
	static string Placed(Bubble b, Transform speaker, float x, float y, Bubble.Placement placement) {
		speaker.position = new Vector3(x, y, 0);
		b.Show(speaker, placement);
		EngineHost.RunFrame();
		// Names of the active children called tail*, in child order.
		IEnumerable<string> tails = Enumerable.Range(0, b.transform.childCount).Select(i => b.transform.GetChild(i).gameObject)
			.Where(g => g.name.StartsWith("tail") && g.activeSelf).Select(g => g.name);
		return At(((RectTransform)b.transform).anchoredPosition) + " " + string.Join(",", tails);
	}

	[Fact]
	public void BubbleFollowsSpeakerAndClosesBackToPool() {
		Bubble b = SpawnBubble(200);
		Assert.False(b.gameObject.activeSelf);
		// Before it is shown, the bubble sits inactive, a thousand units beyond the screen's right
		// edge.
		Assert.Equal(Screen.width + 1000, ((RectTransform)b.transform).anchoredPosition.x);
		Transform speaker = Speaker();
		Assert.Equal("480 330 tailBottom", Placed(b, speaker, 0, 0, Bubble.Placement.Bottom));
		Assert.True(b.Open);
		speaker.position = new Vector3(2, 1, 0);
		EngineHost.RunFrame();
		Assert.Equal("580 380", At(((RectTransform)b.transform).anchoredPosition));
		UnityEngine.Object.Destroy(speaker.gameObject);
		EngineHost.RunFrames(2);
		Assert.False(b.Open);
		Assert.False(b.gameObject.activeSelf);
		Assert.Same(PoolManager.Pools["Bubbles"].transform, b.transform.parent);
	}

	[Fact]
	public void BubbleFallsBackAtScreenEdgesAndStaysUnderTop() {
		Bubble b = SpawnBubble(200);
		Transform s = Speaker();
		// Side placements are offset by the crossed tail sizes (Bubble.cs Awake).
		Assert.Equal("854 320 tailRight", Placed(b, s, 9.6f, 0, Bubble.Placement.Bottom));
		Assert.Equal("108 320 tailLeft", Placed(b, s, -10, 0, Bubble.Placement.BottomRight));
		Assert.Equal("800 334 tailBottomRight", Placed(b, s, 8.4f, 0, Bubble.Placement.Bottom));
		Assert.Equal("160 332 tailBottomLeft", Placed(b, s, -8.4f, 0, Bubble.Placement.Bottom));
		Assert.Equal("800 330 tailBottom", Placed(b, s, 6.4f, 0, Bubble.Placement.BottomLeft));
		Assert.Equal("480 499 tailBottom", Placed(b, s, 0, 4.2f, Bubble.Placement.Bottom));
	}

	[Fact]
	public void BubbleTakesACornerThatFitsAndStaysCentredWithTheBottomTailWhenNoneDoes() {
		Bubble b = SpawnBubble(1000);
		Transform s = Speaker();
		Assert.Equal("480 330 tailBottom", Placed(b, s, 0, 0, Bubble.Placement.Bottom));
		((RectTransform)b.transform).sizeDelta = new Vector2(500, 80);
		Assert.Equal("470 332 tailBottomLeft", Placed(b, s, -5.2f, 0, Bubble.Placement.Bottom));
	}

	[Fact]
	public void BubbleOptionsTakeStyleColoursAndChoice() {
		Bubble b = SpawnBubble(200);
		b.Show(Speaker(), Bubble.Placement.Bottom);
		b.AddText("Papers, please.");
		b.Choice(2);
		b.AddOptions("Yes", "russian Da");
		Assert.Equal("Papers, please.", b.text.text);
		Assert.Equal(0, b.GetChoice());
		Assert.Equal(FontStyles.Bold, b.option1Text.fontStyle);
		Assert.Equal(FontStyles.Normal, b.option2Text.fontStyle);
		Assert.Equal(b.textNormal, b.option1Text.color);
		b.OptionEnter(2);
		Assert.Equal(b.textSelected, b.option2Text.color);
		Assert.Equal(b.textNormal, b.option1Text.color);
		b.OptionExit(2);
		Assert.Equal(b.textNormal, b.option2Text.color);
		Game.IsAndroidTV = true;
		b.OptionEnter(1);
		Assert.Equal(b.textNormal, b.option1Text.color);
		b.Choice(1);
		Assert.Equal(1, b.GetChoice());
	}

	[Fact]
	public void BubbleOptionIsSelectedUnderTheEmulatedCursorOnTv() {
		Bubble b = SpawnBubble(200);
		Game.IsAndroidTV = true;
		GameObject option = Sized(b.option1Text.transform.parent.gameObject, 100, 40);
		option.AddComponent<HighlightButtonFromEmulator>();
		b.Show(Speaker(), Bubble.Placement.Bottom);
		EngineHost.RunFrame();
		Transform cursor = MouseEmulatorScript.instance.cursor.transform;
		cursor.position = option.transform.position + new Vector3(60, 0, 0);
		EngineHost.RunFrame();
		Assert.NotSame(option, EventSystem.current.currentSelectedGameObject);
		cursor.position = option.transform.position + new Vector3(40, 15, 0);
		EngineHost.RunFrame();
		Assert.Same(option, EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void BubbleFxFadesAndMovesThenDestroysItself() {
		BubbleFX fx = Add<BubbleFX>("fx");
		fx.textComponent = Add<TextMeshProUGUI>("text", fx.transform);
		fx.movePosition = new Vector3(0, 50, 0);
		fx.fadeTime = 1;
		fx.transform.localPosition = new Vector3(10, 0, 0);
		fx.Init(Color.red, "+$5");
		Assert.Equal("+$5", fx.textComponent.text);
		EngineHost.RunFrames(24);
		Assert.Equal(0.5f, fx.textComponent.color.a, 3);
		Assert.Equal("10 25", At(fx.transform.localPosition));
		EngineHost.RunFrames(26);
		Assert.Equal(0f, fx.textComponent.color.a);
		Assert.Equal("10 50", At(fx.transform.localPosition));
		Assert.True(fx);
		EngineHost.RunSeconds(0.12f);
		Assert.False(fx.gameObject);
	}

	[Fact]
	public void ConfirmationWindowShowsStringAndHideDropsListeners() {
		Root();
		Strings.ChangeLanguage(Strings.CodeToLanguage("en"));
		ConfirmationWindow w = Menus.Instance.confirmationWindow;
		int accepted = 0;
		w.Show("M_RESTARTDAY_CONFIRMATION_NEW");
		w.AddListener(ConfirmationWindow.ButtonType.Accept, () => accepted++);
		Assert.True(w.transform.parent.gameObject.activeSelf);
		Assert.Equal("Restart the day? Progress of this day\nwill be lost.", w.textfield.text);
		Assert.True(w.cancelBtn.IsActive());
		Assert.False(w.RestartDay.gameObject.activeSelf);
		Scene.Run("click acceptBtn");
		Assert.Equal(1, accepted);
		w.Hide();
		Assert.False(w.transform.parent.gameObject.activeSelf);
		Assert.Equal("", w.textfield.text);
		w.Show();
		Scene.Run("click acceptBtn");
		Assert.Equal(1, accepted);
	}

	[Fact]
	public void ConfirmationWindowDayFormAndTvFocus() {
		Root();
		Game.IsAndroidTV = true;
		ConfirmationWindow w = Menus.Instance.confirmationWindow;
		int loads = 0;
		w.Show("M_CONTINUE_AFTER_DEAD", false);
		w.AddListener(ConfirmationWindow.ButtonType.LoadDay, () => loads++);
		Assert.False(w.acceptBtn.gameObject.activeSelf || w.cancelBtn.gameObject.activeSelf);
		Assert.True(w.RestartDay.gameObject.activeSelf);
		Assert.Same(w.RestartDay.gameObject, EventSystem.current.currentSelectedGameObject);
		Scene.Run("click LoadDay");
		Assert.Equal(1, loads);
		w.Hide();
		w.Show("M_RESTARTDAY_CONFIRMATION_NEW", true, "Restart Day");
		Assert.False(w.LoadDay.gameObject.activeSelf);
		Assert.Same(w.cancelBtn.gameObject, EventSystem.current.currentSelectedGameObject);
		w.Hide();
		Assert.Equal("topRestartBtn", EventSystem.current.currentSelectedGameObject.name);
	}

	[Fact]
	public void CustomCursorChangesOnlyOnTv() {
		Root();
		MouseEmulatorScript emulator = MouseEmulatorScript.instance;
		CustomCursor c = CustomCursor.Instance;
		c.SetDefaultCursor(CustomCursor.Cursors.Busy);
		Assert.Null(Cursor.texture);
		Assert.Null(emulator.cursor.sprite);
		Game.IsAndroidTV = true;
		c.SetLocalCursor(CustomCursor.Cursors.Arrest);
		Assert.Same(c.arrestTexture, Cursor.texture);
		Assert.Equal("Arrest", emulator.cursor.sprite.name);
		c.RestoreDefaultCursor();
		Assert.Same(c.clockTexture, Cursor.texture);
		Assert.Equal(new Vector2(11, 11), Cursor.hotspot);
		Assert.Equal("Clock", emulator.cursor.sprite.name);
		Assert.Equal(new Vector2(11, 11), emulator.hotspot);
	}

	/// <summary>
	/// Twelve child images, value0 to value11; Shown lists the indexes of the active ones.
	/// </summary>
	static ParkingMeterDisplay Meter(float paidTimer) {
		ParkingMeterDisplay meter = Add<ParkingMeterDisplay>("meter");
		meter.slot = Add<ParkingSlot>("slot");
		meter.slot.paidTimer = paidTimer;
		meter.values = Enumerable.Range(0, 12).Select(i => Go("value" + i, meter.transform)).ToArray();
		return meter;
	}

	static string Shown(ParkingMeterDisplay meter) {
		return string.Join(",", Enumerable.Range(0, 12).Where(i => meter.values[i].activeSelf));
	}

	/// <summary>
	/// One digit per button, 1 when interactable, in the order plates, tires, lights, search,
	/// ticket.
	/// </summary>
	static string Interactable(ParkingSlotMenu m) {
		return string.Join(",", new[] { m.platesButton, m.tiresButton, m.lightsButton, m.searchButton, m.ticketButton }.Select(b => b.interactable ? 1 : 0));
	}

	[Fact]
	public void ParkingSlotMenuFollowsTheSharedTableAndFillsTheCooldownBar() {
		Root();
		Game.Instance.PC.transform.position = new Vector3(1, 2, 0);
		ParkingSlotMenu.buttons = new Dictionary<string, bool> { { "plates", true }, { "tires", false }, { "lights", false }, { "search", false }, { "ticket", false } };
		GameObject holder = Go("slotMenuHolder");
		holder.AddComponent<Positioner>();
		GameObject go = Go("slotMenu", holder.transform);
		go.SetActive(false);
		ParkingSlotMenu m = go.AddComponent<ParkingSlotMenu>();
		m.platesButton = Add<Button>("plates", go.transform);
		m.tiresButton = Add<Button>("tires", go.transform);
		m.lightsButton = Add<Button>("lights", go.transform);
		m.searchButton = Add<Button>("search", go.transform);
		m.ticketButton = Add<Button>("ticket", go.transform);
		m.searchBtnCooldownBar = Add<Image>("bar", go.transform);
		go.SetActive(true);
		Assert.Equal("1060 740", At(holder.transform.position));
		Assert.Equal("1,0,0,0,0", Interactable(m));
		EngineHost.RunFrame();
		Assert.Equal(0f, m.searchBtnCooldownBar.fillAmount);
		m.UpdateSearchBtnBar(3, 4);
		Assert.Equal(0.75f, m.searchBtnCooldownBar.fillAmount);
		m.UpdateSearchBtnBar(-1, 4);
		Assert.Equal(0f, m.searchBtnCooldownBar.fillAmount);
		m.HideSearchBtnBar();
		Assert.False(m.searchBtnCooldownBar.enabled);
		m.ShowSearchBtnBar();
		Assert.True(m.searchBtnCooldownBar.enabled);
		ParkingSlotMenu.EnableButtons();
		go.SetActive(false);
		go.SetActive(true);
		Assert.Equal("1,1,1,1,1", Interactable(m));
	}

	[Fact]
	public void ParkingMeterShowsTheImageOfEachBand() {
		Root();
		ParkingMeterDisplay meter = Meter(0);
		string shown = "";
		foreach (int left in new[] { 90, 89, 45, 44, 28, 27, 23, 22, 18, 17, 13, 12, 8, 7, 4, 3, 2, 1, 0, -1 }) {
			meter.slot.paidTimer = Game.Instance.GameTimeToSave + left;
			EngineHost.RunFrame();
			shown += Shown(meter) + ";";
		}
		Assert.Equal("11;10;10;9;9;8;8;7;7;6;6;5;5;4;4;3;2;1;0;;", shown);
	}

	/// <summary>
	/// Records each GameOver call instead of ending anything, so the number of results shows how
	/// often the timer fired.
	/// </summary>
	class TimedGame : MiniGame {
		public List<ResultType> results = new List<ResultType>();

		public override void GameOver(ResultType type) {
			results.Add(type);
		}
	}

	[Fact]
	public void MiniGameTimesUpOnceAndUntimedNeverEnds() {
		TimedGame timed = Add<TimedGame>("timed");
		TimedGame untimed = Add<TimedGame>("untimed");
		timed.Init(1, 1f);
		untimed.Init(1);
		Assert.True(timed.GetComponent<Canvas>().overrideSorting);
		Assert.Equal(49, timed.GetComponent<Canvas>().sortingOrder);
		Assert.NotNull(timed.GetComponent<GraphicRaycaster>());
		EngineHost.RunSeconds(1f);
		Assert.Empty(timed.results);
		EngineHost.RunSeconds(1f);
		Assert.Equal(new[] { MiniGame.ResultType.TimeIsUp }, timed.results);
		EngineHost.RunSeconds(5f);
		Assert.Single(timed.results);
		Assert.Empty(untimed.results);
	}

	/// <summary>
	/// Marker object under the npc, sent OnSpawned as if taken from a pool.
	/// </summary>
	static NPCMarker Marker(Transform npc, bool story) {
		GameObject go = Go(story ? "storyMarker" : "marker", npc);
		go.AddComponent<SpriteRenderer>();
		NPCMarker marker = go.AddComponent<NPCMarker>();
		marker.storyMarker = story;
		go.SendMessage("OnSpawned");
		return marker;
	}

	[Fact]
	public void NpcMarkerBlinksAndIsListedWhileSpawned() {
		NPCMarker.storyMarkers.Clear();
		SpawnPool pool = Add<SpawnPool>("Markers");
		Transform npc = Go("npc").transform;
		NPCMarker story = Marker(npc, true);
		Marker(npc, false);
		Assert.Equal(new[] { story.transform }, NPCMarker.storyMarkers);
		EngineHost.RunFrame();
		Assert.Equal(1f, story.GetComponent<SpriteRenderer>().color.a, 3);
		EngineHost.RunFrames(26);
		Assert.True(story.GetComponent<SpriteRenderer>().color.a < 0.01f);
		pool.Despawn(story.transform);
		Assert.Empty(NPCMarker.storyMarkers);
		Assert.Same(pool.transform, story.transform.parent);
		Assert.False(story.gameObject.activeSelf);
	}

	// An image at screen 500,500 whose sprite's texture is opaque only in its columns below 20 and its last column.
	static RaycastMask Mask(Image.Type type, float w, float h, int size, bool readable = true) {
		GameObject go = Sized(Go("mask"), w, h);
		go.transform.position = new Vector3(500, 500, 0);
		Image image = go.AddComponent<Image>();
		image.type = type;
		// Pixel i lies in column i % size; alpha is 1 for columns 0 to 19 and for the last column,
		// and 0 elsewhere.
		Color[] pixels = Enumerable.Range(0, size * size).Select(i => new Color(1, 1, 1, i % size < 20 || i % size == size - 1 ? 1 : 0)).ToArray();
		// The 10-pixel border on each side matters for the sliced image.
		image.sprite = new Sprite { texture = new Texture2D(size, size, pixels, readable), textureRect = new Rect(0, 0, size, size), border = new Vector4(10, 10, 10, 10) };
		RaycastMask mask = go.AddComponent<RaycastMask>();
		EngineHost.RunFrame();
		return mask;
	}

	[Fact]
	public void RaycastMaskCountsOnlyOpaquePixelsOfASimpleImage() {
		RaycastMask mask = Mask(Image.Type.Simple, 100, 100, 50);
		Assert.True(mask.IsRaycastLocationValid(new Vector2(489, 500), null));
		Assert.False(mask.IsRaycastLocationValid(new Vector2(490, 500), null));
	}

	[Fact]
	public void RaycastMaskMapsSlicedBordersAndDropsItselfOnUnreadableTexture() {
		RaycastMask sliced = Mask(Image.Type.Sliced, 300, 100, 30);
		Assert.True(sliced.IsRaycastLocationValid(new Vector2(600, 500), null));
		Assert.False(sliced.IsRaycastLocationValid(new Vector2(645, 500), null));
		Assert.True(sliced.IsRaycastLocationValid(new Vector2(649, 500), null));
		RaycastMask unreadable = Mask(Image.Type.Simple, 100, 100, 50, false);
		Assert.False(unreadable.IsRaycastLocationValid(new Vector2(460, 500), null));
		Assert.Contains("[Error] Mask texture not readable", Log.ToString());
		EngineHost.RunFrame();
		Assert.Null(unreadable.GetComponent<RaycastMask>());
	}

	[Fact]
	public void RedirectMoveSkipsTheHiddenLanguageRowInGameAndBackRestoresIt() {
		Scene.RegisterScenes();
		Root();
		Game.Instance.CurrentState = GameState.Briefing;
		Menus.Instance.OptionsBtnHandler();
		EngineHost.RunFrame();
		OptionsMenu om = Menus.Instance.optionsMenu.GetComponent<OptionsMenu>();
		Assert.Same(om.resolutionUpBtn, om.conversationUpBtn.navigation.selectOnUp);
		Scene.Run("click backBtn");
		Assert.Same(om.languageUpBtn, om.conversationUpBtn.navigation.selectOnUp);
	}

	[Fact]
	public void RedirectMoveReplacesOnlySetInactiveTargets() {
		Button up = Add<Button>("up"), down = Add<Button>("down"), right = Add<Button>("right");
		Button fallback = Add<Button>("fallback");
		Button b = Add<Button>("button");
		b.gameObject.SetActive(false);
		b.navigation = new Navigation { selectOnUp = up, selectOnDown = down, selectOnRight = right };
		RedirectMove r = b.gameObject.AddComponent<RedirectMove>();
		r.upSelectable = r.downSelectable = r.leftSelectable = r.rightSelectable = fallback;
		b.gameObject.SetActive(true);
		up.gameObject.SetActive(false);
		right.enabled = false;
		OptionsMenu.CheckButtonEnabled();
		Assert.Same(fallback, b.navigation.selectOnUp);
		Assert.Same(down, b.navigation.selectOnDown);
		Assert.Null(b.navigation.selectOnLeft);
		Assert.Same(fallback, b.navigation.selectOnRight);
		OptionsMenu.ResetButtonsNavigation();
		Assert.Same(up, b.navigation.selectOnUp);
		Assert.Same(right, b.navigation.selectOnRight);
		UnityEngine.Object.Destroy(b.gameObject);
		EngineHost.RunFrame();
		OptionsMenu.CheckButtonEnabled?.Invoke();
		Assert.Same(up, b.navigation.selectOnUp);
	}

	[Fact]
	public void ScreenFittingFollowsAspectAndCamera() {
		Root();
		Game.Instance.gameCamera.gameObject.AddComponent<ProCamera2D>();
		TextMeshProUGUI label = Add<TextMeshProUGUI>("label");
		label.gameObject.AddComponent<CopyFontSize>();
		Precinct_Scaler precinct = Add<Precinct_Scaler>("precinct");
		Screen.height = 1200;
		EngineHost.RunFrame();
		Assert.True(label.enableAutoSizing);
		Assert.Equal("21 36", label.fontSizeMin + " " + label.fontSizeMax);
		Assert.Equal(0.9f, precinct.transform.localScale.x, 3);
		Screen.width = 1024;
		Screen.height = 768;
		label.text = "<font=ja>";
		EngineHost.RunFrame();
		Assert.False(label.enableAutoSizing);
		Assert.Equal(12.6f, label.fontSize, 3);
		Assert.Equal(0.75f, precinct.transform.localScale.y, 3);
		Screen.width = 1920;
		Screen.height = 1080;
		label.text = "";
		EngineHost.RunFrame();
		Assert.Equal(36f, label.fontSize);

		InteriorPositioner interior = Add<InteriorPositioner>("interior");
		interior.moveUp = 1;
		interior.transform.position = new Vector3(30, 4, 2);
		Autosort sort = Add<Autosort>("sprite", interior.transform);
		sort.enabled = false;
		sort.doNotUpdate = true;
		EngineHost.RunFrame();
		interior.OnShowInterior();
		Assert.Equal(new Vector3(0, 1, 0), interior.transform.position);
		Assert.True(sort.enabled && !sort.doNotUpdate);
		Assert.False(ProCamera2D.Instance.FollowHorizontal || ProCamera2D.Instance.FollowVertical);
		interior.OnHideInterior();
		Assert.Equal(new Vector3(30, 4, 2), interior.transform.position);
		Assert.True(ProCamera2D.Instance.FollowHorizontal && ProCamera2D.Instance.FollowVertical);
	}

	[Fact]
	public void MenuDecorationsFollowMenuStateAndPlatform() {
		typeof(MoveLogo).GetField("afterInitialize", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(MainMenu).GetField("StartApp", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Scene.RegisterScenes();
		Root();
		GameObject desktop = Go("desktopOnly");
		desktop.SetActive(false);
		desktop.AddComponent<PlatformSpecific>().standalone = true;
		desktop.SetActive(true);
		Assert.False(desktop.activeSelf);
		EngineHost.RunFrames(2);
		MoveLogo initial = Scene.Find<MoveLogo>("initialLogo"), title = Scene.Find<MoveLogo>("titleLogo");
		Assert.True(initial.Blur.enabled && initial.Logo.enabled);
		Assert.False(title.Blur.enabled || title.Logo.enabled);
		EngineHost.RunSeconds(3);
		Input.PressMouseButton(0);
		EngineHost.RunFrames(3);
		Assert.Equal(MainMenuStates.ShowMenu, MainMenu.Instance.GetCurrentState());
		Assert.Null(MainMenu.Instance.continueBtn.GetComponent<MenuButtonsColorBank>());
		Assert.False(initial.Blur.enabled || initial.Logo.enabled);
		Assert.True(title.Blur.enabled && title.Logo.enabled);

		Scene.Run("click slot2Button");
		TVsButtonsHighlight[] slots = new[] { "slot1Button", "slot2Button" }.Select(n => Scene.Find<TVsButtonsHighlight>(n)).ToArray();
		Assert.Same(slots[1].selectedSprite, slots[1].GetComponent<Button>().image.sprite);
		Assert.Same(slots[0].defaultSprite, slots[0].GetComponent<Button>().image.sprite);
		slots[1].TVsSelectButton(0);
		EngineHost.RunFrame();
		Assert.Same(slots[0].selectedSprite, slots[0].GetComponent<Button>().image.sprite);
		Assert.Same(slots[1].defaultSprite, slots[1].GetComponent<Button>().image.sprite);

		Game.IsAndroidTV = true;
		Button tvButton = Add<Button>("tvButton");
		MenuButtonsColorBank bank = tvButton.gameObject.AddComponent<MenuButtonsColorBank>();
		EngineHost.RunFrame();
		Assert.True(bank);
		Assert.Equal(tvButton.colors.disabledColor, bank.getDisabledColor());
	}

	[Fact]
	public void StateButtonsFollowPlayerSavesAndPicks() {
		Root();
		BusyCheck busy = Add<BusyCheck>("ticketBtn");
		busy.button = busy.gameObject.AddComponent<Button>();
		Game.Instance.PC.NotBusy = false;
		EngineHost.RunFrame();
		Assert.False(busy.button.interactable);
		Game.Instance.PC.NotBusy = true;
		EngineHost.RunFrame();
		Assert.True(busy.button.interactable);

		// The folder is new and empty here, so the load-on-demand button starts off.
		InGameSaveManager.profileInDaySavesPath = Directory.CreateDirectory(Path.Combine(DataPath, "InDay")).FullName;
		Button loadOnDemand = Add<Button>("loadOnDemand");
		loadOnDemand.gameObject.AddComponent<LoadOnDemandButtonScript>();
		EngineHost.RunFrame();
		Assert.False(loadOnDemand.interactable);
		File.WriteAllText(Path.Combine(InGameSaveManager.profileInDaySavesPath, "save.json"), "{}");
		EngineHost.RunFrame();
		Assert.True(loadOnDemand.interactable);

		LoadButton load = Add<LoadButton>("loadButton");
		load.savePath = "/saves/InDaySave_03_0930.json";
		load.saveName = "InDaySave_03_0930.json";
		load.transform.localScale = new Vector3(2, 2, 2);
		EngineHost.RunFrame();
		Assert.Equal(Vector3.one, load.transform.localScale);
		load.onButtonPress();
		Assert.Equal(load.savePath, LoadGameMenu.savePath);
		Assert.Equal(load.saveName, LoadGameMenu.saveName);

		RewindTimeDay day = Menus.Instance.rewindTimeMenu.days[2];
		day.index = 5;
		day.GetComponent<Button>().onClick.Invoke();
		Assert.Equal(5, Game.Instance.dayToLoad);
		Assert.True(Game.IsLoadGame);
		Assert.Equal(GameState.Briefing, Game.Instance.CurrentState);

		// The list is private, so it is read by reflection.
		List<OverlayElement> overlays = (List<OverlayElement>)typeof(Game).GetField("overlayElements", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Instance);
		OverlayElement overlay = Add<OverlayElement>("overlay");
		Assert.Contains(overlay, overlays);
		overlay.gameObject.SetActive(false);
		Assert.DoesNotContain(overlay, overlays);
	}

	[Fact]
	public void DebugAidsToggleShareTheTreeAndSerialise() {
		Add<SaveOnGuiDebug>("saveOnGuiDebug");
		GUI.color = Color.white;
		Input.PressKey(KeyCode.V);
		EngineHost.RunFrame();
		Input.ReleaseKey(KeyCode.V);
		Assert.Equal(Color.red, GUI.color);
		GUI.color = Color.white;
		Input.PressKey(KeyCode.V);
		EngineHost.RunFrame();
		Input.ReleaseKey(KeyCode.V);
		Input.SetTouches(new Touch(), new Touch());
		EngineHost.RunFrame();
		Assert.Equal(Color.white, GUI.color);
		Input.SetTouches(new Touch(), new Touch(), new Touch());
		EngineHost.RunFrame();
		Assert.Equal(Color.red, GUI.color);

		ExternalBehaviorTree tree = new ExternalBehaviorTree();
		Add<PerfectTree>("tree1");
		Add<PerfectTree>("tree2").perfectTree = tree;
		Assert.Same(tree, PerfectTree.Me.perfectTree);

		// The JSON round trip keeps the enum type and a negative value.
		StatsChange change = JsonConvert.DeserializeObject<StatsChange>(JsonConvert.SerializeObject(new StatsChange { statsType = StatsChange.StatChangeType.Mafia, statsChangeValue = -3 }));
		Assert.Equal(StatsChange.StatChangeType.Mafia, change.statsType);
		Assert.Equal(-3, change.statsChangeValue);
		DebriefComment comment = new DebriefComment { text = "Well done." };
		comment.statChanges[StatsChange.StatChangeType.Police] = 2;
		comment = JsonConvert.DeserializeObject<DebriefComment>(JsonConvert.SerializeObject(comment));
		Assert.Equal("Well done.", comment.text);
		Assert.Equal(2, comment.statChanges[StatsChange.StatChangeType.Police]);
		StatsUI ui = JsonConvert.DeserializeObject<StatsUI>(JsonConvert.SerializeObject(new StatsUI { type = StatsChange.StatChangeType.Gang }));
		Assert.Equal(StatsChange.StatChangeType.Gang, ui.type);
	}
}
