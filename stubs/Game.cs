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
