// Stand-in for the Unity engine (not Unity's code): Resources reads the project's Resources
// folder (copied beside the build), PlayerPrefs keeps preferences in memory.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

    public static class Resources
    {
        /// <summary>The Resources folder; by default the one copied beside the build.</summary>
        public static string mRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> mLoaded = new Dictionary<string, Object>();

        /// <summary>
        /// The path has no extension. .txt and .xml give a TextAsset, .mat a Material (whose text
        /// names its main texture), .prefab a blank GameObject kept out of the scene, .asset a Mesh.
        /// </summary>
        public static Object Load(string path)
        {
            if (mLoaded.TryGetValue(path, out var loaded) && loaded != null) return loaded;
            string dir = Path.Combine(mRoot, Path.GetDirectoryName(path) ?? string.Empty), name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, name + ".*"))
            {
                if (Path.GetFileNameWithoutExtension(file) != name) continue;
                Object asset = null;
                switch (Path.GetExtension(file).ToLowerInvariant())
                {
                    case ".txt": case ".xml": asset = new TextAsset { text = File.ReadAllText(file) }; break;
                    case ".mat":
                        string texture = File.ReadAllText(file).Trim();
                        asset = new Material { mainTexture = texture.Length > 0 ? new Texture { name = texture } : null };
                        break;
                    case ".prefab": asset = Host.Prefab(name); break;
                    case ".asset": asset = new Mesh(); break;
                }
                if (asset == null) continue;
                asset.name = name;
                return mLoaded[path] = asset;
            }
            return null;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var found = new List<Object>();
            foreach (var o in Scene.mObjects) if (type.IsInstanceOfType(o)) found.Add(o);
            return found.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload) { Scene.Forget(assetToUnload); }

        /// <summary>
        /// Does nothing; Unity unloads assets that are no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values last only as long as the process; Unity's PlayerPrefs are written to disk and
        /// kept between runs.
        /// </summary>
        static readonly Dictionary<string, object> mPrefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue) { return mPrefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static void SetInt(string key, int value) { mPrefs[key] = value; }
        public static float GetFloat(string key, float defaultValue) { return mPrefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static void SetFloat(string key, float value) { mPrefs[key] = value; }
        public static string GetString(string key, string defaultValue) { return mPrefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetString(string key, string value) { mPrefs[key] = value; }
        public static bool HasKey(string key) { return mPrefs.ContainsKey(key); }
        public static void DeleteKey(string key) { mPrefs.Remove(key); }
        public static void DeleteAll() { mPrefs.Clear(); }
    }
}
