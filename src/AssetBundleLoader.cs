/*
 * Loads assets and atlases out of AssetBundles on disk, using the name-to-path map read from
 * Resources at init. OnInit builds one cache entry per mapped name. LoadAsset and the async path
 * look up that entry, derive its bundle from the path's folder, open the bundle once and keep it
 * in _bundleDic, then pull the asset out by its file name. Atlas loading takes every asset from a
 * folder's bundle and fills the matching entries. After a group release, bundles holding no loaded
 * entry are unloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// AssetBundle资源加载器(EResourceLoadType.AssetBundle)
/// AssetBundle先从下载目录(PathTool.DownloadAssetBundlePath_Save)读取，没有再从StreamingAssets读取
/// 资源所在的AssetBundle由资源映射表中的路径决定：目录小写并把'/'换成'_'，
/// 例如 UI/Page_City 在 ui 中，Atlas/common_icon_asset/block_1 在 atlas_common_icon_asset 中
/// </summary>
public class AssetBundleLoader : BaseResourceLoader
{
    #region 字段

    //资源名->资源路径(同ResourceLoader的映射表)
    private Dictionary<string, string> _assetName2pathDic = new Dictionary<string, string>();

    /// <summary>
    /// One entry per name in the map, created up front; a name missing from the map has no entry,
    /// so every lookup of it fails.
    /// </summary>
    private readonly Dictionary<string, CachedAssetInfo> _cachedAssetDic = new Dictionary<string, CachedAssetInfo>();

    //已加载的AssetBundle
    private readonly Dictionary<string, AssetBundle> _bundleDic = new Dictionary<string, AssetBundle>();

    #endregion

    #region 重写

    protected override void OnInit()
    {
        // The map is read from Resources even in bundle mode, so the map text asset has to be
        // built into the player.
        string jsonStr = Resources.Load<TextAsset>(PathTool.ResourceMapName).text;
        _assetName2pathDic = JsonHelper.DeserializeObject<Dictionary<string, string>>(jsonStr);

        foreach (var item in _assetName2pathDic)
        {
            CachedAssetInfo info = new CachedAssetInfo();
            info.Name = item.Key;
            _cachedAssetDic[item.Key] = info;
        }
    }

    protected override IEnumerator DoLoadAtlasAsync(string atlasName, string groupName, Action<bool> onComplete)
    {
        // Waits one frame before loading, so the callback never runs inside the caller's own call.
        yield return null;
        LogUtil.Log("开始加载atlas:" + atlasName);

        bool success = false;
        // The bundle name comes from the atlas folder, e.g. Atlas/ plus common_icon_asset gives
        // atlas_common_icon_asset.
        AssetBundle bundle = GetBundle(GetBundleName(PathTool.SpriteAssetFolderPath_Relative + atlasName));
        if (bundle != null)
        {
            // Each asset in the bundle is matched to an entry by its object name, so each sprite
            // name has to be a key in the map.
            foreach (var obj in bundle.LoadAllAssets())
            {
                CachedAssetInfo cachedInfo = GetCachedAssetInfo(obj.name);
                if (cachedInfo == null)
                {
                    LogUtil.LogError("加载图集图片失败,atlasName = " + atlasName + ",spriteName = " + obj.name);
                    continue;
                }

                cachedInfo.AssetObject = obj;
                cachedInfo.LoadState = AssetLoadState.Loaded;
                cachedInfo.ResetAccessTime();
                ChangeGroup(cachedInfo, true, groupName);
            }

            // Success only means the bundle opened; sprites with no entry are logged and skipped
            // without failing the atlas.
            success = true;
        }

        if (onComplete != null)
        {
            onComplete(success);
        }
    }

    public override T LoadAsset<T>(string assetName, UnityEngine.Object referenceObj, string groupName, bool isPermanent)
    {
        CachedAssetInfo cachedInfo = GetCachedAssetInfo(assetName);
        // A name with no entry, or an asset that can't be pulled from its bundle, returns null
        // before any group or reference is recorded.
        if (cachedInfo == null || !LoadAssetObject(cachedInfo))
        {
            LogUtil.LogError("加载资源失败,assetName = " + assetName);
            return null;
        }

        if (referenceObj != null)
        {
            // While this object is alive, the reference keeps the asset from being unloaded on
            // group release.
            cachedInfo.AddReferenceObj(referenceObj);
        }

        if (!string.IsNullOrEmpty(groupName) && !cachedInfo.HasCachedTheGroup(groupName))
        {
            ChangeGroup(cachedInfo, true, groupName);
        }

        // Permanence only ever turns on; a later non-permanent load never clears it.
        cachedInfo.IsPermanent = cachedInfo.IsPermanent || isPermanent;

        // The type check runs after the group and reference were recorded, so a wrong T still
        // leaves the asset cached in the group.
        if (!(cachedInfo.AssetObject is T))
        {
            LogUtil.LogError(string.Format("加载资源失败,assetName = {0},type = {1},T = {2}", assetName, cachedInfo.AssetObject.GetType(), typeof(T)));
            return null;
        }

        return cachedInfo.AssetObject as T;
    }

    protected override IEnumerator DoLoadAssetAsync(AssetReqInfo assetReqInfo, Action<CachedAssetInfo, bool, UnityEngine.Object> onFinished)
    {
        yield return null;

        CachedAssetInfo cachedInfo = GetCachedAssetInfo(assetReqInfo.AssetName);
        bool success = cachedInfo != null && LoadAssetObject(cachedInfo);
        if (onFinished != null)
        {
            // On failure the callback gets null for both the entry and the object, so callers must
            // check the flag.
            onFinished(success ? cachedInfo : null, success, success ? cachedInfo.AssetObject : null);
        }
    }

    protected override CachedAssetInfo GetCachedAssetInfo(string assetName)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return null;
        }

        CachedAssetInfo cachedInfo;
        // Unknown names are logged, and the out parameter leaves cachedInfo null, which is
        // returned.
        if (!_cachedAssetDic.TryGetValue(assetName, out cachedInfo))
        {
            LogUtil.LogError("获取资源失败，“" + assetName + "”不存在");
        }

        return cachedInfo;
    }

    protected override List<CachedAssetInfo> GetCachedAssetInfoListWithCondition(Func<CachedAssetInfo, bool> condition)
    {
        List<CachedAssetInfo> ls = new List<CachedAssetInfo>();
        AOTSafe.Foreach(_cachedAssetDic, delegate(KeyValuePair<string, CachedAssetInfo> item)
        {
            if (condition(item.Value))
            {
                ls.Add(item.Value);
            }
        });

        return ls;
    }

    #endregion

    #region AssetBundle

    //从AssetBundle中取出资源对象
    private bool LoadAssetObject(CachedAssetInfo cachedInfo)
    {
        // An entry whose object is already set skips the bundle entirely and is only marked loaded
        // again.
        if (cachedInfo.AssetObject == null)
        {
            string path;
            if (!_assetName2pathDic.TryGetValue(cachedInfo.Name, out path))
            {
                return false;
            }

            // E.g. path UI/Page_City gives bundle ui, and the asset is requested from it as
            // Page_City.
            AssetBundle bundle = GetBundle(GetBundleNameOfPath(path));
            if (bundle == null)
            {
                return false;
            }

            // The asset name inside the bundle is the last path segment; a path with no slash uses
            // the whole path.
            cachedInfo.AssetObject = bundle.LoadAsset(path.Substring(path.LastIndexOf('/') + 1));
            if (cachedInfo.AssetObject == null)
            {
                return false;
            }
        }

        cachedInfo.LoadState = AssetLoadState.Loaded;
        cachedInfo.ResetAccessTime();
        return true;
    }

    //目录 -> AssetBundle名
    private static string GetBundleName(string folder)
    {
        // Trims leading and trailing slashes, turns inner slashes into underscores and lowercases,
        // so Atlas/Foo/ becomes atlas_foo.
        return folder.Trim('/').Replace('/', '_').ToLower();
    }

    //资源路径 -> 所在的AssetBundle名
    private static string GetBundleNameOfPath(string path)
    {
        // For a path with no slash, the index -1 is clamped to 0, giving an empty folder and an
        // empty bundle name.
        return GetBundleName(path.Substring(0, Math.Max(0, path.LastIndexOf('/'))));
    }

    private AssetBundle GetBundle(string bundleName)
    {
        AssetBundle bundle;
        if (_bundleDic.TryGetValue(bundleName, out bundle))
        {
            return bundle;
        }

        // 下载目录优先，没有再读包内的
        string path = PathTool.DownloadAssetBundlePath_Save + "/" + bundleName;
        // The downloaded copy is used when it exists as a file or a folder; otherwise the
        // StreamingAssets copy is tried.
        if (!File.Exists(path) && !Directory.Exists(path))
        {
            path = Application.streamingAssetsPath + "/" + bundleName;
        }

        bundle = AssetBundle.LoadFromFile(path);
        // A failed open is not cached, so the next request tries the file again.
        if (bundle == null)
        {
            LogUtil.LogError("加载AssetBundle失败,path = " + path);
            return null;
        }

        _bundleDic[bundleName] = bundle;
        return bundle;
    }

    //卸载没有已加载资源的AssetBundle(它给出的对象仍然有效)
    protected override void OnGroupReleased()
    {
        HashSet<string> keptBundles = new HashSet<string>();
        // Entries in Loading or Loaded keep their bundle; entries the release just unloaded are
        // back to None and keep nothing.
        foreach (CachedAssetInfo info in GetCachedAssetInfoListWithCondition(item => item.LoadState != AssetLoadState.None))
        {
            // Every cached entry was built from a map key in OnInit, so this lookup finds its
            // path.
            keptBundles.Add(GetBundleNameOfPath(_assetName2pathDic[info.Name]));
        }

        // Iterates a copy of the keys because entries are removed from the dictionary inside the
        // loop.
        foreach (string bundleName in new List<string>(_bundleDic.Keys))
        {
            if (!keptBundles.Contains(bundleName))
            {
                // Unload(false) frees the bundle but leaves the objects already taken from it
                // alive.
                _bundleDic[bundleName].Unload(false);
                _bundleDic.Remove(bundleName);
            }
        }
    }

    /// <summary>
    /// Unity calls this when the loader's object is destroyed; every open bundle is released
    /// without destroying loaded objects.
    /// </summary>
    private void OnDestroy()
    {
        foreach (var item in _bundleDic)
        {
            item.Value.Unload(false);
        }

        _bundleDic.Clear();
    }

    #endregion
}
