// Stand-in for the BepInEx mod loader: the plugin attribute, the plugin base class with its config file, and a plugin
// load that finds the [BepInPlugin] classes in the DLLs of a folder and starts each on one GameObject.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute {
        public string GUID { get; }
        /// <summary>
        /// Name and Version are dropped here; the BepInEx attribute keeps both as properties.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version) => this.GUID = GUID;
    }

    public static class Paths {
        public static string ConfigPath = Path.Combine("BepInEx", "config");
    }

    public class BaseUnityPlugin : MonoBehaviour {
        public ConfigFile Config { get; }
        protected BaseUnityPlugin() {
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T> {
        /// <summary>
        /// Setting Value only changes this object; in BepInEx it raises SettingChanged and, by
        /// default, saves the config file.
        /// </summary>
        public T Value { get; set; }
    }

    /// <summary>A section is a "[section]" line; an entry is "key = value" below it, with "## description" above.</summary>
    public class ConfigFile {
        private readonly string path;
        public ConfigFile(string path) => this.path = path;

        /// <summary>
        /// Each call reads the file again and returns a new entry; BepInEx returns the same entry
        /// for a key it has already bound.
        /// </summary>
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) {
            List<string> lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
            int start = lines.IndexOf($"[{section}]");
            int end = start < 0 ? -1 : lines.FindIndex(start + 1, line => line.StartsWith("["));
            string found = lines.Skip(start + 1).Take((end < 0 ? lines.Count : end) - start - 1).FirstOrDefault(line => line.StartsWith(key + " = "));
            if (start >= 0 && found != null) {
                return new ConfigEntry<T> { Value = (T)Convert.ChangeType(found.Substring(key.Length + 3), typeof(T), CultureInfo.InvariantCulture) };
            }
            if (start < 0) lines.AddRange(new[] { "", $"[{section}]" });
            lines.InsertRange(start < 0 ? lines.Count : start + 1, new[] { "", $"## {description}", $"{key} = {Convert.ToString(defaultValue, CultureInfo.InvariantCulture)}" });
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, lines);
            return new ConfigEntry<T> { Value = defaultValue };
        }
    }
}

namespace BepInEx.Bootstrap
{
    public class PluginInfo {
        public BaseUnityPlugin Instance;
    }

    public static class Chainloader {
        public static Dictionary<string, PluginInfo> PluginInfos = new Dictionary<string, PluginInfo>();

        public static void Load(string pluginFolder) {
            GameObject manager = new GameObject("BepInEx_Manager");
            foreach (string file in Directory.GetFiles(pluginFolder, "*.dll")) {
                Type[] types;
                try { types = Assembly.LoadFrom(file).GetTypes(); }
                catch (Exception e) when (e is BadImageFormatException || e is ReflectionTypeLoadException || e is FileLoadException) { continue; }
                foreach (Type type in types.Where(type => type.IsDefined(typeof(BepInPlugin)))) {
                    PluginInfos[type.GetCustomAttribute<BepInPlugin>().GUID] = new PluginInfo { Instance = (BaseUnityPlugin)manager.AddComponent(type) };
                }
            }
        }
    }
}
