// Stand-in for the Unity engine, with no rendering. AddComponent calls Awake as the engine does.
// AssetBundle reads the placeholder bundle, a line "path|field=value|..." an asset; the art is
// missing, so each GameObject field gets a blank prefab with one opaque material.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Stands in for the Unity engine types the plug-in uses, with plain fields and no rendering.
    /// </summary>
    public class Object { }

    public class MonoBehaviour : Object { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Material : Object
    {
        public int renderQueue;
    }

    public class MeshRenderer : Object
    {
        public Material[] materials;
    }

    public class GameObject : Object
    {
        private readonly List<Object> components = new();

        public T AddComponent<T>() where T : Object, new()
        {
            var component = new T();
            components.Add(component);
            typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            return component;
        }

        /// <summary>
        /// Only this GameObject's own components are searched, since these objects have no
        /// children; Unity also searches child objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => components.OfType<T>().ToArray();
    }

    public class AssetBundle : Object
    {
        private readonly Dictionary<string, string[]> assets = new();

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
                return null;
            var bundle = new AssetBundle();
            foreach (string[] fields in File.ReadAllLines(path).Select(line => line.Split('|')))
                bundle.assets[fields[0]] = fields;
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object, new()
        {
            if (!assets.TryGetValue(name, out string[] fields))
                return null;
            var asset = new T();
            foreach (string[] pair in fields.Skip(1).Select(field => field.Split('=', 2)))
                typeof(T).GetField(pair[0]).SetValue(asset, pair[1]);
            foreach (FieldInfo info in typeof(T).GetFields().Where(info => info.FieldType == typeof(GameObject)))
                info.SetValue(asset, BlankPrefab());
            return asset;
        }

        private static GameObject BlankPrefab()
        {
            var prefab = new GameObject();
            prefab.AddComponent<MeshRenderer>().materials = new[] { new Material { renderQueue = 2000 } };
            return prefab;
        }
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }
}
