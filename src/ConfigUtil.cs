/*
 * Loads each config table lazily from a json text asset under Resources/Config the first time its
 * property is read, then keeps it for the rest of the run. A missing asset, or json that
 * deserializes to null, yields an empty table instead of null, so callers can always index into
 * it.
 */
using UnityEngine;

/// <summary>
/// 配置表，第一次使用时从Resources/Config下的json加载
/// </summary>
public static class ConfigUtil
{
    private const string CONFIG_FOLDER = "Config/";

    private static ConfigDictionary<int, ConfigScore> _configScoreData;
    private static ConfigDictionary<string, ConfigLevel> _configLevelData;
    private static ConfigDictionary<string, ConfigGlobal> _configGlobalData;

    public static ConfigDictionary<int, ConfigScore> ConfigScoreData
    {
        get
        {
            // The null check is the only cache guard; since LoadConfig never returns null, each
            // table loads at most once.
            if (_configScoreData == null)
            {
                _configScoreData = LoadConfig<ConfigDictionary<int, ConfigScore>>("ConfigScore");
            }

            return _configScoreData;
        }
    }

    public static ConfigDictionary<string, ConfigLevel> ConfigLevelData
    {
        get
        {
            if (_configLevelData == null)
            {
                _configLevelData = LoadConfig<ConfigDictionary<string, ConfigLevel>>("ConfigLevel");
            }

            return _configLevelData;
        }
    }

    public static ConfigDictionary<string, ConfigGlobal> ConfigGlobalData
    {
        get
        {
            if (_configGlobalData == null)
            {
                _configGlobalData = LoadConfig<ConfigDictionary<string, ConfigGlobal>>("ConfigGlobal");
            }

            return _configGlobalData;
        }
    }

    private static T LoadConfig<T>(string tableName) where T : class, new()
    {
        TextAsset textAsset = Resources.Load<TextAsset>(CONFIG_FOLDER + tableName);
        if (textAsset == null)
        {
            LogUtil.LogError("加载配置表失败,tableName = " + tableName);
            // A missing asset is logged but cached as an empty table, so it isn't retried.
            return new T();
        }

        return JsonHelper.DeserializeObject<T>(textAsset.text) ?? new T();
    }
}
