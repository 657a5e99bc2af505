/*
 * Replaces the host menu's fixed save list with a scrollable list that holds as many LCSaveFile
 * saves as exist on disk. Each listed save can be named, renamed and deleted, and on game build 80
 * and up a new file can get a chosen map seed. MenuManager's Start prefix builds the list from the
 * prefab loaded in Awake and wires each slot's buttons. The statics saveAmount, newFileSeed and
 * newFileName carry the file count, the chosen seed and the typed name from the menu to later
 * calls. When a game starts, the transpiler routes the seed draw through GetCustomMapSeed, and
 * StartOfRound's Start postfix stores the pending name in the new save. Deleting a file renumbers
 * every later file on disk and every later slot, so save numbers stay contiguous from 1.
 */
using BepInEx;
using HarmonyLib;
using UnityEngine;
using BepInEx.Configuration;
using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine.UI;
using System.Linq;
using Object = UnityEngine.Object;
using UnityEngine.SocialPlatforms;
using BepInEx.Bootstrap;

namespace WaterSaves
{
    [BepInPlugin(GUID, NAME, VER)]
    public class Plugin : BaseUnityPlugin
    {
        private const string GUID = "VelmeLin.WaterSaves";
        private const string NAME = "WaterSaves";
        private const string VER = "1.5.1";

        /// <summary>
        /// Seed for the next new file, which the menu keeps in 0..99999999; GetCustomMapSeed
        /// returns it on build 80 and up.
        /// </summary>
        public static int newFileSeed = 0;
        /// <summary>
        /// Name typed for the next new file; StartOfRound's Start postfix writes it into a save
        /// that has no stored name and then clears it.
        /// </summary>
        public static string newFileName = "";
        /// <summary>
        /// File count as last read by GetSaveCount, -1 until MenuManager's Awake postfix runs. It
        /// is also the fileNum of the new-file slot, which SetButtonColor_Post compares against.
        /// </summary>
        public static int saveAmount = -1;

        /// <summary>
        /// Prefab instantiated under the host panel each time the menu's Start runs.
        /// </summary>
        public static GameObject WaterSavesMenu;

        public static ConfigEntry<bool> vanillaText;

        private void Awake() {
            vanillaText = Config.Bind("General", "Vanilla text", false, "Replaces 'Water Saves' text with 'Save Files'");

            Harmony harmony = new Harmony(GUID);
            // PatchAll applies every [HarmonyPatch] class in this assembly, including the nested
            // ones below.
            harmony.PatchAll();

            string pluginFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // The bundle file "watersaves" must sit in the same folder as the plugin's own
            // assembly.
            string assetBundlePath = Path.Combine(pluginFolderPath, "watersaves");
            AssetBundle assetBundle = AssetBundle.LoadFromFile(assetBundlePath);
            WaterSavesMenu = assetBundle.LoadAsset<GameObject>("Assets/LethalCompany/Mods/WaterSaves/WaterSavesUI.prefab");
            Debug.Log("[WaterSaves]: Loaded!");
        }
        public static int GetSaveCount() {
            string savesPath = Application.persistentDataPath;

            // The glob only narrows the listing; the anchored regex then counts only exact names
            // such as LCSaveFile1 or LCSaveFile12, not LCSaveFile3.bak.
            string[] files = Directory.GetFiles(savesPath, "LCSaveFile*", SearchOption.TopDirectoryOnly);
            return files.Count(file => Regex.IsMatch(Path.GetFileName(file), @"^LCSaveFile\d+$"));
        }
        public static int GetCustomMapSeed() {
            // From build 80 the menu's seed is used; older builds get a fresh draw with the same
            // bounds as the call the transpiler looks for.
            if (GameNetworkManager.Instance.gameVersionNum >= 80) {
                return newFileSeed;
            }
            else {
                return UnityEngine.Random.Range(0, 100000000);
            }
        }

        [HarmonyPatch(typeof(StartOfRound), "SetTimeAndPlanetToSavedSettings")]
        internal class StartOfRound_transpiler {
            [HarmonyTranspiler]
            public static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) {
                // Below build 80 the method is left untouched; if the GameNetworkManager instance
                // is null, the patch goes ahead.
                if (GameNetworkManager.Instance != null && GameNetworkManager.Instance.gameVersionNum < 80) {
                    return instructions;
                }

                List<CodeInstruction> codes = new List<CodeInstruction>(instructions);

                MethodInfo unityRandomRange = AccessTools.Method(typeof(UnityEngine.Random), "Range", new Type[] { typeof(int), typeof(int) });
                MethodInfo getCustomMapSeed = AccessTools.Method(typeof(Plugin), "GetCustomMapSeed");

                bool replaced = false;

                for (int i = 0; i < codes.Count; i++) {
                    CodeInstruction instruction = codes[i];

                    // Matches Random.Range(0, 100000000) as IL: ldc.i4.0, then ldc.i4 with operand
                    // 100000000, then the call. Only the first match is replaced.
                    if (
                        !replaced
                        && instruction.Calls(unityRandomRange)
                        && i >= 2
                        && codes[i - 2].opcode == OpCodes.Ldc_I4_0
                        && codes[i - 1].opcode == OpCodes.Ldc_I4
                        && codes[i - 1].operand is int upperBound
                        && upperBound == 100000000
                    ) {
                        // The two argument loads become Nop rather than being removed, so the list
                        // keeps its length. GetCustomMapSeed takes no arguments and leaves an int
                        // on the stack where Range's result was.
                        codes[i - 2] = new CodeInstruction(OpCodes.Nop);
                        codes[i - 1] = new CodeInstruction(OpCodes.Nop);
                        codes[i] = new CodeInstruction(OpCodes.Call, getCustomMapSeed);
                        replaced = true;
                    }
                }

                return codes;
            }
        }

        [HarmonyPatch(typeof(StartOfRound))]
        internal class StartOfRound_patches {
            [HarmonyPatch("Start")]
            [HarmonyPostfix]
            public static void Start_Post() {
                // Runs only when the current save holds no stored name, so a name is written at
                // most once per save.
                if (!ES3.KeyExists("WaterSaves_SaveName", GameNetworkManager.Instance.currentSaveFileName)) {
                    int saveAmount = GetSaveCount();
                    Debug.Log(saveAmount);

                    if (!String.IsNullOrEmpty(newFileName)) {
                        ES3.Save<string>("WaterSaves_SaveName", newFileName, GameNetworkManager.Instance.currentSaveFileName);
                    }
                    // Cleared even when nothing was saved, so a typed name cannot carry over to a
                    // later save.
                    newFileName = string.Empty;
                }
            }
        }
        [HarmonyPatch(typeof(SaveFileUISlot))]
        internal class SaveFileUISlot_patches {
            [HarmonyPatch("Awake")]
            [HarmonyPrefix]
            public static bool Awake_Pre(SaveFileUISlot __instance) {
                // Returning false skips the game's own Awake for every slot, so fileString is set
                // here for the challenge slot or by Start_Pre and DeleteFile_Pre for the others.
                // The build test matches the one in Start_Pre that keeps the challenge button.
                if (__instance.fileNum == -1 && GameNetworkManager.Instance.gameVersionNum > 45) {
                    var field = AccessTools.Field(typeof(SaveFileUISlot), "fileString");
                    field.SetValue(__instance, "LCChallengeFile");
                }
                return false;
            }
            [HarmonyPatch("SetButtonColor")]
            [HarmonyPostfix]
            public static void SetButtonColor_Post(SaveFileUISlot __instance) {
                if (!__instance.isActiveAndEnabled) return;
                FieldInfo fileNameField = AccessTools.Field(typeof(SaveFileUISlot), "fileString");
                string fileName = (string)fileNameField.GetValue(__instance);

                if (String.IsNullOrEmpty(fileName)) return;
                // Three cases, decided by which slot is the selected file. The new-file slot
                // (fileNum == saveAmount) shows FileConfig, a sibling under UpgradedFilesPanel,
                // and the challenge slot hides it.
                if (__instance.fileNum == saveAmount && GameNetworkManager.Instance.currentSaveFileName == fileName) {
                    __instance.transform.parent.Find("FileConfig").gameObject.SetActive(true);
                }
                else if (__instance.fileNum == -1 && GameNetworkManager.Instance.currentSaveFileName == fileName) {
                    __instance.transform.parent.Find("FileConfig").gameObject.SetActive(false);
                }
                else if (__instance.fileNum != -1 && GameNetworkManager.Instance.currentSaveFileName == fileName) {
                    // Listed slots sit under Content, which is under FilesScroll, so three parents
                    // up is UpgradedFilesPanel, where FileConfig lives.
                    __instance.transform.parent.parent.parent.Find("FileConfig").gameObject.SetActive(false);
                }
            }
        }
        [HarmonyPatch(typeof(DeleteFileButton))]
        internal class DeleteFileButton_patches {
            private static readonly Regex SaveFilePattern = new Regex(@"LCSaveFile(?<num>\d+)", RegexOptions.Compiled);
            
            [HarmonyPatch("DeleteFile")]
            [HarmonyPrefix]
            public static bool DeleteFile_Pre(DeleteFileButton __instance) {
                // fileToDelete is the slot's zero-based fileNum while files are numbered from 1,
                // so index 1 means LCSaveFile2. A negative index does nothing and still skips the
                // original method.
                int originalIndex = __instance.fileToDelete;
                if (originalIndex < 0) return false;

                int saveNumber = originalIndex + 1;
                string filename = $"LCSaveFile{saveNumber}";

                if (ES3.FileExists(filename)) {
                    Object.FindObjectOfType<MenuManager>()?.MenuAudio.PlayOneShot(__instance.deleteFileSFX);
                }

                // Disk files are renumbered before the slots, so the recount and the name lookups
                // below see the new layout.
                ShiftSaveFiles(saveNumber);

                FieldInfo saveFileField = AccessTools.Field(typeof(SaveFileUISlot), "fileString");
                SaveFileUISlot[] previousSaveFiles = Object.FindObjectsOfType<SaveFileUISlot>(true);
                // With four files before deleting one, this gives 3.
                saveAmount = GetSaveCount();

                foreach (SaveFileUISlot saveFile in previousSaveFiles) {
                    // The new-file slot moves down one, so its fileNum still equals saveAmount and
                    // its fileString names the next free file, e.g. LCSaveFile4 after five files
                    // became four.
                    if (saveFile.name == "NewFile") {
                        saveFile.fileNum -= 1;
                        saveFileField?.SetValue(saveFile, $"LCSaveFile{saveAmount + 1}");
                    }
                    else if (saveFile.fileNum == originalIndex) {
                        Object.Destroy(saveFile.gameObject);
                    }
                    else if (saveFile.fileNum > originalIndex) {
                        // Example: deleting index 1 of four files, the slot with fileNum 2 becomes
                        // 1 and gets LCSaveFile2, which now holds what was LCSaveFile3, so its
                        // label loads from there.
                        saveFile.fileNum -= 1;
                        string newFilename = $"LCSaveFile{saveFile.fileNum + 1}";
                        saveFileField?.SetValue(saveFile, newFilename);

                        // Update displayed name
                        if (ES3.KeyExists("WaterSaves_SaveName", newFilename)) {
                            saveFile.transform.Find("Text (TMP)").GetComponent<TMP_Text>().text =
                                ES3.Load<string>("WaterSaves_SaveName", newFilename);
                        }
                        else {
                            saveFile.transform.Find("Text (TMP)").GetComponent<TMP_Text>().text =
                                $"File {saveFile.fileNum + 1}";
                        }
                    }
                }

                // Returning false skips the game's own DeleteFile.
                return false;
            }
            
            private static void ShiftSaveFiles(int deletedSaveNumber) {
                string saveDir = Application.persistentDataPath;
                // Every file is listed, and the unanchored pattern finds LCSaveFile plus digits
                // anywhere in a name, so a file such as LCSaveFile3.bak is deleted or renumbered
                // along with its save.
                string[] files = Directory.GetFiles(saveDir, "*", SearchOption.TopDirectoryOnly);

                // Renames are collected and run after the scan in two passes. GetFiles gives no
                // set order, so renaming file 4 straight to 3 before 3 had moved to 2 would target
                // a name still in use. Moving all sources to unique temp names first frees every
                // final name.
                var fileRenames = new List<(ES3Settings source, ES3Settings temp, ES3Settings final)>();

                foreach (string filePath in files) {
                    string fileName = Path.GetFileName(filePath);
                    Match match = SaveFilePattern.Match(fileName);
                    if (!match.Success) continue;

                    // Digit runs too long for an int fail here and the file is skipped.
                    if (!int.TryParse(match.Groups["num"].Value, out int saveNum)) {
                        Debug.LogError("[WaterSaves]: Failed to parse save number.");
                        continue;
                    }

                    if (saveNum == deletedSaveNumber) {
                        var deleteSettings = new ES3Settings(fileName);
                        ES3.DeleteFile(deleteSettings);
                    }
                    else if (saveNum > deletedSaveNumber) {
                        // Only the first occurrence is renumbered and the rest of the name is
                        // kept, e.g. LCSaveFile5.bak becomes LCSaveFile4.bak.
                        string newFileName = SaveFilePattern.Replace(fileName, m =>
                            $"LCSaveFile{int.Parse(m.Groups["num"].Value) - 1}", 1);
                        // A new GUID per file keeps temp names distinct, and the original
                        // extension is kept.
                        string tempFile = $"WaterSavesTemp_{Guid.NewGuid():N}{Path.GetExtension(fileName)}";

                        var sourceSettings = new ES3Settings(fileName);
                        var tempSettings = new ES3Settings(tempFile);
                        var finalSettings = new ES3Settings(newFileName);

                        fileRenames.Add((sourceSettings, tempSettings, finalSettings));
                    }
                }

                // Rename to temporary files FIRST
                foreach (var (source, temp, _) in fileRenames)
                    ES3.RenameFile(source, temp);

                // Rename from temp to final destination
                foreach (var (_, temp, final) in fileRenames)
                    ES3.RenameFile(temp, final);
            }
        }
        [HarmonyPatch(typeof(MenuManager))]
        internal class MenuManager_patches {
            [HarmonyPatch("Awake")]
            [HarmonyPostfix]
            public static void Awake_Post(MenuManager __instance) {
                saveAmount = GetSaveCount();
                // Sized one past the file count, all true: with three files it has four entries.
                // The Start postfix may later set some to false.
                __instance.filesCompatible = new bool[saveAmount + 1];

                for (int i = 0; i < __instance.filesCompatible.Length; i++) {
                    __instance.filesCompatible[i] = true;
                }

                Debug.Log(saveAmount);
            }
            [HarmonyPatch("Start")]
            [HarmonyPrefix]
            public static void Start_Pre(MenuManager __instance) {
                // Returns early when the host screen or its vanilla FilesPanel is absent; that
                // panel is destroyed at the end of this method.
                GameObject hostPanel = __instance.HostSettingsScreen; if (hostPanel == null) return;
                Transform filesPanel = __instance.HostSettingsScreen.transform.Find("FilesPanel"); if (filesPanel == null) return;

                // In LAN mode, unless a plugin with that GUID is loaded, the server name field is
                // shown as a file-name box. Two toggles are moved 14 units down to make room.
                // lobbyNameInputField is pointed at the field, and the rename buttons read it.
                if (GameNetworkManager.Instance.disableSteam && !Chainloader.PluginInfos.ContainsKey("uk.1a3.lobbyimprovements")) {
                    __instance.HostSettingsOptionsLAN.transform.Find("Local").localPosition += new Vector3(0, -14, 0);
                    __instance.HostSettingsOptionsLAN.transform.Find("AllowRemote").localPosition += new Vector3(0, -14, 0);

                    Transform serverNameField = __instance.HostSettingsOptionsLAN.transform.Find("ServerNameField");
                    serverNameField.gameObject.SetActive(true);
                    serverNameField.Find("Text Area/Placeholder").GetComponent<TMP_Text>().text = "File name...";
                    __instance.lobbyNameInputField = serverNameField.GetComponent<TMP_InputField>();
                }

                GameObject fileSelector = Instantiate(WaterSavesMenu, hostPanel.transform);

                if (vanillaText.Value) {
                    fileSelector.transform.Find("UpgradedFilesPanel/EnterAName").GetComponent<TMP_Text>().text = "Save Files";
                }

                // Builds below 73 get a scroll sensitivity of 1.
                if (GameNetworkManager.Instance.gameVersionNum < 73) {
                    fileSelector.transform.Find("UpgradedFilesPanel/FilesScroll").GetComponent<ScrollRect>().scrollSensitivity = 1;
                }

                FieldInfo fileNameField = AccessTools.Field(typeof(SaveFileUISlot), "fileString");

                Transform emptyTemplate = fileSelector.transform.Find("UpgradedFilesPanel/FilesScroll/Content/FileSelector");
                Transform createNewFile = fileSelector.transform.Find("UpgradedFilesPanel/NewFile");
                Transform fileConfig = fileSelector.transform.Find("UpgradedFilesPanel/FileConfig");

                // The challenge button is removed on builds 45 and below, the same cut-off
                // Awake_Pre uses.
                if (GameNetworkManager.Instance.gameVersionNum <= 45) Destroy(fileSelector.transform.Find("UpgradedFilesPanel/ChallengeMoonButton").gameObject);

                // One slot per file: with three files, File0 to File2 get fileNum 0 to 2 and
                // LCSaveFile1 to LCSaveFile3.
                for (int i = 0; i < saveAmount; i++) {
                    Transform fileSelectorObj = Instantiate(emptyTemplate, fileSelector.transform.Find("UpgradedFilesPanel/FilesScroll/Content"));

                    Button deleteButton = fileSelectorObj.Find("DeleteButton").GetComponent<Button>();
                    Button renameButton = fileSelectorObj.Find("RenameButton").GetComponent<Button>();
                    TMP_Text fileName = fileSelectorObj.Find("Text (TMP)").GetComponent<TMP_Text>();

                    Transform deleteFileConfirm = hostPanel.transform.parent.Find("DeleteFileConfirmation");  

                    fileSelectorObj.gameObject.SetActive(true);
                    fileSelectorObj.gameObject.name = $"File{i}";

                    SaveFileUISlot saveFile = fileSelectorObj.GetComponent<SaveFileUISlot>();
                    saveFile.fileNum = i;
                    fileNameField.SetValue(saveFile, $"LCSaveFile{i + 1}");

                    // The label falls back to "File n" when the save holds no stored name.
                    if (!ES3.KeyExists("WaterSaves_SaveName", $"LCSaveFile{i + 1}")) fileName.text = $"File {i + 1}";
                    else fileName.text = ES3.Load<string>("WaterSaves_SaveName", $"LCSaveFile{i + 1}");

                    // The closure reads saveFile.fileNum at click time, so it follows the
                    // renumbering done by DeleteFile_Pre.
                    deleteButton.onClick.AddListener(delegate {
                        deleteFileConfirm.gameObject.SetActive(true);
                        deleteFileConfirm.Find("Panel/Back").GetComponent<Button>().Select();
                        deleteFileConfirm.Find("Panel/Delete").GetComponent<DeleteFileButton>().SetFileToDelete(saveFile.fileNum);
                        hostPanel.gameObject.SetActive(false);
                    });
                    // An empty box resets the label to "File n". The label is saved under the
                    // slot's current fileString, which is read at click time so it also follows
                    // renumbering.
                    renameButton.onClick.AddListener(delegate {
                        string newName = __instance.lobbyNameInputField.text;

                        if (string.IsNullOrEmpty(newName)) fileName.text = $"File {saveFile.fileNum + 1}";
                        else fileName.text = newName;
                        ES3.Save<string>("WaterSaves_SaveName", fileName.text, (string)fileNameField.GetValue(saveFile));
                    });
                }

                // With saves present, FileConfig starts hidden until SetButtonColor_Post shows it
                // for the new-file slot; with no saves it stays visible.
                if (saveAmount != 0) {
                    createNewFile.parent.Find("FileConfig").gameObject.SetActive(false);
                }

                // The new-file slot takes the next number: three saves give fileNum 3 and
                // LCSaveFile4.
                createNewFile.GetComponent<SaveFileUISlot>().fileNum = saveAmount;
                fileNameField.SetValue(createNewFile.GetComponent<SaveFileUISlot>(), $"LCSaveFile{saveAmount + 1}");

                // Range's upper bound is exclusive, so seeds run from 0 to 99999999.
                int newSeed = UnityEngine.Random.Range(0, 100000000);
                newFileSeed = newSeed;

                if (GameNetworkManager.Instance.gameVersionNum >= 80) {
                    fileConfig.Find("Seed/SeedNumberField").GetComponent<TMP_InputField>().text = newSeed.ToString();
                    fileConfig.Find("Seed/Randomize").GetComponent<Button>().onClick.AddListener(delegate {
                        int newSeed = UnityEngine.Random.Range(0, 100000000);
                        newFileSeed = newSeed;
                        fileConfig.Find("Seed/SeedNumberField").GetComponent<TMP_InputField>().text = newSeed.ToString();
                    });
                    fileConfig.Find("Seed/SeedNumberField").GetComponent<TMP_InputField>().onEndEdit.AddListener(delegate (string str) {
                        int newSeed;

                        // An empty field means seed 0; text that is no int keeps the seed in force.
                        if (String.IsNullOrEmpty(str)) newSeed = 0;
                        else if (!int.TryParse(str, out newSeed)) newSeed = newFileSeed;

                        // The clamp keeps typed seeds in that same range: "123456789" becomes
                        // 99999999 and "-5" becomes 0.
                        newSeed = Mathf.Clamp(newSeed, 0, 99999999);
                        fileConfig.Find("Seed/SeedNumberField").GetComponent<TMP_InputField>().text = newSeed.ToString();
                        newFileSeed = newSeed;
                    });
                }
                else {
                    // Before build 80 the seed controls are destroyed. The File section moves up
                    // 10 units and grows by 0.25 in each axis to fill the space.
                    Destroy(fileConfig.Find("Seed").gameObject);
                    Debug.LogWarning("This is pre v80 game build (Seed file options are disabled)");

                    fileConfig.Find("File").localPosition += new Vector3(0, 10, 0);
                    fileConfig.Find("File").localScale += new Vector3(0.25f, 0.25f, 0.25f);
                }

                // The name is held until StartOfRound's Start postfix writes it into the new save.
                fileConfig.Find("File/FileNameField").GetComponent<TMP_InputField>().onEndEdit.AddListener(delegate (string str) {
                    newFileName = str;
                });

                // The vanilla file panel is removed, and the instantiated prefab takes its place.
                Destroy(filesPanel.gameObject);
            }

            [HarmonyPatch("Start")]
            [HarmonyPostfix]
            public static void Start_Post(MenuManager __instance) {
                int saveAmount = GetSaveCount();

                // Array.Resize on a null array creates a new one. Growing keeps the existing
                // entries and fills new ones with false.
                if (__instance.filesCompatible == null || __instance.filesCompatible.Length < saveAmount) {
                    Array.Resize(ref __instance.filesCompatible, saveAmount);
                }

                bool anyIncompatible = false;

                // Starts at index 3, so only LCSaveFile4 and later are checked here; lower entries
                // keep their values.
                for (int i = 3; i < saveAmount; i++) {
                    string saveFileKey = $"LCSaveFile{i + 1}";
                    if (!ES3.FileExists(saveFileKey)) continue;

                    try {
                        // A save without the FileGameVers key reads as version 0.
                        int fileVersion = ES3.Load<int>("FileGameVers", saveFileKey, 0);

                        if (fileVersion < GameNetworkManager.Instance.compatibleFileCutoffVersion) {
                            __instance.filesCompatible[i] = false;
                            anyIncompatible = true;
                            Debug.LogWarning($"[WaterSaves]: Save {i + 1} is incompatible.");
                        }
                        else {
                            __instance.filesCompatible[i] = true;
                        }
                    }
                    catch (Exception e) {
                        // A failed load is logged, and that entry keeps its earlier value.
                        Debug.LogError($"[WaterSaves]: Failed to check save {i + 1}: {e}");
                    }
                }

                if (anyIncompatible) {
                    Debug.LogWarning("[WaterSaves]: One or more additional save files are incompatible.");

                    // The overload is chosen by build: two strings before 80, and two strings plus
                    // a bool from 80 on, matching the argument arrays below.
                    MethodInfo method = (GameNetworkManager.Instance.gameVersionNum < 80)
                        ? AccessTools.Method(typeof(MenuManager), "DisplayMenuNotification", new Type[] { typeof(string), typeof(string) })
                        : AccessTools.Method(typeof(MenuManager), "DisplayMenuNotification", new Type[] { typeof(string), typeof(string), typeof(bool) });

                    if (GameNetworkManager.Instance.gameVersionNum < 80) {
                        method.Invoke(__instance, new object[] {
                            $"Some of your save files may not be compatible with version {GameNetworkManager.Instance.compatibleFileCutoffVersion} and may be corrupted if you play them.",
                            "[ Back ]"
                        });
                    }
                    else {
                        method.Invoke(__instance, new object[] {
                            $"Some of your save files may not be compatible with version {GameNetworkManager.Instance.compatibleFileCutoffVersion} and may be corrupted if you play them.",
                            "[ Back ]",
                            true
                        });
                    }
                }
            }

        }
    }
}
