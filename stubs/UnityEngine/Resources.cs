// Stand-in for Unity's Resources and TextAsset (UnityEngine): assets are files under Player.ResourcesPath
// named by their path without extension: .prefab files (plain XML prefabs, see PrefabReader) give a
// GameObject asset, .xml/.txt/.bytes a TextAsset, audio files (zero-byte placeholders) a blank AudioClip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] FBytes;

        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            FBytes = bytes;
        }

        /// <summary>The file as UTF-8 text, without a byte order mark.</summary>
        public string text { get { return new UTF8Encoding(false).GetString(FBytes).TrimStart('\uFEFF'); } }

        /// <summary>The file's raw bytes (a byte order mark is kept).</summary>
        public byte[] bytes { get { return (byte[])FBytes.Clone(); } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();

        internal static void ClearCache() { Cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>The asset at path (no extension) of that type, or null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string full = Path.Combine(Player.ResourcesPath, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            string stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            List<string> files = new List<string>();
            foreach (string f in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(f), stem, StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta")) files.Add(f);
            files.Sort((a, b) => Rank(a) != Rank(b) ? Rank(a) - Rank(b) : string.CompareOrdinal(a, b));
            foreach (string f in files)
            {
                Object asset = LoadFile(f);
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        static int Rank(string file) { return file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) ? 0 : 1; }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        /// <summary>Every asset of that type in the folder and its subfolders.</summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> list = new List<Object>();
            string dir = Path.Combine(Player.ResourcesPath, path ?? "");
            if (!Directory.Exists(dir)) return list.ToArray();
            string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
            Array.Sort(files, string.CompareOrdinal);
            foreach (string f in files)
            {
                if (f.EndsWith(".meta")) continue;
                Object asset = LoadFile(f);
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) list.Add(asset);
            }
            return list.ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { Done = true };
        }

        /// <summary>One asset per file, the same object on every load.</summary>
        internal static Object LoadFile(string file)
        {
            Object asset;
            if (Cache.TryGetValue(file, out asset)) return asset;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab": asset = PrefabReader.LoadPrefab(file); break;
                case ".xml": case ".txt": case ".bytes": case ".json": case ".csv": asset = new TextAsset(name, File.ReadAllBytes(file)); break;
                case ".ogg": case ".wav": case ".mp3": case ".aif": case ".aiff": asset = new AudioClip(name); break;
                default: return null;
            }
            Cache[file] = asset;
            return asset;
        }
    }
}
