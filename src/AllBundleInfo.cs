/*
 * Holds the bundle version table as a dictionary from bundle name to that bundle's version entry.
 */
using System.Collections.Generic;

/// <summary>
/// AssetBundle版本文件(ABConfig.json)：AssetBundle名->版本信息
/// </summary>
public class AllBundleInfo
{
    public Dictionary<string, SingleBundleInfo> BundleInfoList = new Dictionary<string, SingleBundleInfo>();
}
