using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using System;
using System.Linq;
using UnityEngine.Analytics;

public class OptionsMenu : MonoBehaviour {

    public static System.Action CheckButtonEnabled;
    public static System.Action ResetButtonsNavigation;
    public static int currentLanguageIndex = 2;

    #region fields
    public Menus menus;

    public Toggle windowedToggle;
    public Button applyBtn, creditsBtn, backBtn;
    public Slider slider;
    public Button volBtnUp, volBtnDown;
    public Button resolutionUpBtn, resolutionDownBtn;
    public TMPro.TextMeshProUGUI resolutionText, windowedText, volumeText, volumeValueText;
    public Button languageUpBtn, languageDownBtn;
    public Button conversationUpBtn, conversationDownBtn;
    public Button ReplayKitUpBtn, ReplayKitDownBtn;
    public TMPro.TextMeshProUGUI languageText, conversationText, replayKitText;
    public CanvasGroup languageCanvasGroup;
    public CanvasGroup languageCanvasGroup2;
    public GameObject[] objectsToHide;
    public GameObject[] IOSSpecific;
    public GameObject RestorePurchaseBtnGO;

    bool initReplayKit = false;
    int initLanguageIndex;
    int currentResolutionIndex = 0;
    int currentConversationIndex = 0;
    int initConversationIndex = 0;
    int currentConversationValue = 0;
    List<Resolution> resolutions;
    string currentLanguageValue = string.Empty;
    bool anyChanges = false;
    float sliderValue;
    float initVolumeValue;
    int lastResolutionIndex;
    bool isWindowed;
    bool checkLate;

    public bool AnyChanges {
        get {
            return anyChanges;
        }
        set {
            anyChanges = value;
        }
    }

    class ResolutionValue {

        public int width, height;

        public ResolutionValue(int width, int height) {
            this.width = width;
            this.height = height;
        }
    }
    float volumeVal;
    #endregion

    #region MonoBehaviour
    void Start() {
        Init();
    }

    #endregion
    public void Init() {
        RemoveListeners();
        AddListeners();

        resolutions = new List<Resolution>(Screen.resolutions);
        for(int i = resolutions.Count - 1; i >= 0; i--) {
            Resolution res = resolutions[i];
#if UNITY_TVOS
            if(res.width < 1920)
#else
            if(res.width < 1280) 
#endif
            {
                resolutions.RemoveAt(i);
            }
        }
        for(int i = 0; i < resolutions.Count; i++) {
            if(resolutions[i].width == Screen.width) {
                if(resolutions[i].height == Screen.height) {
                    currentResolutionIndex = i;
                    break;
                }
            }
        }

        initReplayKit = false;
        foreach (var item in IOSSpecific) {
            item.SetActive(false);
        }

        RestorePurchaseBtnGO.SetActive(false);

        if (replayKitText != null) {
            replayKitText.text = initReplayKit ? Strings.GetString("ON_STRING") : Strings.GetString("OFF_STRING");
        }

        UpdateResolutionText(currentResolutionIndex);
        windowedToggle.isOn = !Screen.fullScreen;
        InitVolumeSlider();
        InitConversationSpeedText();
        UpdateInitSettings();

        AnyChanges = false;

        if (Game.isTvOS || Game.IsAndroidTV) {
            applyBtn.Select();
        }

        if (ResetButtonsNavigation != null)
        {
            ResetButtonsNavigation();
        }

        if (CheckButtonEnabled != null)
        {
            CheckButtonEnabled();
        }
    }
    void LateUpdate()
    {
        if (checkLate)
        {
            if (ResetButtonsNavigation != null)
            {
                ResetButtonsNavigation();
            }

            if (CheckButtonEnabled != null)
            {
                CheckButtonEnabled();
            }
            checkLate = false;
        }
    }
    void OnEnable() {
        AnyChanges = false;
        checkLate = true;

        InitVolumeSlider();
        InitLanguageText();
        InitConversationSpeedText();

        UpdateLanguageText(currentLanguageIndex);
        UpdateConversationText(currentConversationIndex);

        volumeText.text = Strings.GetCodeString("M_OPTIONS_AUDIO");
        windowedText.text = Strings.GetCodeString("M_OPTIONS_WINDOWED");
        UpdateInitSettings();
        UpdateResolutionText(currentResolutionIndex);

        if(Game.Instance.sceneManager.GetCurrentState() == GameState.MainMenu) {
            ShowLanguageOptions();
            if(this.GetComponent<PlatformSpecific>() != null && this.GetComponent<PlatformSpecific>().mobile) {
                ShowMobileLangAndButtons();
            }
        }
        else {
            HideLanguageOptions();
            if(this.GetComponent<PlatformSpecific>() != null && this.GetComponent<PlatformSpecific>().mobile) {
                HideMobileLangAndButtons();
            }
        }

        initReplayKit = false;
        if (replayKitText != null) {
            replayKitText.text = initReplayKit ? Strings.GetString("ON_STRING") : Strings.GetString("OFF_STRING");
        }

        Analytics.CustomEvent("Options Opened");
    }

    void ShowLanguageOptions() {
        languageUpBtn.enabled = true;
        languageDownBtn.enabled = true;
        languageCanvasGroup.alpha = 1f;
    }
    void HideLanguageOptions() {
        languageUpBtn.enabled = false;
        languageDownBtn.enabled = false;
        languageCanvasGroup.alpha = 0.3f;        
    }
    void ShowMobileLangAndButtons() {
        foreach(var gameObject in objectsToHide) {
            if(gameObject == null) {
                continue;    // go to the next game object
            }
            if(gameObject.name.Contains("Restore Purchase")) {
                continue;       // go to the next game object without executing the following code
            }
            gameObject.SetActive(true);
        }
    }
    void HideMobileLangAndButtons() {
        foreach (var gameObject in objectsToHide) {
            if (gameObject == null) {
                continue;    // go to the next game object
            }

            if (gameObject.name.Contains("Restore Purchase")) {
                continue;       // go to the next game object without executing the following code
            }

            gameObject.SetActive(false);
        }
    }

    void AddListeners() {
        slider.onValueChanged.AddListener(SliderHandler);
        windowedToggle.onValueChanged.AddListener(WindowedToggleHandler);
        applyBtn.onClick.AddListener(ApplyBtnHandler);
        backBtn.onClick.AddListener(CancelBtnHandler);

        resolutionUpBtn.onClick.AddListener(ResolutionUpBtnHandler);
        resolutionDownBtn.onClick.AddListener(ResolutionDownBtnHandler);

        languageUpBtn.onClick.AddListener(LanguageUpBtnHandler);
        languageDownBtn.onClick.AddListener(LanguageDownBtnHandler);

        ReplayKitUpBtn.onClick.AddListener(ReplayKitSwitch);
        ReplayKitDownBtn.onClick.AddListener(ReplayKitSwitch);

        conversationUpBtn.onClick.AddListener(ConversationUpBtnHandler);
        conversationDownBtn.onClick.AddListener(ConversationDownBtnHandler);

#if !UNITY_TVOS
        if(volBtnUp != null && volBtnDown != null) {
            volBtnUp.onClick.AddListener(volBtnUpHandler);
            volBtnDown.onClick.AddListener(volBtnDownHandler);
        }
#endif
    }

    void ReplayKitSwitch() {

    }

    void RemoveListeners() {
        slider.onValueChanged.RemoveListener(SliderHandler);
        windowedToggle.onValueChanged.RemoveListener(WindowedToggleHandler);
        applyBtn.onClick.RemoveListener(ApplyBtnHandler);
        backBtn.onClick.RemoveListener(CancelBtnHandler);

        resolutionUpBtn.onClick.RemoveListener(ResolutionUpBtnHandler);
        resolutionDownBtn.onClick.RemoveListener(ResolutionDownBtnHandler);

        languageUpBtn.onClick.RemoveListener(LanguageUpBtnHandler);
        languageDownBtn.onClick.RemoveListener(LanguageDownBtnHandler);

        if (ReplayKitUpBtn != null && ReplayKitDownBtn != null) {
            ReplayKitUpBtn.onClick.RemoveListener(ReplayKitSwitch);
            ReplayKitDownBtn.onClick.RemoveListener(ReplayKitSwitch);
        }

        conversationUpBtn.onClick.RemoveListener(ConversationUpBtnHandler);
        conversationDownBtn.onClick.RemoveListener(ConversationDownBtnHandler);

#if !UNITY_TVOS
        if(volBtnUp != null && volBtnDown != null) {
            volBtnUp.onClick.RemoveListener(volBtnUpHandler);
            volBtnDown.onClick.RemoveListener(volBtnDownHandler);
        }
#endif
    }

    void ConversationDownBtnHandler() {
        UpdateConversationText(--currentConversationIndex);
        AnyChanges = true;
    }

    void ConversationUpBtnHandler() {
        UpdateConversationText(++currentConversationIndex);
        AnyChanges = true;
    }

    void LanguageDownBtnHandler() {
        UpdateLanguageText(--currentLanguageIndex);
        AnyChanges = true;
    }

    void LanguageUpBtnHandler() {
        UpdateLanguageText(++currentLanguageIndex);
        AnyChanges = true;
    }

    void ResolutionUpBtnHandler() {
        UpdateResolutionText(++currentResolutionIndex);
        AnyChanges = true;
    }

    void ResolutionDownBtnHandler() {
        UpdateResolutionText(--currentResolutionIndex);
        AnyChanges = true;
    }

    void InitVolumeSlider() {
        if(PlayerPrefs.HasKey("volume")) {
            volumeVal = PlayerPrefs.GetFloat("volume");
        }
        else {
            volumeVal = 100f;
        }
        if(volumeValueText != null) {
            volumeValueText.text = (volumeVal / 10).ToString();
        }
        slider.SetValueWithoutNotify(volumeVal);
        initVolumeValue = volumeVal;
        PlayerPrefs.SetFloat("volume", volumeVal);
        AkSoundEngine.SetRTPCValue("MasterVolume", volumeVal);
    }

    void InitLanguageText() {
        if(GameSettings.Languages == null) {
            return;
        }

        string localeToLoad = string.Empty;

        if(PlayerPrefs.HasKey("localeID")) {
            localeToLoad = PlayerPrefs.GetString("localeID");
        }
        else {
            localeToLoad = GameSettings.LocaleID;
        }

        // use the default language if the user is playing the game from the editor
        if(GameSettings.LocaleID == "dev") {
            localeToLoad = "en-us";
        }

        // find the index value of the language being loaded so that the option menu can display it
        for(int i = 0; i < GameSettings.Languages.Values.Count; i++) {
            if(GameSettings.Languages.Values.ElementAt(i) == localeToLoad) {
                currentLanguageIndex = i;
                initLanguageIndex = i;

                PlayerPrefs.SetString("localeID", localeToLoad);
                break;
            }
        }
    }


    void InitConversationSpeedText() {

        if(PlayerPrefs.HasKey("conversationSpeed")) {
            currentConversationValue = PlayerPrefs.GetInt("conversationSpeed");
        }
        else {
            currentConversationValue = 100;
        }
        Conversations.conversationSpeedValue = currentConversationValue;

        if (GameSettings.ConversationSpeed == null) {
            return;
        }

        // use the default conversation value if the user is playing the game from the editor
        if (GameSettings.LocaleID == "dev") {
            currentConversationValue = 100;
        }

        for (int i = 0; i < GameSettings.ConversationSpeed.Count; i++) {
            if (GameSettings.ConversationSpeed[i] == currentConversationValue) {
                currentConversationIndex = i;
                initConversationIndex = i;

                PlayerPrefs.SetInt("conversationSpeed", currentConversationValue);
                Conversations.conversationSpeedValue = currentConversationValue;
                break;
            }
        }
    }

    void UpdateLanguageText(int index) {
        if ((GameSettings.Languages == null) || (GameSettings.Languages.Count == 0)) {
            return;
        }

        currentLanguageIndex = Mathf.Clamp(index, 0, GameSettings.Languages.Count - 1);
        currentLanguageValue = GameSettings.Languages.Values.ElementAt(currentLanguageIndex);

        string languageText = GameSettings.Languages.Keys.ElementAt(currentLanguageIndex);
        if(languageText.Contains("Русский")) {
            languageText = languageText.Replace("Русский", "<font=russian>Русский");
        }

        this.languageText.text = languageText;
    }

    void UpdateConversationText(int index) {
        if ((GameSettings.ConversationSpeed == null) || (GameSettings.ConversationSpeed.Count == 0)) {
            return;
        }

        currentConversationIndex = Mathf.Clamp(index, 0, GameSettings.ConversationSpeed.Count - 1);

        conversationText.text = string.Format("{0:0.00}x", (GameSettings.ConversationSpeed[currentConversationIndex])/100f);
    }

    void UpdateResolutionText(int index) {
        if ((resolutions == null) || (resolutions.Count == 0)) {
            return;
        }

        currentResolutionIndex = Mathf.Clamp(index, 0, resolutions.Count - 1);

        Resolution resolution = resolutions[currentResolutionIndex];
        resolutionText.text = resolution.width + " x " + resolution.height;
    }

    void UpdateInitSettings() {
        sliderValue = slider.value;
        lastResolutionIndex = currentResolutionIndex;
        isWindowed = windowedToggle.isOn;
    }

    void RestoreSettings() {
        AkSoundEngine.SetRTPCValue("MasterVolume", PlayerPrefs.GetFloat("volume"));
        volumeValueText.text = (PlayerPrefs.GetFloat("volume") / 10).ToString();
        currentResolutionIndex = lastResolutionIndex;
        windowedToggle.isOn = isWindowed;
    }

    #region Handlers
    void SliderHandler(float value) {
        AkSoundEngine.SetRTPCValue("MasterVolume", value);
        volumeVal = value;
        AnyChanges = true;
    }

    void volBtnDownHandler() {
        volumeVal = Mathf.Clamp(volumeVal - 10, 0, 100);
        AkSoundEngine.SetRTPCValue("MasterVolume", volumeVal);
        AnyChanges = true;
        volumeValueText.text = (volumeVal / 10).ToString();
    }

    void volBtnUpHandler() {
        volumeVal = Mathf.Clamp(volumeVal + 10, 0, 100);
        AkSoundEngine.SetRTPCValue("MasterVolume", volumeVal);
        AnyChanges = true;
        volumeValueText.text = (volumeVal / 10).ToString();
    }

    void WindowedToggleHandler(bool value) {
        AnyChanges = true;
    }

    public void ApplyBtnHandler() {
        if (resolutions.Count > 0 && (currentResolutionIndex != lastResolutionIndex || windowedToggle.isOn != isWindowed)) {
            Screen.SetResolution(resolutions[currentResolutionIndex].width, resolutions[currentResolutionIndex].height, !windowedToggle.isOn);
        }

        if(AnyChanges) {
            UpdateInitSettings();
        }

        if(volumeVal != initVolumeValue) {
            PlayerPrefs.SetFloat("volume", volumeVal);
        }

        if (currentConversationIndex != initConversationIndex) {
            int speed = GameSettings.ConversationSpeed[currentConversationIndex];
            PlayerPrefs.SetInt("conversationSpeed", speed);
            Conversations.conversationSpeedValue = speed;
        }

        if (currentLanguageIndex != initLanguageIndex) {
            initLanguageIndex = currentLanguageIndex;
            Strings.ChangeLanguage(Strings.CodeToLanguage(currentLanguageValue));
            PlayerPrefs.SetString("localeID", currentLanguageValue);
        }
        TryBackToTopMenu();
    }

    public void CancelBtnHandler() {
        if(AnyChanges) {
            menus.confirmationWindow.Show("M_CONFIRMATION_WINDOW", true, "mobileOptions");
            menus.confirmationWindow.AddListener(ConfirmationWindow.ButtonType.Accept, ConfirmationAcceptHandler);
            menus.confirmationWindow.AddListener(ConfirmationWindow.ButtonType.Cancel, ConfirmationDenyHandler);
        }
        else {
            TryBackToTopMenu();
        }
    }


    void ConfirmationAcceptHandler() {
        RestoreSettings();
        menus.confirmationWindow.Hide();
        TryBackToTopMenu();
    }

    void TryBackToTopMenu() {
        if (ResetButtonsNavigation != null)
        {
            ResetButtonsNavigation();
        }

        Analytics.CustomEvent("Options Closed");

        if ((MainMenu.Instance.GetCurrentState() == MainMenuStates.ShowMenu)
            || (MainMenu.Instance.GetCurrentState() == MainMenuStates.None)){
            // show menu buttons again
            Menus.Instance.ChangeState(InGameMenuState.Hidden);
            MainMenu.Instance.HideOptions();
        }

        if(Game.Instance.CurrentState != GameState.MainMenu) {
            Menus.Instance.ChangeState(InGameMenuState.TopMenu);

            #region Controller Navigation
            if (Game.isTvOS || Game.IsAndroidTV) {
                var button = Menus.Instance.topMenu.GetComponent<TopMenu>().optionsText.transform.parent.gameObject.GetComponent<Button>();
                button.Select();
            }
            #endregion
        }
    }

    void ConfirmationDenyHandler() {
        menus.confirmationWindow.Hide();
    }


    // Mobile portHandlers
    public void RestorePurchaseBtnHandler() {
        TelteVel.GamingPlatformManager.InAppPurchases.RestorePurchases();
    }

    public void InOptionsCreditsBtn() {
        if(MainMenu.Instance != null) {
            Menus.Instance.mobileOptionsMenu.gameObject.SetActive(false);
            Menus.Instance.ChangeState(InGameMenuState.None);
            MainMenu.Instance.HideOptions();
            if (Menus.Instance.blocker.enabled) {
                Menus.Instance.blocker.enabled = false;
                Menus.Instance.disableBlocker = false;
            }
            MainMenu.Instance.CreditsBtn();
        }
    }

    #endregion

}
