/*
 * Tracks one cached asset for a loader: its object, its load state, the groups holding it, the
 * objects referencing it and a permanence flag. Loaders fill in the object and state and add
 * groups and references. On group release, they read HasAnyGroup, IsPermanent and
 * HasAliveReference to decide whether to call Unload.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 资源加载器缓存的一个资源：资源对象、加载状态、所属的组、引用它的物体和是否常驻
/// 释放组时，不再属于任何组、不常驻、也没有存活引用的资源会被卸载
/// </summary>
public class CachedAssetInfo
{
    #region 字段

    public string Name;

    public Object AssetObject;

    public AssetLoadState LoadState;

    //常驻资源不会被释放
    public bool IsPermanent;

    /// <summary>
    /// Set from real time since startup each time a load or atlas fill succeeds.
    /// </summary>
    public float LastAccessTime { get; private set; }

    //资源所属的组
    private readonly List<string> _groupList = new List<string>();

    //引用此资源的物体
    private readonly List<Object> _referenceObjList = new List<Object>();

    #endregion

    #region 方法

    public void ResetAccessTime()
    {
        LastAccessTime = Time.realtimeSinceStartup;
    }

    public void AddReferenceObj(Object referenceObj)
    {
        if (referenceObj != null && !_referenceObjList.Contains(referenceObj))
        {
            _referenceObjList.Add(referenceObj);
        }
    }

    //是否还有未被销毁的引用物体
    public bool HasAliveReference()
    {
        // Destroyed Unity objects compare equal to null, so dead references are pruned here before
        // counting.
        _referenceObjList.RemoveAll(item => item == null);
        return _referenceObjList.Count > 0;
    }

    public bool HasCachedTheGroup(string groupName)
    {
        return _groupList.Contains(groupName);
    }

    public bool HasAnyGroup()
    {
        return _groupList.Count > 0;
    }

    public void AddGroup(string groupName)
    {
        if (!_groupList.Contains(groupName))
        {
            _groupList.Add(groupName);
        }
    }

    public void RemoveGroup(string groupName)
    {
        _groupList.Remove(groupName);
    }

    /// <summary>
    /// 卸载资源，下次使用时重新加载
    /// </summary>
    public virtual void Unload()
    {
        AssetObject = null;
        LoadState = AssetLoadState.None;
    }

    #endregion
}
