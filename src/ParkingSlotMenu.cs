/*
 * Keeps the parking slot menu's button availability in a static dictionary, so EnableButtons can
 * unlock every action without a menu instance. OnEnable repositions the menu through its parent's
 * Positioner and then copies each flag to its button's interactable state. The search button's
 * cooldown bar is filled through UpdateSearchBtnBar and shown or hidden separately.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ParkingSlotMenu: MonoBehaviour {
    public static ParkingSlotMenu Instance;

    public const string PLATES = "plates";
    public const string TIRES = "tires";
    public const string LIGHTS = "lights";
    public const string SEARCH = "search";
    public const string TICKET = "ticket";

    public GameObject meterButton;
    public Button platesButton;
	public Button tiresButton;
	public Button lightsButton;
	public Button searchButton;
	public Button ticketButton;
    public Image searchBtnCooldownBar;

    public static bool IsPSlotSearchBtnActive { get; set; }

    /// <summary>
    /// Only plates starts unlocked. Because the dictionary is static, changes outlive any single
    /// menu instance.
    /// </summary>
    public static Dictionary<string, bool> buttons = new Dictionary<string, bool> {
		{PLATES, true},
        {TIRES , false},
		{LIGHTS, false},
		{SEARCH, false},
		{TICKET, false}
	};

    private void Awake() 
    {
        // The most recently awakened menu becomes Instance.
        Instance = this;
    }

    private void Start() 
    {
        UpdateSearchBtnBar(0, 1);
    }

	public static void EnableButtons() 
    {
		buttons[ParkingSlotMenu.PLATES] = true;
		buttons[ParkingSlotMenu.TIRES] = true;
		buttons[ParkingSlotMenu.LIGHTS] = true;
ParkingSlotMenu.buttons[ParkingSlotMenu.SEARCH] = true;
		ParkingSlotMenu.buttons[ParkingSlotMenu.TICKET] = true;
	}

	void OnEnable() 
    {
        // Goes through Instance rather than this, so Awake must have set it before the menu is
        // enabled.
        Instance.gameObject.transform.parent.gameObject.GetComponent<Positioner>().SetCorrectPosition();
        platesButton.interactable = buttons[PLATES];
		tiresButton.interactable = buttons[TIRES];
		lightsButton.interactable = buttons[LIGHTS];
		searchButton.interactable = buttons[SEARCH];
		ticketButton.interactable = buttons[TICKET];
	}

    public void UpdateSearchBtnBar(float currentVal, float maxVal)
    {
        // The fill is the ratio of current to max, floored at 0. For example, 3 of 6 fills half,
        // and a negative ratio shows empty. Start passes 0 of 1, so the bar begins empty.
        searchBtnCooldownBar.fillAmount = Mathf.Max(0, (currentVal / maxVal));
    } 

    public void ShowSearchBtnBar()
    {
        searchBtnCooldownBar.enabled = true;
    }

    public void HideSearchBtnBar()
    {
        searchBtnCooldownBar.enabled = false;
    }
}
