/*
 * Lets the player pick one of three save slots under the persistent data folder, then publishes
 * that slot's paths and game-over flag to InGameSaveManager. SetStandardFolderStruct builds the
 * slot folders, writes a default profile-info archive into any slot lacking one, and caches the
 * slot directories in DirInfo. ConnectFoldersWithButtons then fills each slot's labels from its
 * newest save. The button handlers store a pending slot index, and AcceptButton commits it through
 * SetProfile. Filling one slot needs GetLastSave, GetSaveStats and GetSaveDate to run in that
 * order, because each hands state to the next through lastSaveType and lastLang.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TelteVel;
using TelteVel.Interface;
using Object = System.Object;

public class ProfileChooser : MonoBehaviour
{
    /// <summary>
    /// Contents of a slot's profile-info record, serialized to JSON with Newtonsoft and stored
    /// inside a zip archive.
    /// </summary>
    public struct ProfileInfoStruct
    {
        public bool GameOver;
        public DateTime LastSaveTime;

        public ProfileInfoStruct(bool GO, DateTime LST)
        {
            GameOver = GO;
            LastSaveTime = LST;
        }
    }

    /// <summary>
    /// Records which folder GetLastSave took its file from; GetSaveStats reads it to choose the
    /// parser and the time text.
    /// </summary>
    enum LastSaveType {AutoSave, Save, None};
    public static ProfileChooser Instance;
    /// <summary>
    /// Starts empty so ConnectFoldersWithButtons returns early until SetStandardFolderStruct has
    /// filled it.
    /// </summary>
    private static DirectoryInfo[] DirInfo = new DirectoryInfo[0];
    public static int lastChoosenProfile = -1;

    private const string standardProfileName = "SLOT";
    /// <summary>
    /// Folder names carry this as two digits (BeatCopSaves18, BeatCopInDaySaves18), and GetLastSave
    /// only searches folders named that way.
    /// </summary>
    private const int SAVE_GAME_VERSION = 18;

    /// <summary>
    /// Raised by LoadProfileCoroutine while a platform load is outstanding and cleared by
    /// ProfileChooserLoadGameSaveResult, so slot loads run one after another.
    /// </summary>
    private static bool ProfileChooserLoading = false;
    /// <summary>
    /// Cleared by AutoSaveLoadGameSaveResult; no code in this class sets it to true.
    /// </summary>
    private static bool AutoSaveLoading = false;

    public GameObject slots;
    public Button slot1Button;
    public Button slot2Button;
    public Button slot3Button;
    public Button cancelButton;
    public Button acceptButton;

    private static string profilesPath;
    private string choosenProfilePath;
    private string profileDaySavesPath;
    private string profileInDaySavesPath;
    private bool profileGameOver;

    /// <summary>
    /// -1 means no slot has been pressed yet, and AcceptButton then does nothing.
    /// </summary>
    private int tempChoosenProfile = -1;
    public int choosenProfile;
    /// <summary>
    /// Decremented by LoadProfileCoroutine each time one slot's load finishes.
    /// </summary>
    private int profileInfosToLoad;

    private LastSaveType lastSaveType = LastSaveType.None;
    /// <summary>
    /// Font tag taken from the last stats string, handed to GetSaveDate and cleared there.
    /// </summary>
    private string lastLang = String.Empty;

    private float lastTimeButtonPressed = -1;

    private void OnEnable()
    {
        // Re-runs on each enable so the labels reflect saves made since the menu was last shown.
        // On the first enable DirInfo is still empty and the call returns at once, which is why
        // Start repeats it after building the folders.
        ConnectFoldersWithButtons();
    }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        SetStandardFolderStruct();
        ConnectFoldersWithButtons();
    }

    private void Update() {}

    //presence of profile info check
    private static void ProfileInfoHandler()
    {
        // Slot folders are numbered from 1, giving SLOT1 to SLOT3.
        for (int i = 1; i <= 3; i++)
        {
            // Only a missing record is written, with game over false and a fixed default time; an
            // existing record, even one marking game over, is left untouched.
            if (!File.Exists(profilesPath + Path.DirectorySeparatorChar + standardProfileName + i + Path.DirectorySeparatorChar + "ProfileInfo.json"))
                WriteToProfileInfo(false, new DateTime(2010, 01, 01), profilesPath + Path.DirectorySeparatorChar + standardProfileName + i);
        }
    }

    private void CreateProfileInfo(string path)
    {
        File.Create(path);
    }

    /// <summary>
    /// An empty path means the slot currently chosen in InGameSaveManager. Despite its .json name,
    /// the file is a zip archive whose entry named ProfileInfo holds the JSON text. As a side
    /// effect, the record's time is copied into the shared InGameSaveManager.profileStruct,
    /// whichever slot was read.
    /// </summary>
    private ProfileInfoStruct ReadProfileInfo(string profilePath = "")
    {
        string structPath;
        if (profilePath == String.Empty)
            structPath = InGameSaveManager.choosenProfilePath;
        else
            structPath = profilePath;
        string packagedProfileInfo = structPath + Path.DirectorySeparatorChar + "ProfileInfo.json";
        using (ZipFile zip = ZipFile.Read(packagedProfileInfo))
        {
            using (MemoryStream stream = new MemoryStream())
            using (StreamReader reader = new StreamReader(stream))
            {
                Debug.Log("<color=\"blue\"> ===---===Try to unzip ProfileInfo from:" + packagedProfileInfo + "===---===</Color>");
                zip["ProfileInfo"].Extract(stream);
                // Extraction leaves the stream at its end, so rewinding is needed for the reader
                // to see the JSON from the start.
                stream.Position = 0;
                string unzipped = reader.ReadToEnd();

                ProfileInfoStruct pfStruct = JsonConvert.DeserializeObject<ProfileInfoStruct>(unzipped);
                InGameSaveManager.profileStruct.LastSaveTime = pfStruct.LastSaveTime;
                return pfStruct;
            }
        }
    }

    /// <summary>
    /// Writes the gameover and time arguments; the shared InGameSaveManager.profileStruct takes the
    /// time only when the chosen profile is written.
    /// </summary>
    public static void WriteToProfileInfo(bool gameover, DateTime time, string profilePath = "")
    {
        if (profilePath == String.Empty)
            InGameSaveManager.profileStruct.LastSaveTime = time;

        string structPath;
        if (profilePath == String.Empty)
            structPath = InGameSaveManager.choosenProfilePath;
        else
            structPath = profilePath;
        // Produces the layout ReadProfileInfo expects (a ProfileInfo entry in a file named
        // ProfileInfo.json) and replaces any earlier file at that path.
        string packagedProfileInfo = structPath + Path.DirectorySeparatorChar + "ProfileInfo.json";
        using (ZipFile zip = new ZipFile())
        {
            Debug.Log("<color=\"blue\"> ===---===Try to zip ProfileInfo for:" + packagedProfileInfo + "===---===</Color>");
            // -1 turns off DotNetZip's parallel deflate, so the entry is compressed on a single
            // thread.
            zip.ParallelDeflateThreshold = -1;
            zip.AddEntry("ProfileInfo", JsonConvert.SerializeObject(new ProfileInfoStruct(gameover, time), formatting: Formatting.None));
            zip.Save(packagedProfileInfo);
        }
    }

    //Callback for LoadGame on chooser start
    private static void ProfileChooserLoadGameSaveResult(GameSave gameSave)
    {
        // A null result, or one without a description, also ends the wait, so a failed load does
        // not keep LoadProfileCoroutine polling; a result whose title lacks SLOT leaves the flag
        // set.
        if (gameSave != null && gameSave.SaveDescription != null)
        {
            if (gameSave.SaveDescription.Title.Contains(standardProfileName))
                ProfileChooserLoading = false;
        }
        else
            ProfileChooserLoading = false;
    }

    /// <summary>
    /// Same rule as ProfileChooserLoadGameSaveResult, but it matches titles containing
    /// BeatCopInDaySave and clears AutoSaveLoading.
    /// </summary>
    private static void AutoSaveLoadGameSaveResult(GameSave gameSave)
    {
        if (gameSave != null && gameSave.SaveDescription != null)
        {
            if (gameSave.SaveDescription.Title.Contains("BeatCopInDaySave"))
                AutoSaveLoading = false;
        }
        else
            AutoSaveLoading = false;
    }

    /// <summary>
    /// Loads one slot's profile info through the platform save service. It first polls every 0.03 s
    /// until any earlier load has cleared ProfileChooserLoading, then starts its own load and
    /// raises the flag. It polls again until the result callback clears it, and finally decrements
    /// profileInfosToLoad on the live Instance.
    /// </summary>
    public static IEnumerator LoadProfileCoroutine(string SLOT)
    {
        while (ProfileChooserLoading)
        {
            Debug.Log("WaitForBeforePCLoad"+SLOT);
            yield return new WaitForSeconds(0.03f);
        }
        GamingPlatformManager.GameSaves.LoadGame(SLOT + "/ProfileInfo.json");
        ProfileChooserLoading = true;
        while (ProfileChooserLoading)
        {
            Debug.Log("WaitForPCLoad "+SLOT);
            yield return new WaitForSeconds(0.03f);
        }
        Debug.Log("After... "+SLOT+" Load");
        Instance.profileInfosToLoad--;
    }

    public static void SetStandardFolderStruct()
    {
        profilesPath = Application.persistentDataPath + Path.DirectorySeparatorChar + "Profiles";
        // The three slot folders and their save subfolders are created only when the Profiles
        // folder itself is absent; an existing Profiles folder is used as found.
        if (!Directory.Exists(profilesPath))
        {
            Directory.CreateDirectory(profilesPath);

            for (int i = 1; i <= 3; i++)
            {
                Directory.CreateDirectory(profilesPath + Path.DirectorySeparatorChar + standardProfileName + i);
                Directory.CreateDirectory(profilesPath + Path.DirectorySeparatorChar + standardProfileName + i + Path.DirectorySeparatorChar + $"BeatCopSaves{SAVE_GAME_VERSION:D2}");
                Directory.CreateDirectory(profilesPath + Path.DirectorySeparatorChar + standardProfileName + i + Path.DirectorySeparatorChar + $"BeatCopInDaySaves{SAVE_GAME_VERSION:D2}");
            }

            Debug.Log("Standard Folder Struct has been created");
        }
        else
            Debug.Log("Standard Folder Struct was exist");

        // Runs on every call, so a slot missing its record gets a default one even when the
        // folders already existed.
        ProfileInfoHandler();
        DirectoryInfo dir = new DirectoryInfo(profilesPath);
        // Lists every subfolder of Profiles; slot indices elsewhere in the class index straight
        // into this array.
        DirInfo = dir.GetDirectories();
    }

    //Connect Button signs with profile dirs
    public void ConnectFoldersWithButtons()
    {
        if (DirInfo.Length == 0)
            return;

        // Expects at least three entries in DirInfo and at least three children under slots, each
        // holding name, stats and date labels at child indices 0, 1 and 2.
        for (int i = 0; i < 3; i++)
        {
            slots.transform.GetChild(i).transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = DirInfo[i].Name;
            // Also sets lastSaveType, which GetSaveStats reads on the next line.
            var LastSave = GetLastSave(DirInfo[i]);
            if (LastSave != null)
            {
                slots.transform.GetChild(i).transform.GetChild(1).gameObject.SetActive(true);
                slots.transform.GetChild(i).transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = GetSaveStats(LastSave);
                slots.transform.GetChild(i).transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = GetSaveDate(LastSave);
            }
            else
            {
                slots.transform.GetChild(i).transform.GetChild(1).gameObject.SetActive(false);
                slots.transform.GetChild(i).transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = String.Empty;
                // A slot with no save hides its stats label and shows the localized new-game text
                // in the date label.
                slots.transform.GetChild(i).transform.GetChild(2).GetComponent<TextMeshProUGUI>().text =
                    AutoLocalize.RemoveConstantSizesFromString(Strings.GetCodeString("M_MENU_NEW"));
            }
        }
    }

    //Return last save/autosave in Profile Folder
    private FileInfo GetLastSave(DirectoryInfo ProfileFolder)
    {
        FileInfo lastAutoSave = InGameSaveManager.GetLastAutoSave(ProfileFolder.FullName + Path.DirectorySeparatorChar + $"BeatCopInDaySaves{SAVE_GAME_VERSION:D2}");
        FileInfo lastSave = InGameSaveManager.GetLastSavedDay(ProfileFolder.FullName + Path.DirectorySeparatorChar + $"BeatCopSaves{SAVE_GAME_VERSION:D2}");
        if (lastAutoSave==null)
        {
            if (lastSave==null)
                return null;
            lastSaveType = LastSaveType.Save;
            return lastSave;
        }
        if (lastSave == null)
        {
            lastSaveType = LastSaveType.AutoSave;
            return lastAutoSave;
        }
        // When both kinds exist, the number in the two characters at index 16 of the autosave name
        // is compared with the two at index 11 of the day-save name, and a tie goes to the
        // autosave.
        if (InGameSaveManager.GiveIntFromString(lastAutoSave.Name.Substring(16, 2))>=
            InGameSaveManager.GiveIntFromString(lastSave.Name.Substring(11,2)))
        {
            lastSaveType = LastSaveType.AutoSave;
            return lastAutoSave;
        }
        lastSaveType = LastSaveType.Save;
        return lastSave;
    }

    //Generate Description for SaveFile
    private string GetSaveStats(FileInfo SaveFile)
    {
        // The 99 values remain only when lastSaveType is None.
        string h = "99", m = "99";
        Dictionary<string, int> SaveValues = null;
        if (lastSaveType == LastSaveType.AutoSave)
        {
            SaveValues = InGameSaveManager.ReadDataFromAutoSave(SaveFile);
            // Autosave names carry hours at index 19 and minutes at index 21; day saves always
            // show 07:00.
            h = SaveFile.Name.Substring(19, 2);
            m = SaveFile.Name.Substring(21, 2);
        }
        else if (lastSaveType == LastSaveType.Save)
        {
            SaveValues = InGameSaveManager.ReadDataFromSave(SaveFile);
            h = "07";
            m = "00";
        }
        string sMoney = string.Format(Strings.GetCodeString("M_REWIND_MONEY"), SaveValues["money"]);
        string forPolice = Strings.GetCodeString("M_DEBRIEF_POLICE_SHORT");
        string forMafia = Strings.GetCodeString("M_DEBRIEF_MAFIA_SHORT");
        string forGang = Strings.GetCodeString("M_DEBRIEF_GANG_SHORT");
        string res =
            AutoLocalize.RemoveConstantSizesFromString(DaysHandler.DayInLanguage(SaveValues["day"]) + " " + h + ":" + m + "\n"
                        + sMoney + " " + forPolice + SaveValues["police"] + " " + forMafia + SaveValues["mafia"] + " " + forGang + SaveValues["gang"]);
        // The stats text may carry a language font tag; storing it lets GetSaveDate, called next,
        // render the date in the same font.
        lastLang = GetLang(res);
        return res;
    }

    public static string GetLang(string text)
    {
        // Checks the tags in a fixed order and returns the first one found; text with no known tag
        // gets an empty prefix.
        if (text.Contains("<font=russian>"))
            return "<font=russian>";
        if (text.Contains("<font=ja>"))
            return "<font=ja>";
        if (text.Contains("<font=ko>"))
            return "<font=ko>";
        if (text.Contains("<font=cn>"))
            return "<font=cn>";
        return String.Empty;
    }

    private string GetSaveDate(FileInfo SaveFile)
    {
        // The file's last write time, on the 24-hour clock.
        string t = lastLang + $"{SaveFile.LastWriteTime:dd/MM/yy HH:mm}";
        // Cleared after use so the tag applies to this one date only.
        lastLang = String.Empty;
        return t;
    }

    /// <summary>
    /// Only records a pending choice; nothing changes until AcceptButton. SetProfile later uses the
    /// value directly as an index into DirInfo, so it is zero-based.
    /// </summary>
    public void ProfileButton(int Profile)
    {
        Debug.Log("profile set to " + Profile);
        tempChoosenProfile = Profile;
    }
    

    public void CancelButton()
    {
        MainMenu.Instance.cancelChangeProfile();
    }

    public void AcceptButton()
    {
        if (tempChoosenProfile != -1)
        {
            choosenProfile = tempChoosenProfile;
            SetProfile();
            MainMenu.Instance.profileSelected = true;
        }
    }

    /// <summary>
    /// Slot paths are pushed to InGameSaveManager before ReadProfileInfo is called, because with no
    /// argument it reads InGameSaveManager.choosenProfilePath; in the other order it would read the
    /// previously chosen slot. Main menu buttons are refreshed only when a main menu exists and its
    /// panel is active.
    /// </summary>
    public void SetProfile()
    {
        choosenProfilePath = DirInfo[choosenProfile].FullName;
        InGameSaveManager.choosenProfilePath = choosenProfilePath;
        profileDaySavesPath = DirInfo[choosenProfile].FullName + Path.DirectorySeparatorChar + $"BeatCopSaves{SAVE_GAME_VERSION:D2}";
        InGameSaveManager.profileDaySavesPath = profileDaySavesPath;
        profileInDaySavesPath = DirInfo[choosenProfile].FullName + Path.DirectorySeparatorChar + $"BeatCopInDaySaves{SAVE_GAME_VERSION:D2}";
        InGameSaveManager.profileInDaySavesPath = profileInDaySavesPath;
        profileGameOver = ReadProfileInfo().GameOver;
        InGameSaveManager.profileStruct.GameOver = profileGameOver;
        if (MainMenu.Instance != null && MainMenu.Instance.mainMenu.activeSelf)
            MainMenu.Instance.checkButtons();
    }
}
