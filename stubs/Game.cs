// Stand-in for the game: the classes the plugin uses or patches, with the members it names, and the main menu and
// round that run them. The menu is built from text in the stand-in AssetBundle's format, then wired here.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameNetworkManager {
    public static GameNetworkManager Instance;
    public int gameVersionNum = 80;
    public string currentSaveFileName = "LCSaveFile1";
    public bool disableSteam;
    public readonly int compatibleFileCutoffVersion = 70;
}

public class MenuManager : MonoBehaviour {
    public GameObject HostSettingsScreen;
    public GameObject HostSettingsOptionsLAN;
    public GameObject menuNotification;
    public TMP_InputField lobbyNameInputField;
    public AudioSource MenuAudio;
    public bool[] filesCompatible;

    private void Awake() { }
    private void Start() { }
    public void DisplayMenuNotification(string notificationText, string buttonText) {
        menuNotification.GetComponent<TMP_Text>().text = $"{notificationText} {buttonText}";
        menuNotification.SetActive(true);
    }
    // The overload of later builds; its third argument changes nothing that the stand-in shows.
    public void DisplayMenuNotification(string notificationText, string buttonText, bool flag) {
        DisplayMenuNotification(notificationText, buttonText);
    }
}

public class SaveFileUISlot : MonoBehaviour {
    public int fileNum;
    private string fileString;

    private void Awake() {
        fileString = $"LCSaveFile{fileNum + 1}";
    }
    /// <summary>
    /// Empty here; in the game it restyles the slot's button to show whether that file is selected.
    /// </summary>
    public void SetButtonColor() { }
    /// <summary>A click on the slot: its file becomes the current save.</summary>
    public void SelectFile() {
        GameNetworkManager.Instance.currentSaveFileName = fileString;
        foreach (SaveFileUISlot slot in FindObjectsOfType<SaveFileUISlot>()) slot.SetButtonColor();
    }
}

public class DeleteFileButton : MonoBehaviour {
    public int fileToDelete;
    public AudioClip deleteFileSFX;

    public void SetFileToDelete(int fileNum) {
        fileToDelete = fileNum;
    }
    /// <summary>
    /// Only deletes the file here; the game's version also plays deleteFileSFX through the menu's
    /// audio and updates the save slots.
    /// </summary>
    public void DeleteFile() {
        ES3.DeleteFile(new ES3Settings($"LCSaveFile{fileToDelete + 1}"));
    }
}

public class StartOfRound : MonoBehaviour {
    public int randomMapSeed;

    private void Start() {
        SetTimeAndPlanetToSavedSettings();
    }
    public void SetTimeAndPlanetToSavedSettings() {
        randomMapSeed = Random.Range(0, 100000000);
        string saveFile = GameNetworkManager.Instance.currentSaveFileName;
        ES3.Save("RandomSeed", randomMapSeed, saveFile);
        ES3.Save("FileGameVers", GameNetworkManager.Instance.gameVersionNum, saveFile);
        Debug.Log($"Round on {saveFile}, map seed {randomMapSeed}");
    }
}

/// <summary>Opens the main menu and plays a round, each in place of what was shown before.</summary>
public static class Game {
    private const string MainMenu = @"MainMenu
 -Canvas
  MenuContainer|MenuManager|AudioSource
   LobbyHostSettings
    FilesPanel
    NormalOptions
     LobbyNameField|TMP_InputField
    LANOptions
     Local
     AllowRemote
     -ServerNameField|TMP_InputField
      Text Area
       Placeholder|TMP_Text|text=Server name
   -DeleteFileConfirmation
    Panel
     Back|Button
     Delete|Button|DeleteFileButton
   -MenuNotification|TMP_Text";

    private static GameObject shown;

    private static GameObject Show(GameObject root) {
        if (shown != null) Object.Destroy(shown);
        shown = root;
        root.Enter();
        return root;
    }

    public static MenuManager OpenMenu() {
        Transform canvas = Show(AssetBundle.Read(MainMenu.Split('\n')).LoadAsset<GameObject>("MainMenu")).transform.Find("Canvas");
        Transform container = canvas.Find("MenuContainer");
        MenuManager menu = container.GetComponent<MenuManager>();
        bool lan = GameNetworkManager.Instance.disableSteam;
        menu.HostSettingsScreen = container.Find("LobbyHostSettings").gameObject;
        menu.HostSettingsOptionsLAN = container.Find("LobbyHostSettings/LANOptions").gameObject;
        menu.HostSettingsOptionsLAN.SetActive(lan);
        container.Find("LobbyHostSettings/NormalOptions").gameObject.SetActive(!lan);
        menu.lobbyNameInputField = container.Find("LobbyHostSettings/NormalOptions/LobbyNameField").GetComponent<TMP_InputField>();
        menu.MenuAudio = container.GetComponent<AudioSource>();
        menu.menuNotification = container.Find("MenuNotification").gameObject;

        Transform confirmation = container.Find("DeleteFileConfirmation");
        Transform deleteButton = confirmation.Find("Panel/Delete");
        DeleteFileButton delete = deleteButton.GetComponent<DeleteFileButton>();
        delete.deleteFileSFX = new AudioClip { name = "DeleteFile" };
        void Close() {
            confirmation.gameObject.SetActive(false);
            menu.HostSettingsScreen.SetActive(true);
        }
        confirmation.Find("Panel/Back").GetComponent<Button>().onClick.AddListener(Close);
        deleteButton.GetComponent<Button>().onClick.AddListener(() => { delete.DeleteFile(); Close(); });

        canvas.gameObject.SetActive(true);
        return menu;
    }

    /// <summary>Plays a round on the current save, then opens the main menu again.</summary>
    public static MenuManager Host() {
        Show(new GameObject("Round", false)).AddComponent<StartOfRound>();
        return OpenMenu();
    }
}
