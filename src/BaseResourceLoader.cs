/*
 * Base for resource loaders: subclasses supply the cache lookup and the per-asset and per-atlas
 * coroutines, while this class runs batches of them, tracks group membership and releases groups.
 * Batch loads start one coroutine per name on this MonoBehaviour and count callbacks until all
 * have answered. A group release removes the group from each entry holding it and unloads entries
 * left with no group, no permanence, no living reference and no load in progress. It then lets the
 * subclass clean up its containers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源加载器基类：按名字加载资源和图集，把资源放进组里，释放组时卸载不再需要的资源
/// 子类(ResourceLoader、AssetBundleLoader)决定资源从哪里来
/// </summary>
public abstract class BaseResourceLoader : MonoBehaviour
{
    #region 初始化

    public void Init(Action onFinished)
    {
        // Init is synchronous: OnInit runs to completion before the callback.
        OnInit();
        if (onFinished != null)
        {
            onFinished();
        }
    }

    protected abstract void OnInit();

    #endregion

    #region 加载

    /// <summary>
    /// 异步加载一组资源，全部结束后回调(只包含加载成功的资源)
    /// </summary>
    public void LoadAssetAsync(List<string> assetNameList, Action<Dictionary<string, UnityEngine.Object>> onFinished,
        string groupName, bool isPermanent)
    {
        Dictionary<string, UnityEngine.Object> dic = new Dictionary<string, UnityEngine.Object>();
        int total = assetNameList.Count;
        int finishedCount = 0;
        foreach (string assetName in assetNameList)
        {
            AssetReqInfo req = new AssetReqInfo();
            req.AssetName = assetName;
            StartCoroutine(DoLoadAssetAsync(req, delegate(CachedAssetInfo info, bool success, UnityEngine.Object assetObj)
            {
                if (success && info != null)
                {
                    ChangeGroup(info, true, groupName);
                    info.IsPermanent = info.IsPermanent || isPermanent;
                    // Results are keyed by the requested name, not by the loaded object's name.
                    dic[req.AssetName] = assetObj;
                }

                // Failures count toward the total, so the callback still fires; e.g. 3 names with
                // 1 failure fire once with 2 entries.
                finishedCount++;
                if (finishedCount >= total && onFinished != null)
                {
                    onFinished(dic);
                }
            }));
        }
    }

    public abstract T LoadAsset<T>(string assetName, UnityEngine.Object referenceObj, string groupName, bool isPermanent)
        where T : UnityEngine.Object;

    /// <summary>
    /// 异步加载一组图集，全部结束后回调，全部成功时为true
    /// </summary>
    public void LoadAtlasAsync(List<string> atlasNameList, string groupName, Action<bool> onComplete)
    {
        int total = atlasNameList.Count;
        int finishedCount = 0;
        bool allSuccess = true;
        foreach (string atlasName in atlasNameList)
        {
            StartCoroutine(DoLoadAtlasAsync(atlasName, groupName, delegate(bool success)
            {
                // One failed atlas makes the whole result false, but the other atlases still load.
                allSuccess = allSuccess && success;
                finishedCount++;
                if (finishedCount >= total && onComplete != null)
                {
                    onComplete(allSuccess);
                }
            }));
        }
    }

    protected abstract IEnumerator DoLoadAtlasAsync(string atlasName, string groupName, Action<bool> onComplete);

    protected abstract IEnumerator DoLoadAssetAsync(AssetReqInfo assetReqInfo, Action<CachedAssetInfo, bool, UnityEngine.Object> onFinished);

    #endregion

    #region 缓存和组

    protected abstract CachedAssetInfo GetCachedAssetInfo(string assetName);

    protected abstract List<CachedAssetInfo> GetCachedAssetInfoListWithCondition(Func<CachedAssetInfo, bool> condition);

    protected void ChangeGroup(CachedAssetInfo info, bool isAdd, string groupName)
    {
        // A null entry or an empty group name is ignored, so loads with no group name never add
        // membership.
        if (info == null || string.IsNullOrEmpty(groupName))
        {
            return;
        }

        if (isAdd)
        {
            info.AddGroup(groupName);
        }
        else
        {
            info.RemoveGroup(groupName);
        }
    }

    /// <summary>
    /// 释放一个组：资源移出该组，不再属于其他组、不常驻、也没有存活引用的资源被卸载
    /// delay为true时下一帧再释放
    /// </summary>
    public void ReleaseAssetWithGroupName(string groupName, bool delay)
    {
        if (delay)
        {
            // Deferring a frame lets objects destroyed this frame compare equal to null first, so
            // their references no longer keep assets.
            StartCoroutine(DoReleaseAssetWithGroupNameDelay(groupName));
            return;
        }

        DoReleaseAssetWithGroupName(groupName);
    }

    private IEnumerator DoReleaseAssetWithGroupNameDelay(string groupName)
    {
        yield return null;
        DoReleaseAssetWithGroupName(groupName);
    }

    private void DoReleaseAssetWithGroupName(string groupName)
    {
        List<CachedAssetInfo> list = GetCachedAssetInfoListWithCondition(item => item.HasCachedTheGroup(groupName));
        foreach (CachedAssetInfo info in list)
        {
            // The group is removed before the checks, so an entry held only by this group now has
            // none.
            ChangeGroup(info, false, groupName);
            if (info.HasAnyGroup() || info.IsPermanent || info.HasAliveReference())
            {
                continue;
            }

            if (info.LoadState == AssetLoadState.Loading)
            {
                // Entries still loading are left in place even when nothing else holds them.
                continue;
            }

            info.Unload();
        }

        // This runs even when nothing was unloaded, so the subclass always gets a chance to drop
        // its containers.
        OnGroupReleased();
        LogUtil.Log("释放资源组:" + groupName);
    }

    //释放组之后，子类可以再卸载不再需要的容器(如AssetBundle)
    protected virtual void OnGroupReleased()
    {
    }

    #endregion
}
