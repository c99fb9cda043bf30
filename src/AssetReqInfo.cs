/// <summary>
/// 一次异步加载资源的请求
/// </summary>
public class AssetReqInfo
{
    public string AssetName;
}
