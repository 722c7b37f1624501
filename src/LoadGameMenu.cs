/*
 * Builds a scrollable list of save buttons from the files in the profile's in-day saves folder
 * each time the menu is enabled, and lets a gamepad or remote move focus between cancel, accept
 * and the list. A LoadButton press puts its file into the static savePath and saveName. acceptBtn
 * then loads that file directly when it is the latest autosave, and otherwise only after a
 * confirmation window. Cancelling clears the list and the static selection. Each vertical move
 * through the list scrolls the viewport until the chosen button is inside the mask.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class LoadGameMenu : MonoBehaviour
{
	
	private static LoadGameMenu _instance;

	/// <summary>
	/// The setter logs an error when a second instance assigns itself but still replaces the stored
	/// one, so the last Awake wins.
	/// </summary>
	public static LoadGameMenu Instance
	{
		get { return _instance; }
		private set
		{
			if (_instance != null) Debug.LogError("[LoadGameMenu] Singleton already set");
			_instance = value;
		}
	}
	
	public GameObject loadGameScrollView;
	public Button cancelButton;
	public Button acceptButton;
	public GameObject scrollViewContent;
	public GameObject loadButtonPrefab;
	public ConfirmationWindow confirmationWindow;
	public Scrollbar verticalScrollbar;
	public GameObject logo;
	public GameObject blur_animated;

	/// <summary>
	/// Together with choosenButton, tracks which child of scrollViewContent has focus; -1 means
	/// focus is on cancel or accept instead.
	/// </summary>
	private bool loadButtonSelected;
	private int choosenButton = -1;
	/// <summary>
	/// Set once both axes are back inside the 0.05 dead zone and cleared after each move, so one
	/// push of the stick moves focus one step.
	/// </summary>
	private bool untouched = false;
	/// <summary>
	/// Carries the result of ProfileChooser.GetLang from prepareStatsText to prepareDateText for
	/// the same button.
	/// </summary>
	private string lastLang = string.Empty;
	public static string savePath = string.Empty;
	public static string saveName = string.Empty;
	
	
	private void Awake()
	{
		Instance = this;
		// Any scrollbar movement calls ValueChangeCheck, which restores the full alpha that Update
		// fades out.
		verticalScrollbar.onValueChanged.AddListener(delegate(float a) { ValueChangeCheck(); });
		gameObject.SetActive(false);
	}
	
	private void OnEnable()
	{
		loadGameScrollView.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
		if(logo != null) 
		{
			logo.SetActive(false);
			blur_animated.SetActive(false);
		}
		// Buttons are added on every enable, so the previous ones must already have been removed
		// with ClearContent, as cancelBtn does.
		SetLoadButtons();
	}

	private void OnDisable()
	{
		// blur_animated is toggled only together with logo, so it must be assigned whenever logo
		// is.
		if(logo != null) 
		{
			logo.SetActive(true);
			blur_animated.SetActive(true);
			// On tvOS and Android TV focus goes back to the main menu's rewind button so the
			// remote still has a selection.
			if(Game.isTvOS || Game.IsAndroidTV) MainMenu.Instance.rewindBtn.Select();
		}
		else if (Game.isTvOS || Game.IsAndroidTV) { if (MainMenu.Instance != null) MainMenu.Instance.rewindBtn.Select(); }
	}

	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Axes are divided by Time.timeScale and clamped to [-1,1]; a raw 0.03 at a time scale of
		// 0.5 becomes 0.06 and passes the 0.05 threshold.
		float horizontal = Mathf.Clamp(Input.GetAxis("Horizontal") / Time.timeScale, -1, 1);
		float vertical = Mathf.Clamp(Input.GetAxis("Vertical") / Time.timeScale, -1, 1);
		// Both scrollbar image colours lose alpha by the frame time, so once ValueChangeCheck sets
		// alpha to 1 the scrollbar fades out over about one second.
		Color temp = verticalScrollbar.image.color;
		temp = new Color(temp.r, temp.g, temp.b, temp.a - Time.deltaTime);
		Color temp2 = verticalScrollbar.GetComponent<Image>().color;
		temp2 = new Color(temp2.r, temp2.g, temp2.b, temp2.a - Time.deltaTime);
		verticalScrollbar.image.color = temp;
		verticalScrollbar.GetComponent<Image>().color = temp2;
	
		if(Mathf.Abs(horizontal) <= 0.05f && Mathf.Abs(vertical) <= 0.05f) untouched = true;
	
	
		// Navigation is ignored while the confirmation window's parent is active, and it needs the
		// stick released since the last move.
		if (confirmationWindow.transform.parent.gameObject.activeSelf == false && untouched)
		{	
			// Left focuses cancel and right focuses accept; both drop the list selection, so the
			// next vertical push starts from the first button.
			if (horizontal <= -0.05f)
			{
				cancelButton.Select();
				loadButtonSelected = false;
				choosenButton = -1;
				untouched = false;
			}
			if (horizontal >= 0.05f)
			{
				acceptButton.Select();
				loadButtonSelected = false;
				choosenButton = -1;
				untouched = false;
			}
			// Down moves to the next button and wraps with modulo: with 5 buttons and
			// choosenButton 4, (4+1)%5 selects child 0.
			if (vertical <= -0.05f)
			{
				if(loadButtonSelected == true)
				{
					scrollViewContent.transform.GetChild((choosenButton + 1) % scrollViewContent.transform.childCount).GetComponent<Button>().Select();
					loadButtonSelected = true;
					choosenButton = (choosenButton + 1) % scrollViewContent.transform.childCount;
					scrollViewPort(Vector2.down);
				}
				else
				{
					if (scrollViewContent.transform.childCount > 0)
					{
						scrollViewContent.transform.GetChild(0).GetComponent<Button>().Select();
						loadButtonSelected = true;
						choosenButton = 0;
						scrollViewPort(Vector2.down);
					}
				}
				
				untouched = false;
			}
			if (vertical >= 0.05f)
			{
				if(loadButtonSelected == true)
				{
					// Up from the first button wraps to the last; otherwise choosenButton is above
					// 0, so the modulo only subtracts one.
					if(choosenButton == 0)
					{
						scrollViewContent.transform.GetChild(scrollViewContent.transform.childCount - 1).GetComponent<Button>().Select();
						loadButtonSelected = true;
						choosenButton = scrollViewContent.transform.childCount - 1;
					}
					else 
					{	
						scrollViewContent.transform.GetChild((choosenButton - 1) % scrollViewContent.transform.childCount).GetComponent<Button>().Select();
					loadButtonSelected = true;
					choosenButton = (choosenButton - 1) % scrollViewContent.transform.childCount;
					}
					scrollViewPort(Vector2.up);
				}
				else
				{
					if (scrollViewContent.transform.childCount > 0)
					{
						scrollViewContent.transform.GetChild(0).GetComponent<Button>().Select();
						loadButtonSelected = true;
						choosenButton = 0;
						scrollViewPort(Vector2.up);
					}
				}
				untouched = false;
			}
		}
	}

	public void ValueChangeCheck()
	{
		Color temp = verticalScrollbar.image.color;
		temp = new Color(temp.r, temp.g, temp.b, 1f);
		Color temp2 = verticalScrollbar.GetComponent<Image>().color;
		temp2 = new Color(temp2.r, temp2.g, temp2.b, 1f);
		verticalScrollbar.image.color = temp;
		verticalScrollbar.GetComponent<Image>().color = temp2;
	}
	
	private void SetLoadButtons()
	{
		// Every file in the folder becomes a button; each must be readable by ReadDataFromAutoSave
		// and give the keys day, money, police, mafia and gang.
		string path = InGameSaveManager.profileInDaySavesPath;
		DirectoryInfo di = new DirectoryInfo(path);
		FileInfo[] autoSaves = di.GetFiles();
		foreach (var saveFile in autoSaves)
		{
			GameObject goButton = Instantiate(loadButtonPrefab);
			Dictionary<string, int> saveData = InGameSaveManager.ReadDataFromAutoSave(saveFile);
			goButton.GetComponent<LoadButton>().GameTimeText.text = prepareGameTimeText(saveFile, saveData);
			// prepareStatsText has to run before prepareDateText, because it sets lastLang, which
			// prepareDateText puts in front of the date and then clears.
			goButton.GetComponent<LoadButton>().StatsText.text = prepareStatsText(saveData);
			goButton.GetComponent<LoadButton>().DateText.text = prepareDateText(saveFile);
			goButton.GetComponent<LoadButton>().savePath = saveFile.FullName;
			goButton.GetComponent<LoadButton>().saveName = saveFile.Name;
            

            goButton.transform.SetParent(scrollViewContent.transform);

			
		}

        // The first button gets focus, so a controller user starts on the list.
        if (scrollViewContent.transform.childCount > 0)
		{
			scrollViewContent.transform.GetChild(0).GetComponent<Button>().Select();
			loadButtonSelected = true;
			choosenButton = 0;
        }
		
	}
	
	private string prepareGameTimeText(FileInfo saveFile, Dictionary<string, int> saveData)
	{
		// Hour and minute come from fixed positions in the file name, so the name needs at least
		// 23 characters; if characters 19 to 22 read 1430, the label shows 14:30 under the
		// localized day.
		return AutoLocalize.RemoveConstantSizesFromString(DaysHandler.DayInLanguage(saveData["day"]) + "\n" + saveFile.Name.Substring(19, 2) + ":" + saveFile.Name.Substring(21, 2));
	}

	private string prepareStatsText(Dictionary<string, int> saveData)
	{
		// The M_REWIND_MONEY string is used as a format with the money value as its only argument.
		string money = string.Format(Strings.GetCodeString("M_REWIND_MONEY"), saveData["money"]);
		string police = Strings.GetCodeString("M_DEBRIEF_POLICE_SHORT");
		string mafia = Strings.GetCodeString("M_DEBRIEF_MAFIA_SHORT");
		string gang = Strings.GetCodeString("M_DEBRIEF_GANG_SHORT");
		string callout = money + "\n" + police + saveData["police"] + " " + mafia + saveData["mafia"] + " " + gang + saveData["gang"];
		// GetLang receives the text before RemoveConstantSizesFromString strips it.
		lastLang = ProfileChooser.GetLang(callout);
		callout = AutoLocalize.RemoveConstantSizesFromString(callout);
		return callout;
	}

	private string prepareDateText(FileInfo saveFile)
	{
		// The time shown is the file's last write time, on the 24-hour clock.
		var result = lastLang + string.Format("{0:dd/MM/yy \nHH:mm:ss}", saveFile.LastWriteTime);
		// Cleared so the value cannot carry over to the next button's date.
		lastLang = string.Empty;
		return result;
	}

	

	public void cancelBtn()
	{
		// The in-game menu goes back to its top state only when the game is not in the main menu.
		MainMenu.Instance.ShowButtons();
		MainMenu.Instance.SetAdditionalObjects(true);
		ClearContent();
		gameObject.SetActive(false);
		if(Game.Instance.CurrentState != GameState.MainMenu) Menus.Instance.ChangeState(InGameMenuState.TopMenu);
		// Clearing the static selection stops a later acceptBtn from loading a file chosen before
		// cancelling.
		savePath = string.Empty;
		saveName = string.Empty;
	}

	public void acceptBtn()
	{
		if (savePath != string.Empty)
		{
			// Only the latest autosave loads straight away; any other save first asks through
			// M_LOADGAME_CONFIRMATION, with the accept and deny handlers attached each time.
			if(savePath != InGameSaveManager.GetLastAutoSave("NO").FullName)
			{
				confirmationWindow.Show("M_LOADGAME_CONFIRMATION",true,string.Empty);
				confirmationWindow.AddListener(ConfirmationWindow.ButtonType.Accept, ConfirmationAcceptHandler);
				confirmationWindow.AddListener(ConfirmationWindow.ButtonType.Cancel, ConfirmationDenyHandler);
			}
			else
			{
				ConfirmationAcceptHandler();
			}
		}	
	}

	public void ConfirmationAcceptHandler()
	{
		InGameSaveManager.SwitchGameOver(false);
		// From the main menu the main menu forces its load state and this menu hides; in game, the
		// level controller fades into the load instead.
		if(Game.Instance.CurrentState == GameState.MainMenu)
		{
			MainMenu.Instance.LoadForceChangeState();
			LoadGameMenu.Instance.gameObject.SetActive(false);
		}
		else
		{
			GameLevelController.Instance.LoadForceFade();
		}
	}
	public void ConfirmationDenyHandler()
	{
		confirmationWindow.Hide();
	}

	public void ClearContent()
	{
		// Each child is detached before Destroy because Destroy takes effect later in the frame;
		// without detaching, childCount would not fall and the loop would not end.
		while (scrollViewContent.transform.childCount > 0)
		{
			GameObject goChild = scrollViewContent.transform.GetChild(0).gameObject;
			scrollViewContent.transform.GetChild(0).SetParent(null);
			Destroy (goChild);
		}
	}

	/// <summary>
	/// Steps the Scrollbar found as the third child of the content's grandparent by 0.01 until the
	/// chosen button's position is inside the Mask rectangle; only the sign of vec.y picks the
	/// direction, and zero does nothing.
	/// </summary>
	public void scrollViewPort(Vector2 vec)
	{
		if(vec.y >0)
		{
			var mask = scrollViewContent.transform.parent.gameObject.GetComponent<Mask>();
			while(!RectTransformUtility.RectangleContainsScreenPoint(mask.rectTransform,scrollViewContent.transform.GetChild(choosenButton).GetComponent<RectTransform>().position))
			{
				// Near the top the value snaps to 1 instead of going past it, so 0.995 + 0.01
				// becomes 1; from exactly 1 it jumps to 0 and keeps stepping, which covers the
				// wrap from the first button to the last.
				if (scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value + 0.01f > 1f && scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value != 1f)
				{
					scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value = 1f;
				}
				else if (scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value == 1f)
				{
					scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value = 0f;
				}
				else
				{
					scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value = scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value + 0.01f;
				}
			}
		}
		else if(vec.y < 0)
		{
			var mask = scrollViewContent.transform.parent.gameObject.GetComponent<Mask>();
			while(!RectTransformUtility.RectangleContainsScreenPoint(mask.rectTransform,scrollViewContent.transform.GetChild(choosenButton).GetComponent<RectTransform>().position))
			{
				// Mirror of the upward case: 0.004 - 0.01 snaps to 0, and from exactly 0 it jumps
				// to 1, matching the wrap from the last button to the first.
				if (scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value - 0.01f < 0 && scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value != 0)
				{
					scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value = 0f;
				}
				else if (scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value == 0)
				{
					scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value = 1f;
				}
				else
				{
					scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value = scrollViewContent.transform.parent.parent.GetChild(2).GetComponent<Scrollbar>().value - 0.01f;
				}
			}
		}
	}
}
