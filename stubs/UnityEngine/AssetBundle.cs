// Stand-in for Unity's API: UnityEngine.AssetBundle. A bundle here is a zip archive (or a directory) of Resources-style
// files; an asset's name is its file name without extension and its kind follows the extension, as for Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Reads every file of a directory (sorted ordinally) or every non-folder entry of a zip into
    /// memory at once, keeping only file names. A file becomes an asset through Resources on first
    /// request, and the asset is cached per file name and kind until it is destroyed or the bundle
    /// is unloaded.
    /// </summary>
    public class AssetBundle : Object
    {
        readonly List<(string fileName, byte[] data)> m_Files = new List<(string, byte[])>();
        readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        /// <summary>The bundle at path (a zip file or a directory); null when nothing readable is there.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            var bundle = new AssetBundle { name = Path.GetFileName(path ?? "") };
            try
            {
                if (Directory.Exists(path))
                {
                    var files = Directory.GetFiles(path, "*", SearchOption.AllDirectories);
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (var f in files) bundle.m_Files.Add((Path.GetFileName(f), File.ReadAllBytes(f)));
                    return bundle;
                }
                if (!File.Exists(path)) return null;
                using (var zip = ZipFile.OpenRead(path))
                    foreach (var entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/")) continue;
                        using (var s = entry.Open())
                        using (var m = new MemoryStream())
                        {
                            s.CopyTo(m);
                            bundle.m_Files.Add((entry.Name, m.ToArray()));
                        }
                    }
                return bundle;
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
        }

        Object Get(string fileName, byte[] data, Type wanted)
        {
            var kind = Resources.KindFor(fileName, wanted);
            if (kind == null) return null;
            string key = fileName + "|" + kind.Name;
            if (!m_Loaded.TryGetValue(key, out var asset) || IsNull(asset))
                m_Loaded[key] = asset = Resources.Create(fileName, data, kind);
            return asset;
        }

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public Object LoadAsset(string name, Type type)
        {
            string wanted = Path.GetFileNameWithoutExtension(name ?? "");
            foreach (var (fileName, data) in m_Files)
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(fileName), wanted, StringComparison.OrdinalIgnoreCase)) continue;
                var asset = Get(fileName, data, type);
                if (asset != null) return asset;
            }
            return null;
        }

        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public Object[] LoadAllAssets(Type type)
        {
            var list = new List<Object>();
            foreach (var (fileName, data) in m_Files)
            {
                var asset = Get(fileName, data, type);
                if (asset != null) list.Add(asset);
            }
            return list.ToArray();
        }

        /// <summary>Forgets the bundle; with true also destroys the assets it gave out.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var asset in m_Loaded.Values) DestroyImmediate(asset, true);
            m_Loaded.Clear();
            m_Files.Clear();
            m_Destroyed = true;
        }
    }
}
