// Stand-in for the ES3 save library: each save file is a JSON object of keys, stored under
// Application.persistentDataPath and named exactly as given.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public class ES3Settings {
    public string path;
    public ES3Settings(string path) => this.path = path;
    internal string FullPath => Path.Combine(Application.persistentDataPath, path);
}

public static class ES3 {
    private static JsonObject Read(string file) {
        string path = new ES3Settings(file).FullPath;
        return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
    }

    public static void Save<T>(string key, T value, string filePath) {
        JsonObject keys = Read(filePath);
        // Each key holds the bare JSON value; ES3 stores it as an object with its type name and
        // the value.
        keys[key] = JsonSerializer.SerializeToNode(value);
        File.WriteAllText(new ES3Settings(filePath).FullPath, keys.ToJsonString());
    }
    public static T Load<T>(string key, string filePath) {
        if (!Read(filePath).TryGetPropertyValue(key, out JsonNode value)) throw new KeyNotFoundException($"Key \"{key}\" was not found in file \"{filePath}\".");
        return value.Deserialize<T>();
    }
    public static T Load<T>(string key, string filePath, T defaultValue) {
        return Read(filePath).TryGetPropertyValue(key, out JsonNode value) ? value.Deserialize<T>() : defaultValue;
    }
    public static bool KeyExists(string key, string filePath) => Read(filePath).ContainsKey(key);
    public static bool FileExists(string filePath) => File.Exists(new ES3Settings(filePath).FullPath);
    public static void DeleteFile(ES3Settings settings) => File.Delete(settings.FullPath);
    public static void RenameFile(ES3Settings oldSettings, ES3Settings newSettings) => File.Move(oldSettings.FullPath, newSettings.FullPath);
}
