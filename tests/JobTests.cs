using System;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using HarmonyLib;
using UnityEngine;
using WaterSaves;
using Xunit;

// The plugin is loaded once, from its DLL by the loader stand-in; each test has its own saves folder.
public class JobTests : IDisposable {
    private static readonly string configFolder = Directory.CreateTempSubdirectory().FullName;
    private readonly string saves = Directory.CreateTempSubdirectory().FullName;

    static JobTests() {
        Paths.ConfigPath = Application.persistentDataPath = configFolder;
        GameNetworkManager.Instance = new GameNetworkManager();
        Chainloader.Load(AppContext.BaseDirectory);
    }
    public JobTests() {
        Application.persistentDataPath = saves;
        GameNetworkManager.Instance = new GameNetworkManager();
    }
    public void Dispose() => Directory.Delete(saves, true);

    [Fact]
    public void LoadPatchesBindsConfigAndLoadsPrefab() {
        Assert.True(Chainloader.PluginInfos.ContainsKey("VelmeLin.WaterSaves"));
        Assert.Equal(7, Harmony.GetAllPatchedMethods().Count());
        Assert.False(Plugin.vanillaText.Value);
        Assert.Contains("Vanilla text = False", File.ReadAllText(Path.Combine(configFolder, "VelmeLin.WaterSaves.cfg")));
        foreach (string path in new[] { "FilesScroll/Content/FileSelector/RenameButton", "NewFile", "FileConfig/Seed/Randomize", "FileConfig/File/FileNameField", "ChallengeMoonButton" }) {
            Assert.NotNull(Plugin.WaterSavesMenu.transform.Find("UpgradedFilesPanel/" + path));
        }
    }
}
