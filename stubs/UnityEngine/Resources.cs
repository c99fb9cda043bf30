// Stand-in for Unity's API: UnityEngine.Resources. Reads <dataPath>/Resources by path without extension ('/'-separated);
// the file's extension gives the asset: .objects GameObject (a prefab template), .json .txt .bytes .csv .xml TextAsset,
// .png .jpg Sprite, .wav .ogg .mp3 AudioClip, .controller RuntimeAnimatorController,
// .ttf .otf Font. An asset is loaded once and then shared, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string Root => Path.Combine(Application.dataPath, "Resources");

        internal static void Reset() => s_Cache.Clear();

        internal static Type KindOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".objects": return typeof(GameObject);
                case ".json": case ".txt": case ".bytes": case ".csv": case ".xml": return typeof(TextAsset);
                case ".png": case ".jpg": case ".jpeg": return typeof(Sprite);
                case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
                case ".controller": return typeof(RuntimeAnimatorController);
                case ".ttf": case ".otf": return typeof(Font);
                default: return null;
            }
        }

        static IEnumerable<string> FilesFor(string path)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            int slash = path.LastIndexOf('/');
            string dir = Path.Combine(Root, slash < 0 ? "" : path.Substring(0, slash));
            string name = slash < 0 ? path : path.Substring(slash + 1);
            if (!Directory.Exists(dir)) yield break;
            var files = Directory.GetFiles(dir);
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var f in files)
                if (Path.GetFileNameWithoutExtension(f) == name && KindOf(f) != null) yield return f;
            foreach (var f in files)
                if (Path.GetFileNameWithoutExtension(f) != name && string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && KindOf(f) != null)
                    yield return f;
        }

        static Object LoadFile(string file, Type wanted)
        {
            var kind = KindFor(file, wanted);
            if (kind == null) return null;
            string key = file + "|" + kind.Name;
            if (s_Cache.TryGetValue(key, out var cached) && !Object.IsNull(cached)) return cached;
            var asset = Create(Path.GetFileName(file), File.ReadAllBytes(file), kind);
            s_Cache[key] = asset;
            return asset;
        }

        /// <summary>The asset type the file gives when asked for wanted; null if none.</summary>
        internal static Type KindFor(string file, Type wanted)
        {
            var kind = KindOf(file);
            if (kind == null) return null;
            return wanted.IsAssignableFrom(kind) ? kind : null;
        }

        /// <summary>Makes the asset of that kind from a file's name and content.</summary>
        internal static Object Create(string fileName, byte[] data, Type kind)
        {
            string name = Path.GetFileNameWithoutExtension(fileName);
            if (kind == typeof(GameObject))
            {
                var text = new TextAsset(data).text.Replace("\r\n", "\n").Split('\n');
                return ObjectList.LoadPrefab(name, text, fileName);
            }
            if (kind == typeof(TextAsset)) return new TextAsset(data) { name = name };
            if (kind == typeof(Sprite)) return new Sprite { name = name };
            if (kind == typeof(AudioClip)) return AudioClip.FromFile(name, data);
            if (kind == typeof(RuntimeAnimatorController)) return RuntimeAnimatorController.FromText(name, new TextAsset(data).text);
            if (kind == typeof(Font)) return new Font(name);
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (var file in FilesFor(path))
            {
                var asset = LoadFile(file, systemTypeInstance ?? typeof(Object));
                if (asset != null) return asset;
            }
            return null;
        }

        /// <summary>Every asset in the folder at path and below (or the asset at path), in path order.</summary>
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var list = new List<Object>();
            string dir = Path.Combine(Root, (path ?? "").Replace('\\', '/').Trim('/'));
            if (Directory.Exists(dir))
            {
                var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (var f in files)
                {
                    var asset = LoadFile(f, systemTypeInstance);
                    if (asset != null) list.Add(asset);
                }
            }
            else
            {
                var one = Load(path, systemTypeInstance);
                if (one != null) list.Add(one);
            }
            return list.ToArray();
        }

        /// <summary>Done on the next frame, its asset loaded then.</summary>
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { m_Path = path, m_Type = type };
            Scheduler.Track(request);
            return request;
        }

        /// <summary>Forgets the loaded asset (not a GameObject), so that a later Load gives a fresh one.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload == null || assetToUnload is GameObject || assetToUnload is Component) return;
            foreach (var key in new List<string>(s_Cache.Keys))
                if (ReferenceEquals(s_Cache[key], assetToUnload)) s_Cache.Remove(key);
        }
    }
}
