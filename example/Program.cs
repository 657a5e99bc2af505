// The host's part: makes the game's manager, loads the plugin from its DLL as the mod loader does, opens the main
// menu and prints it (texts, and a list's scroll sensitivity), then takes one command a line: click PATH, type PATH TEXT, host.
// Arguments: the game's data folder (saves, BepInEx/config), the game build (default 80), and "lan" for no Steam.
using System;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

string data = Path.GetFullPath(args.Length > 0 ? args[0] : "game");
Directory.CreateDirectory(data);
Application.persistentDataPath = data;
Paths.ConfigPath = Path.Combine(data, "BepInEx", "config");
GameNetworkManager.Instance = new GameNetworkManager { disableSteam = args.Contains("lan") };
if (args.Length > 1 && int.TryParse(args[1], out int build)) GameNetworkManager.Instance.gameVersionNum = build;
Chainloader.Load(AppContext.BaseDirectory);
Game.OpenMenu();

for (string line = ""; line != null; line = Console.ReadLine()) {
    string[] words = line.Split(' ', 3);
    Transform target = Object.FindObjectsOfType<Transform>().FirstOrDefault(transform => PathOf(transform).EndsWith("/" + words.ElementAtOrDefault(1)));
    try {
        if (words[0] == "host") Game.Host();
        else if (words[0] == "click" && target?.GetComponent<Button>() is Button button) button.onClick.Invoke();
        else if (words[0] == "click" && target?.GetComponent<SaveFileUISlot>() is SaveFileUISlot slot) slot.SelectFile();
        else if (words[0] == "type" && target?.GetComponent<TMP_InputField>() is TMP_InputField field) {
            field.text = words.ElementAtOrDefault(2) ?? "";
            field.onEndEdit.Invoke(field.text);
        }
        else if (line != "") Console.WriteLine("Commands: click PATH, type PATH TEXT, host (PATH: the end of an active object's path)");
    }
    catch (Exception e) {
        Debug.LogError(e);
    }
    foreach (Transform root in Object.FindObjectsOfType<Transform>().Where(transform => transform.parent == null)) Print(root, "");
    Console.WriteLine($"Current save: {GameNetworkManager.Instance.currentSaveFileName}");
}

static string PathOf(Transform transform) => (transform.parent == null ? "" : PathOf(transform.parent)) + "/" + transform.name;

static void Print(Transform transform, string indent) {
    if (!transform.gameObject.activeSelf) return;
    string text = transform.GetComponent<TMP_Text>()?.text ?? transform.GetComponent<TMP_InputField>()?.text
        ?? transform.GetComponent<ScrollRect>()?.scrollSensitivity.ToString();
    Console.WriteLine(indent + transform.name + (text == null ? "" : $" \"{text}\""));
    foreach (Transform child in transform) Print(child, indent + "  ");
}
