// Small working replacement for the CSync config-sync library. There is no network here, so an
// entry's value is the one bound on this machine; ConfigManager keeps each registered config.
using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using CSync.Lib;

namespace CSync.Lib
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SyncedEntryField : Attribute { }

    public class SyncedEntry<T>
    {
        public readonly ConfigEntry<T> Entry;

        public SyncedEntry(ConfigEntry<T> entry) => Entry = entry;

        public T Value => Entry.Value;

        public static implicit operator T(SyncedEntry<T> entry) => entry.Value;
    }

    public class SyncedConfig2<T> where T : SyncedConfig2<T>
    {
        public SyncedConfig2(string guid) { }
    }

    public static class ConfigManager
    {
        public static readonly List<object> Registered = new();

        public static void Register<T>(SyncedConfig2<T> config) where T : SyncedConfig2<T> => Registered.Add(config);
    }
}

namespace CSync.Extensions
{
    public static class SyncedBindingExtensions
    {
        public static SyncedEntry<T> BindSyncedEntry<T>(this ConfigFile config, string section, string key, T defaultValue, string description) =>
            new SyncedEntry<T>(config.Bind(section, key, defaultValue, description));
    }
}
