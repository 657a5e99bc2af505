/*
 * Drives the WaterSaves plugin through Game.OpenMenu and Game.Host and checks the save files that
 * result. The static constructor points the config path and the save path at one temp folder while
 * plugins load; after that, each test instance moves persistentDataPath to a fresh folder and
 * replaces GameNetworkManager.Instance. Helpers set the build number before the menu is built,
 * write save files that carry only FileGameVers, and reach the plugin's panel under the host
 * settings screen to click, select, type and read labels. Plugin state is static and outlives each
 * test, so the tests that change vanillaText or PluginInfos restore them in finally.
 */
using System;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using HarmonyLib;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WaterSaves;
using Xunit;

// The plugin is loaded once, from its DLL by the loader stand-in; each test opens the game's menu on its own saves.
public class PluginTests : IDisposable {
    /// <summary>
    /// Shared by all tests and never deleted; the config file written when the plugin binds its
    /// settings lives here.
    /// </summary>
    private static readonly string configFolder = Directory.CreateTempSubdirectory().FullName;
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets an empty save folder, which
    /// Dispose removes.
    /// </summary>
    private readonly string saves = Directory.CreateTempSubdirectory().FullName;
    private MenuManager menu;

    /// <summary>
    /// Runs once before the first test, so whatever the plugin sets up when it loads stays for the
    /// whole run.
    /// </summary>
    static PluginTests() {
        Paths.ConfigPath = Application.persistentDataPath = configFolder;
        GameNetworkManager.Instance = new GameNetworkManager();
        Chainloader.Load(AppContext.BaseDirectory);
    }
    /// <summary>
    /// A fresh GameNetworkManager resets currentSaveFileName to "LCSaveFile1" and disableSteam to
    /// false for every test.
    /// </summary>
    public PluginTests() {
        Application.persistentDataPath = saves;
        GameNetworkManager.Instance = new GameNetworkManager();
    }
    public void Dispose() => Directory.Delete(saves, true);

    /// <summary>
    /// The build is set before the menu is built because what the plugin adds depends on it; see
    /// the tests with 45 and 46.
    /// </summary>
    private void Open(int build = 80) {
        GameNetworkManager.Instance.gameVersionNum = build;
        menu = Game.OpenMenu();
    }
    /// <summary>
    /// Each save gets only a FileGameVers key, the version the compatibility check compares.
    /// </summary>
    private static void Saves(int version, params string[] files) {
        foreach (string file in files) ES3.Save("FileGameVers", version, file);
    }
    /// <summary>
    /// Find gives null for a path that is absent, and the build tests rely on that.
    /// </summary>
    private Transform Panel(string path) => menu.HostSettingsScreen.transform.Find("WaterSavesUI/UpgradedFilesPanel/" + path);
    private void Click(string path) => Panel(path).GetComponent<Button>().onClick.Invoke();
    private void Select(string path) => Panel(path).GetComponent<SaveFileUISlot>().SelectFile();
    private static void Type(TMP_InputField field, string text) {
        field.text = text;
        field.onEndEdit.Invoke(text);
    }
    private TMP_InputField Field(string path) => Panel(path).GetComponent<TMP_InputField>();
    /// <summary>
    /// Reads the text of each active row under the list's Content in child order; inactive rows are
    /// left out.
    /// </summary>
    private string[] Labels() => Panel("FilesScroll/Content").Cast<Transform>().Where(row => row.gameObject.activeSelf).Select(row => row.Find("Text (TMP)").GetComponent<TMP_Text>().text).ToArray();
    /// <summary>
    /// fileString is private and set in Awake to LCSaveFile plus fileNum + 1, so this reads the
    /// file a slot really points at; for example, fileNum 3 gives LCSaveFile4.
    /// </summary>
    private string FileOf(string path) => (string)AccessTools.Field(typeof(SaveFileUISlot), "fileString").GetValue(Panel(path).GetComponent<SaveFileUISlot>());
    private bool ConfigShown => Panel("FileConfig").gameObject.activeSelf;

    [Fact]
    public void LoadPatchesBindsConfigAndLoadsPrefab() {
        Assert.True(Chainloader.PluginInfos.ContainsKey("VelmeLin.WaterSaves"));
        Assert.Equal(7, Harmony.GetAllPatchedMethods().Count());
        Assert.False(Plugin.vanillaText.Value);
        // Bind writes the default through Convert.ToString with the invariant culture, so false
        // appears as "False".
        Assert.Contains("Vanilla text = False", File.ReadAllText(Path.Combine(configFolder, "VelmeLin.WaterSaves.cfg")));
        foreach (string path in new[] { "FilesScroll/Content/FileSelector/RenameButton", "NewFile", "FileConfig/Seed/Randomize", "FileConfig/File/FileNameField", "ChallengeMoonButton" }) {
            Assert.NotNull(Plugin.WaterSavesMenu.transform.Find("UpgradedFilesPanel/" + path));
        }
    }

    [Fact]
    public void SaveListShowsExactSaveNamesWithStoredNames() {
        // LCSaveFile3.bak and LCSaveFileX do not match an exact LCSaveFile<n> name, so three rows
        // are listed and the new-file slot takes number 4.
        Saves(80, "LCSaveFile1", "LCSaveFile2", "LCSaveFile3", "LCSaveFile3.bak", "LCSaveFileX");
        ES3.Save("WaterSaves_SaveName", "Base", "LCSaveFile2");
        Open();
        // File 2 shows its stored WaterSaves_SaveName; the files without one fall back to "File
        // n".
        Assert.Equal(new[] { "File 1", "Base", "File 3" }, Labels());
        Assert.Equal("LCSaveFile4", FileOf("NewFile"));
        Assert.False(ConfigShown);
        // The game's own FilesPanel is taken off the host screen, not only hidden.
        Assert.Null(menu.HostSettingsScreen.transform.Find("FilesPanel"));
        Assert.Equal(4, menu.filesCompatible.Length);
        Assert.Equal(25, Panel("FilesScroll").GetComponent<ScrollRect>().scrollSensitivity);
    }

    [Fact]
    public void NewSaveOptionsShowOnlyWhileNewFileSlotIsSelected() {
        Saves(80, "LCSaveFile1");
        Open();
        Select("NewFile");
        Assert.True(ConfigShown);
        Select("FilesScroll/Content/File0");
        Assert.False(ConfigShown);
        Select("NewFile");
        Select("ChallengeMoonButton");
        Assert.False(ConfigShown);
    }

    [Fact]
    public void TypedNameGoesToNewSaveButNeverOverAName() {
        // With no saves at all, the new-file slot is selected from the start, so its options show
        // at once.
        Open();
        Assert.True(ConfigShown);
        Type(Field("FileConfig/File/FileNameField"), "Base");
        Select("NewFile");
        // Host plays a round on the current save, LCSaveFile1, and then reopens the menu; the
        // typed name is stored there and then cleared.
        menu = Game.Host();
        Assert.Equal("Base", ES3.Load<string>("WaterSaves_SaveName", "LCSaveFile1"));
        Assert.Equal("", Plugin.newFileName);

        // A name typed while an existing save is selected must not replace that save's stored
        // name.
        Type(Field("FileConfig/File/FileNameField"), "Other");
        Select("FilesScroll/Content/File0");
        Game.Host();
        Assert.Equal("Base", ES3.Load<string>("WaterSaves_SaveName", "LCSaveFile1"));
    }

    [Fact]
    public void TypedSeedReachesTheRound() {
        Open();
        // Type fires onEndEdit, and the seed reaches the round's RandomSeed even though
        // SetTimeAndPlanetToSavedSettings draws a random one.
        Type(Field("FileConfig/Seed/SeedNumberField"), "1234");
        Game.Host();
        Assert.Equal(1234, ES3.Load<int>("RandomSeed", "LCSaveFile1"));
    }

    [Fact]
    public void SeedFieldKeepsSeedInRange() {
        Open();
        TMP_InputField field = Field("FileConfig/Seed/SeedNumberField");
        Assert.Equal(Plugin.newFileSeed.ToString(), field.text);
        // The cases run in order against one field: "" and "-5" give 0, "123456789" gives
        // 99999999, "abc" follows a field already at 99999999, and "99999999999", too large for an
        // int, also ends at 99999999.
        foreach ((string typed, int kept) in new[] { ("", 0), ("-5", 0), ("123456789", 99999999), ("abc", 99999999), ("99999999999", 99999999) }) {
            Type(field, typed);
            Assert.Equal(kept.ToString(), field.text);
            Assert.Equal(kept, Plugin.newFileSeed);
        }
        Click("FileConfig/Seed/Randomize");
        // This passes unless the random draw lands exactly on the previous value.
        Assert.NotEqual(99999999, Plugin.newFileSeed);
        Assert.Equal(Plugin.newFileSeed.ToString(), field.text);
    }

    [Fact]
    public void OlderBuildsDropSeedOptionsScrollAndChallenge() {
        // Build 45 is older than the builds for which the plugin adds seed options, the faster
        // scroll and the challenge slot.
        Open(45);
        Assert.Null(Panel("FileConfig/Seed"));
        Assert.Equal(1, Panel("FilesScroll").GetComponent<ScrollRect>().scrollSensitivity);
        Assert.Null(Panel("ChallengeMoonButton"));
        int menuSeed = Plugin.newFileSeed;
        Game.Host();
        // Without seed options, the menu's seed is not forced onto the round, so the round's own
        // random seed stays.
        Assert.NotEqual(menuSeed, ES3.Load<int>("RandomSeed", "LCSaveFile1"));
    }

    [Fact]
    public void RenameStoresLobbyNameOrResetsWhenEmpty() {
        Saves(80, "LCSaveFile1");
        Open();
        // The rename button takes its name from the lobby name field, not from a field of its own.
        Type(menu.lobbyNameInputField, "Base");
        Click("FilesScroll/Content/File0/RenameButton");
        Assert.Equal(new[] { "Base" }, Labels());
        Assert.Equal("Base", ES3.Load<string>("WaterSaves_SaveName", "LCSaveFile1"));
        // An empty lobby name resets the label to the default "File 1", and that default is stored
        // too.
        Type(menu.lobbyNameInputField, "");
        Click("FilesScroll/Content/File0/RenameButton");
        Assert.Equal(new[] { "File 1" }, Labels());
        Assert.Equal("File 1", ES3.Load<string>("WaterSaves_SaveName", "LCSaveFile1"));
    }

    [Fact]
    public void DeleteRenumbersHigherSavesAndSuffixedFiles() {
        // Deleting file 2 of three moves LCSaveFile3 and LCSaveFile3.bak down to LCSaveFile2 and
        // LCSaveFile2.bak, and the name "Third" goes with them.
        Saves(80, "LCSaveFile1", "LCSaveFile2", "LCSaveFile3", "LCSaveFile3.bak");
        ES3.Save("WaterSaves_SaveName", "First", "LCSaveFile1");
        ES3.Save("WaterSaves_SaveName", "Third", "LCSaveFile3");
        Open();
        // Output is captured because PlayOneShot only logs the clip name.
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        // The row's delete button hides the host screen and shows the game's confirmation, whose
        // Delete is clicked next.
        Click("FilesScroll/Content/File1/DeleteButton");
        Assert.False(menu.HostSettingsScreen.activeSelf);
        Transform confirmation = menu.transform.Find("DeleteFileConfirmation");
        Assert.True(confirmation.gameObject.activeSelf);
        confirmation.Find("Panel/Delete").GetComponent<Button>().onClick.Invoke();
        Assert.True(menu.HostSettingsScreen.activeSelf);
        Assert.Contains("Sound: DeleteFile", log.ToString());
        string[] left = { "LCSaveFile1", "LCSaveFile2", "LCSaveFile2.bak" };
        Assert.Equal(left, Directory.GetFiles(saves).Select(Path.GetFileName).Order());
        Assert.Equal(new[] { "First", "Third" }, Labels());
        // Two saves remain, so the new-file slot now points at LCSaveFile3.
        Assert.Equal("LCSaveFile3", FileOf("NewFile"));

        // fileToDelete -1 names LCSaveFile0, which does not exist, so the files must stay as they
        // were.
        confirmation.Find("Panel/Delete").GetComponent<DeleteFileButton>().SetFileToDelete(-1);
        confirmation.Find("Panel/Delete").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(left, Directory.GetFiles(saves).Select(Path.GetFileName).Order());
    }

    [Fact]
    public void OldSavesFromTheFourthOnAreMarkedAndNotified() {
        // Saves 1 and 4 are at version 10, below the cutoff of 70, yet only file 4 is flagged
        // false, since the marking starts at the fourth file; builds 79 and 80 give the same
        // flags.
        Saves(10, "LCSaveFile1", "LCSaveFile4");
        Saves(80, "LCSaveFile2", "LCSaveFile3", "LCSaveFile5");
        foreach (int build in new[] { 79, 80 }) {
            Open(build);
            Assert.Equal(new[] { true, true, true, false, true }, menu.filesCompatible.Take(5));
            Assert.StartsWith("Some of your save files may not be compatible with version 70", menu.menuNotification.GetComponent<TMP_Text>().text);
            Assert.True(menu.menuNotification.activeSelf);
        }
    }

    [Fact]
    public void ChallengeSlotSavesToChallengeFile() {
        // Build 46 still gets the challenge slot, which build 45 does not, and selecting it
        // switches the current save to LCChallengeFile.
        Open(46);
        Select("ChallengeMoonButton");
        Assert.Equal("LCChallengeFile", GameNetworkManager.Instance.currentSaveFileName);
    }

    [Fact]
    public void VanillaTextSwitchesHeading() {
        // vanillaText is one static entry for every test, so it is put back in finally.
        Plugin.vanillaText.Value = true;
        try {
            Open();
            Assert.Equal("Save Files", Panel("EnterAName").GetComponent<TMP_Text>().text);
        }
        finally {
            Plugin.vanillaText.Value = false;
        }
    }

    [Fact]
    public void LanServerNameFieldBecomesRenameInputUnlessLobbyImprovements() {
        // On LAN the game's server name field becomes the rename input: it is shown, gets the
        // placeholder "File name..." and is set as lobbyNameInputField, and AllowRemote moves to y
        // = -14.
        GameNetworkManager.Instance.disableSteam = true;
        Open();
        Transform lan = menu.HostSettingsOptionsLAN.transform;
        Assert.True(lan.Find("ServerNameField").gameObject.activeSelf);
        Assert.Equal("File name...", lan.Find("ServerNameField/Text Area/Placeholder").GetComponent<TMP_Text>().text);
        Assert.Same(lan.Find("ServerNameField").GetComponent<TMP_InputField>(), menu.lobbyNameInputField);
        Assert.Equal(-14, lan.Find("AllowRemote").localPosition.y);

        // A PluginInfo with no instance under that GUID is enough for the plugin to see the other
        // one as loaded; it is removed in finally so that later tests don't see it.
        Chainloader.PluginInfos["uk.1a3.lobbyimprovements"] = new PluginInfo();
        try {
            Open();
            Assert.False(menu.HostSettingsOptionsLAN.transform.Find("ServerNameField").gameObject.activeSelf);
        }
        finally {
            Chainloader.PluginInfos.Remove("uk.1a3.lobbyimprovements");
        }
    }
}
