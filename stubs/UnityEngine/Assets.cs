// Stand-in for Unity's asset loading: Resources, TextAsset, AssetBundle and SceneManager (the engine is not rebuilt here). Prefabs and bundles are JSON text, the stand-in's own form.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) => bytes = Encoding.UTF8.GetBytes(text);

        internal TextAsset(byte[] bytes) => this.bytes = bytes;

        public byte[] bytes { get; }

        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    }

    public static class Resources
    {
        /// <summary>path: under dataPath/Resources, no extension. A GameObject from "path.prefab" (a template:
        /// Instantiate makes the live copy); a TextAsset from any other "path.*".</summary>
        public static T Load<T>(string path) where T : Object
        {
            string full = Application.dataPath + "/Resources/" + path;
            string dir = Path.GetDirectoryName(full);
            string shortName = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == shortName && !f.EndsWith(".meta")).ToArray();
            string prefab = files.FirstOrDefault(f => f.EndsWith(".prefab"));
            if (prefab != null && typeof(T).IsAssignableFrom(typeof(GameObject)))
            {
                return (T)(Object)Prefab.Read(JObject.Parse(File.ReadAllText(prefab)));
            }
            string other = files.FirstOrDefault(f => !f.EndsWith(".prefab"));
            if (other != null && typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return (T)(Object)new TextAsset(File.ReadAllBytes(other)) { name = shortName };
            }
            return null;
        }
    }

    /// <summary>A bundle file is JSON: {"name":..., "assets":{"Assets/.../X.prefab": {prefab}, "Assets/.../Y.lua.bytes": "text"}}.</summary>
    public class AssetBundle : Object
    {
        JObject assets;

        /// <summary>Null when the file is missing or not a bundle.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            try
            {
                JObject j = JObject.Parse(File.ReadAllText(path));
                if (!(j["assets"] is JObject assets))
                {
                    return null;
                }
                return new AssetBundle { name = (string)j["name"], assets = assets };
            }
            catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>By full asset path or by file name without extension, ignoring case; null when absent or of another type.</summary>
        public T LoadAsset<T>(string name) where T : Object
        {
            JProperty p = assets.Properties().FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? assets.Properties().FirstOrDefault(x => string.Equals(Path.GetFileNameWithoutExtension(x.Name), name, StringComparison.OrdinalIgnoreCase));
            if (p == null)
            {
                return null;
            }
            if (p.Value is JObject prefab)
            {
                return Prefab.Read(prefab) as T;
            }
            return new TextAsset((string)p.Value) { name = Path.GetFileNameWithoutExtension(p.Name) } as T;
        }

        /// <summary>Lower case, as Unity gives them.</summary>
        public string[] GetAllAssetNames() => assets.Properties().Select(p => p.Name.ToLowerInvariant()).ToArray();

        public void Unload(bool unloadAllLoadedObjects) => destroyed = true;
    }

    /// <summary>Prefab JSON {"name":..., "components":["Full.Type.Name", ...], "children":[{...}, ...]} read into a template.</summary>
    static class Prefab
    {
        internal static GameObject Read(JObject j)
        {
            var go = new GameObject((string)j["name"], false);
            foreach (JToken component in (JArray)j["components"] ?? new JArray())
            {
                Type type = FindType((string)component);
                if (type == null)
                {
                    Debug.LogError("The referenced script " + component + " on " + go.name + " is missing!");
                    continue;
                }
                go.Attach(type);
            }
            foreach (JToken child in (JArray)j["children"] ?? new JArray())
            {
                Read((JObject)child).transform.SetParent(go.transform);
            }
            return go;
        }

        static Type FindType(string name)
        {
            Type found = Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            if (found == null)
            {
                try
                {
                    // The game's scripts live in Assembly-CSharp, which may not be loaded yet.
                    found = Assembly.Load("Assembly-CSharp").GetType(name);
                }
                catch (IOException)
                {
                }
            }
            return found;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>The game's scenes are not in the repo: LoadScene prints "LoadScene name" and makes it the active scene; no object is unloaded.</summary>
    public static class SceneManager
    {
        internal static string activeScene = "";

        public static void LoadScene(string sceneName)
        {
            System.Console.Out.WriteLine("LoadScene " + sceneName);
            activeScene = sceneName;
        }

        public static Scene GetActiveScene() => new Scene { name = activeScene };
    }
}
