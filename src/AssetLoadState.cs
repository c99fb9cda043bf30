/// <summary>
/// 缓存资源的加载状态
/// </summary>
public enum AssetLoadState
{
    None,
    Loading,
    Loaded,
}
