// Stand-in for the BepInEx mod loader: the plug-in attribute, and the base class that gives a
// plug-in its logger and its config file (BepInEx/config/<GUID>.cfg under the current folder),
// which keeps the values the file holds and writes each bound entry back with its description.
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
    /// <summary>
    /// Stands in for BepInEx's plug-in attribute, logger, plug-in base class and config classes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public readonly string GUID, Name;

        /// <summary>
        /// Version is accepted but not stored here, whereas the real attribute keeps it as the
        /// plug-in's version.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
        }
    }

    public class LogSource
    {
        private readonly string name;

        public LogSource(string name) => this.name = name;

        public void LogInfo(object data) => Console.WriteLine($"[Info: {name}] {data}");
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
            Logger = new LogSource(info.Name);
        }

        public ConfigFile Config { get; }

        public LogSource Logger { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value;

        public override string ToString() => Convert.ToString(Value, CultureInfo.InvariantCulture);
    }

    public class ConfigFile
    {
        private readonly string path;
        private readonly Dictionary<(string section, string key), string> stored = new();
        private readonly Dictionary<(string section, string key), (string description, object entry)> bound = new();

        public ConfigFile(string path)
        {
            this.path = path;
            string section = "";
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
            {
                string[] pair = line.Split('=', 2);
                if (line.StartsWith("["))
                    section = line.Trim().Trim('[', ']');
                else if (pair.Length == 2 && !line.StartsWith("#"))
                    stored[(section, pair[0].Trim())] = pair[1].Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            // Stored text that Convert.ChangeType cannot convert throws here; BepInEx instead logs
            // a warning and keeps the default value.
            if (!bound.ContainsKey((section, key)))
                bound[(section, key)] = (description, new ConfigEntry<T> { Value = stored.TryGetValue((section, key), out string text) ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue });
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, bound.GroupBy(entry => entry.Key.section).SelectMany(group => group.SelectMany(entry =>
                entry.Value.description.Split('\n').Select(line => "## " + line).Append($"{entry.Key.key} = {entry.Value.entry}").Append("")).Prepend($"[{group.Key}]")));
            return (ConfigEntry<T>)bound[(section, key)].entry;
        }
    }
}
