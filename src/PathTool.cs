using UnityEngine;

/// <summary>
/// 路径：资源映射表、图集目录、存档、配置文件和AssetBundle的路径
/// 带_WWW的是给UnityWebRequest用的url
/// </summary>
public static class PathTool
{
    #region Resources

    //资源名->Resources路径的映射表
    public const string ResourceMapName = "ResourceMap";

    //图集目录(Resources下)
    public const string SpriteAssetFolderPath_Relative = "Atlas/";

    #endregion

    #region 存档和配置

    //玩家存档
    public static string UserDataPath
    {
        // Built on every read from the current persistentDataPath.
        get { return Application.persistentDataPath + "/UserData.dat"; }
    }

    //游戏配置(StreamingAssets/GameConfig.json)
    public static string GameConfigPath_Load
    {
        get { return StreamingAssetsPath_WWW + "/GameConfig.json"; }
    }

    #endregion

    #region AssetBundle

    //AssetBundle版本文件名
    public const string ABConfigName = "ABConfig.json";

    //包内(StreamingAssets)的版本文件
    public static string ABConfigPath_WWW
    {
        get { return StreamingAssetsPath_WWW + "/" + ABConfigName; }
    }

    //缓存目录下的版本文件
    public static string ABConfigPath_Persistent
    {
        get { return Application.persistentDataPath + "/" + ABConfigName; }
    }

    public static string ABConfigPath_Persistent_WWW
    {
        get { return "file://" + ABConfigPath_Persistent; }
    }

    //下载的AssetBundle保存目录
    public static string DownloadAssetBundlePath_Save
    {
        get { return Application.persistentDataPath + "/AssetBundles"; }
    }

    #endregion

    //安卓的streamingAssetsPath本身就是url(jar:file://)，其他平台要加file://
    private static string StreamingAssetsPath_WWW
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return Application.streamingAssetsPath;
            }

            return "file://" + Application.streamingAssetsPath;
        }
    }
}
