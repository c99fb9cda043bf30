/*
 * Singleton component that creates a resource loader in Init, choosing it from GameManager's
 * ResourceLoadType, and then forwards all load and release calls to it. Init chains several steps.
 * It initialises the loader, then loads the permanent atlas group, then loads the permanent prefab
 * group, and only then calls onFinished. Every public forwarding method dereferences
 * _resourceLoader, so Init must have run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AutoCreateOnGameStart]
public class ResourceManager : SingletonBehaviour<ResourceManager>
{
    private BaseResourceLoader _resourceLoader;
    private BaseResourceLoader _forceResourceLoader;

    protected override void Awake()
    {
        base.Awake();
    }

    public void Init(Action onFinished)
    {
        EResourceLoadType loadType = GameManager.instance.ResourceLoadType;
        // The loader component is added only once. A repeated Init call reuses it but still reruns
        // the whole init chain.
        if (_resourceLoader == null)
        {
            switch (loadType)
            {
                case EResourceLoadType.Resources:
                    _resourceLoader = gameObject.AddComponent<ResourceLoader>();
                    break;
                case EResourceLoadType.AssetBundle:
                    _resourceLoader = gameObject.AddComponent<AssetBundleLoader>();
                    break;
                default:
                    // Any ResourceLoadType other than Resources or AssetBundle throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        // The nesting fixes the order: loader init, then the permanent atlas, then the permanent
        // prefab, then onFinished.
        _resourceLoader.Init(delegate { InitPermanentAtlas(delegate { LoadPermanentRes(onFinished); }); });
    }

    //初始化常驻图集
    private void InitPermanentAtlas(Action onComplete)
    {
        List<string> atlasList = new List<string>
        {
            "common_icon_asset"
        };

        // The success flag is ignored, so startup continues even when the atlas fails to load.
        LoadAtlasAsync(atlasList, "permanentAtlasList", delegate(bool success)
        {
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }

    //加载常驻Prefab
    private void LoadPermanentRes(Action onComplete)
    {
        List<string> assetList = new List<string>
        {
            "Commonpanel_Controller"
        };

        // Loads into the "permanentRes" group with isPermanent true. The returned name-to-object
        // dictionary is not used.
        LoadAssetAsync(assetList, delegate(Dictionary<string, UnityEngine.Object> dic)
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }, "permanentRes", true);
    }

    public void LoadAssetAsync(List<string> assetNameList, Action<Dictionary<string, UnityEngine.Object>> onFinished,
        string groupName = "", bool isPermanent = false)
    {
        _resourceLoader.LoadAssetAsync(assetNameList, onFinished, groupName, isPermanent);
    }

    public T LoadAsset<T>(string assetName, UnityEngine.Object referenceObj = null, string groupName = "",
        bool isPermanent = false)
        where T : UnityEngine.Object
    {
        return _resourceLoader.LoadAsset<T>(assetName, referenceObj, groupName, isPermanent);
    }

    public void LoadAtlasAsync(List<string> atlasNameList, string groupName, Action<bool> onComplete)
    {
        _resourceLoader.LoadAtlasAsync(atlasNameList, groupName, onComplete);
    }

    public void ReleaseAssetWithGroupName(string groupName, bool delay = true)
    {
        _resourceLoader.ReleaseAssetWithGroupName(groupName, delay);
    }
}
