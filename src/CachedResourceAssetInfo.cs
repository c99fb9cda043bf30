/*
 * Cache entry for Resources loads whose Unload also frees non-GameObject assets from memory before
 * clearing the entry.
 */
using UnityEngine;

/// <summary>
/// Resources加载的缓存资源
/// </summary>
public class CachedResourceAssetInfo : CachedAssetInfo
{
    public override void Unload()
    {
        // GameObject(预设)不能用UnloadAsset卸载，只放掉引用
        if (AssetObject != null && !(AssetObject is GameObject))
        {
            Resources.UnloadAsset(AssetObject);
        }

        base.Unload();
    }
}
