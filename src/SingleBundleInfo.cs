/// <summary>
/// 一个AssetBundle的版本信息，服务器和本地的版本文件(ABConfig.json)里各有一份
/// </summary>
public class SingleBundleInfo
{
    //AssetBundle名(文件名)
    public string bundleName;

    //内容的hash，不同即需要更新
    public string hash;

    /// <summary>
    /// Two entries are equal only when both name and hash match, so a changed hash makes the
    /// entries differ.
    /// </summary>
    public override bool Equals(object obj)
    {
        SingleBundleInfo other = obj as SingleBundleInfo;
        if (other == null)
        {
            return false;
        }

        return bundleName == other.bundleName && hash == other.hash;
    }

    public override int GetHashCode()
    {
        // Null fields hash as empty strings, so this never throws and equal objects still give
        // equal hashes.
        return (bundleName ?? "").GetHashCode() ^ (hash ?? "").GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("bundleName = {0},hash = {1}", bundleName, hash);
    }
}
