// Stand-in for the Unity engine (UnityEngine.dll): Resources (prefabs the host registered, data files from Host.ResourcesFolder, blank art) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        public TextAsset() { m_Bytes = new byte[0]; }
        internal TextAsset(string name, byte[] bytes) { m_Name = name; m_Bytes = bytes; }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public byte[] bytes { get { return m_Bytes; } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] s_DataExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".tab" };

        internal static string Key(string path) { return (path ?? "").Replace('\\', '/').Trim('/'); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Key(path);
            GameObject prefab;
            if (Host.s_Prefabs.TryGetValue(key, out prefab) && !prefab.m_Destroyed)
            {
                if (systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                string text;
                if (Host.s_Texts.TryGetValue(key, out text)) return new TextAsset(Path.GetFileName(key), Encoding.UTF8.GetBytes(text));
                string file = FindFile(key);
                if (file != null) return new TextAsset(Path.GetFileName(key), File.ReadAllBytes(file));
            }
            if (systemTypeInstance == typeof(TextAsset)) return null;
            // A path with nothing at it still yields an object from here on, unlike Unity, whose
            // Load returns null when no asset is found.
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject)) return Host.CreatePrefab(key);
            return Placeholder(key, systemTypeInstance);
        }

        static string FindFile(string key)
        {
            string folder = Host.ResourcesFolder;
            if (string.IsNullOrEmpty(folder)) return null;
            string basePath = Path.Combine(folder, key);
            foreach (string ext in s_DataExtensions)
                if (File.Exists(basePath + ext)) return basePath + ext;
            string dir = Path.GetDirectoryName(basePath);
            string name = Path.GetFileName(basePath);
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, name + ".*"))
                    if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")) return f;
            return null;
        }

        // Art is not shipped: a blank of the kind asked for, named after the path (a prefab nobody registered is a blank one).
        internal static Object Placeholder(string key, Type type)
        {
            if (type == null || type.IsAbstract && type != typeof(Texture)) return null;
            string name = Path.GetFileName(key);
            Object o = null;
            if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(2, 2);
            else if (type == typeof(Material)) o = new Material(Shader.Find("Diffuse"));
            else if (type == typeof(AudioClip)) o = new AudioClip(name);
            else if (type == typeof(Font)) o = new Font(name);
            else if (type == typeof(Shader)) o = Shader.Find(name);
            else if (type == typeof(Mesh)) o = new Mesh();
            else if (type == typeof(AnimationClip)) o = new AnimationClip();
            else if (type == typeof(PhysicMaterial)) o = new PhysicMaterial();
            if (o != null) o.name = name;
            return o;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> r = new List<Object>();
            string key = Key(path);
            // Lists only prefabs the host registered, not data files, unlike Unity, which returns
            // every asset of the asked type in the folder.
            foreach (KeyValuePair<string, GameObject> kv in Host.s_Prefabs)
                if ((key.Length == 0 || kv.Key.StartsWith(key + "/")) && systemTypeInstance.IsInstanceOfType(kv.Value)) r.Add(kv.Value);
            return r.ToArray();
        }

        /// <summary>
        /// Empty in this stub; Unity frees the asset's memory.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Finished at once here, while Unity unloads unused assets asynchronously.
            AsyncOperation op = new AsyncOperation();
            op.m_Done = true;
            return op;
        }
    }
}
