/*
 * Wraps Unity PlayerPrefs as a static key-value store for game settings, counters, cooldown
 * timestamps and small lists. Values are written through SetValue and read through GetValue, which
 * handle only string, int, float and bool; bools are kept as the strings "True"/"False", and
 * longs, enums and timestamps are first turned into strings. Lists and maps are packed into single
 * strings: '|' between IDs (AddStringListCache, RemoveStringListCache, GenCachedStr), '&' and '='
 * for the skip and audio maps, and '_' inside gold item entries. Missing keys read back as 0,
 * false, null or a per-method fallback. InitSettings should run before the settings getters, and
 * DoAnotherDayCheck clears per-day keys when the saved exit time falls on another day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class MemoryHelper
{
    #region 通用方法
    
    //删除全部存储数据PlayerPrefs
    public static void DeleteAll()
    {
        Debug.Log("删除所有PlayerPrefs缓存!");
        // Removes every PlayerPrefs key, so all settings fall back to their read defaults until
        // InitSettings writes them again; the in-memory _audioConfigs cache is not touched and
        // keeps its entries.
        PlayerPrefs.DeleteAll();
    }
    
    //存值
    public static void SetValue<T>(string key, T value)
    {
        // The type test runs on the runtime value, so a null string matches no branch and is only
        // logged, leaving any stored value unchanged.
        if (value is string)
        {
            PlayerPrefs.SetString(key, value.ToString());
        }
        else if (value is int)
        {
            PlayerPrefs.SetInt(key, Convert.ToInt32(value));
        }
        else if (value is float)
        {
            PlayerPrefs.SetFloat(key, Convert.ToSingle(value));
        }
        else if (value is bool)
        {
            // PlayerPrefs has no bool setter, so a bool is stored as its ToString form, "True" or
            // "False", which GetValue compares against when reading.
            PlayerPrefs.SetString(key, value.ToString());
        }
        else
        {
            // Any other type, such as long, double or an enum, is rejected here; the methods below
            // convert those to strings before storing.
            LogUtil.Log("Set memory value error,invalid value type : " + typeof(T).Name);
        }
    }

    //取值，如果键对应的值类型不匹配直接将返回值置为null
    public static T GetValue<T>(string key)
    {
        // A missing key yields default(T): null for string, 0 for int and float, false for bool.
        if (!HasKey(key))
        {
            return default(T);
        }

        Type t = typeof(T);

        object obj = null;

        if (t == typeof(string))
        {
            obj = PlayerPrefs.GetString(key);
        }
        else if (t == typeof(int))
        {
            obj = PlayerPrefs.GetInt(key);
        }
        else if (t == typeof(float))
        {
            obj = PlayerPrefs.GetFloat(key);
        }
        else if (t == typeof(bool))
        {
            // Any stored text other than exactly "True" reads as false.
            obj = PlayerPrefs.GetString(key).Equals("True");
        }
        else
        {
            LogUtil.Log("Get memory value error,invalid T type : " + typeof(T).Name);
            return default(T);
        }

        // obj holds a boxed value of exactly type T at this point, so the unboxing cast succeeds.
        return (T)obj;
    }
    
    //是否含有某个key
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }
    
    //删除某个key
    public static void DeleteKey(string key)
    {
        if (!HasKey(key))
            return;
        
        PlayerPrefs.DeleteKey(key);
    }
    
    #endregion

    #region 杂七杂八
    
    public static void SetScore(int score)
    {
        // Adds the delta to the stored total rather than replacing it: with 10 stored, SetScore(5)
        // stores 15; with no key the starting total is 0.
        int currentScore = GetScore();
        currentScore += score;
        
        SetValue("score",currentScore);
    }
    
    public static int GetScore()
    {
        return GetValue<int>("score");
    }

    public static bool HasKeyUsername()
    {
        return HasKey("username");
    }
    
    public static String GetUserName()
    {
        return GetValue<string>("username");
    }
    
    public static void SetUserName(String username)
    {
        SetValue("username", username);
    }
    public static void SetUserSex(String sex)
    {
        SetValue("isMale", sex);
    }

    public static string SetPortrait()
    {
        return GetValue<string>("portrait");
    }
    
    public static string GetPortrait()
    {
        return GetValue<string>("portrait");
    }
    

    //设置背景音乐开
    public static void SetBgMusicState(bool bgMusicState)
    {
        SetValue("bgMusicState", bgMusicState);
    }
    
    //获取背景音乐状态
    public static bool GetBgMusicState()
    {
        return GetValue<bool>("bgMusicState");
    }
    
    //设置音效开关
    public static void SetEffectMusicState(bool effectMusicState)
    {
        SetValue("effectMusicState", effectMusicState);
    }
    
    //获取音效开关
    public static bool GetEffectMusicState()
    {
        return GetValue<bool>("effectMusicState");
    }

    //先判断，如果没有，在开始战斗的时候，扣除能量值，战斗日志进来时，判断状态如果为true,则不扣除
    public static void SetBattleEnergyFlag(bool shouldDeduct)
    {
        SetValue("shouldDeduct", shouldDeduct);
    }
    
    public static bool GetBattleEnergyFlag()
    {
        return GetValue<bool>("shouldDeduct");
    }

    //改变超出体力上限的体力值
    public static void ChangeOverstepEnergy(int change)
    {
        int overstepEnergy = GetOverstepEnergy();

        overstepEnergy += change;

        // The total never drops below zero: 3 stored and a change of -5 gives -2, which is clamped
        // to 0.
        overstepEnergy = overstepEnergy >= 0 ? overstepEnergy : 0;
        
        SetOverstepEnergy(overstepEnergy);
    }
    
    
    //设置 超出体力上限的体力值
    private static void SetOverstepEnergy(int overstepEnergy)
    {
        LogUtil.Log($"设置超出上限的体力值，overstepEnergy = {overstepEnergy}");
        SetValue("overstepEnergy",overstepEnergy);
    }
    
    //获取体力
    public static int GetOverstepEnergy()
    {
        return GetValue<int>("overstepEnergy");
    }

    #endregion

    #region 设置区

    #region 粮票

    //新增粮票Id
    public static void AddAwardId(List<string> awardIds)
    {
        // IDs already present in the stored list are skipped, so the list only grows by new IDs.
        AddStringListCache("AwardIdList", awardIds);
    }

    //移除粮票Id
    public static void RemoveAwardId(List<string> awardId)
    {
        RemoveStringListCache("AwardIdList", awardId);
    }

    //获取粮票Id集
    public static string GetAwardIdList()
    {
        // Returns the raw '|'-joined string, not a list; null if the key was never written.
        return GetValue<string>("AwardIdList");
    }

    //设置粮票Id集
    private static void SetAwardIdList(string awardIdList)
    {
        SetValue<string>("AwardIdList",awardIdList);
    }
    

    #endregion

    #region 公告

    /// <summary>
    /// 公告需要记录如下:
    /// 1)是否已打开过(打开过,则不会变成红叉角标),已打开过的公告IDList,存储格式如下: id1|id2|id3,每个ID之间用分割符|
    /// 2)需要记录上次登录时间，在这次登录时判断是否同一天登录，如果不同，则清理所有记录
    /// </summary>

    #region 私有
    //添加已打开的公告Id集
    private static void AddStringListCache(string key,List<string> targetCaches,bool addDuplicated = false)
    {
        // Null or empty input returns before any read or write, so no key is created.
        if(targetCaches == null || targetCaches.Count <= 0)
        {
            return;
        }

        List<string> oldCaches = GetStringListCache(key);
        
        List<string> filterCaches = new List<string>();
        
        foreach (string target in targetCaches)
        {
            // Duplicates are checked only against what was already stored, not within
            // targetCaches: adding [b, c, c] to stored "a|b" writes "a|b|c|c", and with
            // addDuplicated set it writes "a|b|b|c|c".
            if (addDuplicated || !oldCaches.Contains(target))
            {
                filterCaches.Add(target);
            }
        }

        oldCaches.AddRange(filterCaches);

        GenCachedStr(key,oldCaches);
    }

    //获取已打开的公告Id集
    private static List<string> GetStringListCache(string key)
    {
        List<string> openedCached = new List<string>();
        
        string idListStr = GetValue<string>(key);
        // A missing key or empty string gives an empty list, whereas Split on "" would give a list
        // holding one empty string.
        if (!string.IsNullOrEmpty(idListStr))
        {
            openedCached = idListStr.Split('|').ToList();
        }

        return openedCached;
    }

    //删除公告Id集
    private static void RemoveStringListCache(string key,List<string> targetStrings)
    {
        if (String.IsNullOrEmpty(key)||targetStrings == null || targetStrings.Count <= 0)
        {
            return;
        }
        
        string oldCachedStr = GetValue<string>(key);
        if (String.IsNullOrEmpty(oldCachedStr))
        {
            return;
        }

        // Items are compared as whole strings, so "1" does not remove "12".
        List<string> oldCachedList = oldCachedStr.Split('|').ToList();

        foreach (string targetStr in targetStrings)
        {
            for (int i = 0; i < oldCachedList.Count; i++)
            {
                if (targetStr == oldCachedList[i])
                {
                    // Removing shifts later items one place left, so i is stepped back to recheck
                    // the same index; every occurrence goes, e.g. "a|b|a" minus [a] leaves "b".
                    oldCachedList.Remove(oldCachedList[i]);
                    i--;
                }
            }
        }
        
        // If every item was removed this stores an empty string rather than deleting the key, so
        // HasKey stays true while readers get an empty list.
        GenCachedStr(key,oldCachedList);
    }

    /// <summary>
    /// Joins with '|' and no trailing separator: [a, b, c] becomes "a|b|c" and an empty list
    /// becomes "". An item containing '|' would be split into two on the next read.
    /// </summary>
    private static string GenCachedStr(List<string> ls)
    {
        StringBuilder builder = new StringBuilder();

        int count = ls.Count;
        
        for (int i = 0; i < count; i++)
        {
            if (i == 0)
            {
                builder.Append(ls[i]);
            }
            else
            {
                builder.Append("|" + ls[i]);
            }
        }
        
        return builder.ToString();
    }

    private static void GenCachedStr(string key,List<string> ls)
    {
        string finalFiltered = GenCachedStr(ls);
        SetValue<string>(key, finalFiltered);
    }

    #endregion
    
    //添加已打开的公告Id集
    public static void AddOpenedAnnouncement(List<string> announcementIds)
    {
        AddStringListCache("OpenedAnnouncement", announcementIds);
    }

    //移除公告Id集
    public static void RemoveOpenedAnnouncement(List<string> announcementIds)
    {
        RemoveStringListCache("OpenedAnnouncement",announcementIds);
    }

    //删除所有的已读公告
    public static void RemoveAllOpenedAnnouncement()
    {
        // Deletes the key outright, whereas removing every ID one by one leaves an empty string
        // stored.
        DeleteKey("OpenedAnnouncement");
    }

    //获取已打开的公告Id集
    public static List<string> GetAllOpenedAnnouncement()
    {
        List<string> openedList = new List<string>();
        
        string announcementStr = GetValue<string>("OpenedAnnouncement");
        // Parses the same way as GetStringListCache: an empty list when nothing is stored.
        if (String.IsNullOrEmpty(announcementStr))
        {
            return openedList;
        }

        openedList = announcementStr.Split('|').ToList();

        return openedList;

    }
    
    //添加已打开的公告Id集
    public static void AddPopupAnnouncement(List<string> ids)
    {
        AddStringListCache("PopupAnnouncement", ids);
    }

    //移除公告Id集
    public static void RemovePopupAnnouncement(List<string> ids)
    {
        RemoveStringListCache("PopupAnnouncement",ids);
    }

    //获取弹窗公告Id集
    public static List<string> GetAllPopupAnnouncement()
    {
        string idListStr = GetValue<string>("PopupAnnouncement");
        
        // Unlike GetAllOpenedAnnouncement, this returns null rather than an empty list when
        // nothing is stored, so callers must check for null.
        if (String.IsNullOrEmpty(idListStr))
        {
            return null;
        }

        return idListStr.Split('|').ToList();
        
    }

    //删除所有的弹窗公告Id集
    public static void RemoveAllPopupAnnouncement()
    {
        DeleteKey("PopupAnnouncement");
    }

    //设置最近开始游戏时间
    public static void SetLastGameTime()
    {
        long now = TimeHelper.NowTimestamp;
        
        // The long timestamp is stored as a string because SetValue has no long branch.
        SetValue("GameStartTime",now.ToString());
    }

    //获取最近开始游戏时间
    public static long GetLastGameTime()
    {
        string gameStartTime = GetValue<string>("GameStartTime");
        if (String.IsNullOrEmpty(gameStartTime))
        {
            // With no record, the current time is returned instead.
            return TimeHelper.NowTimestamp;
        }

        // Int64.Parse throws if the stored text is not a whole number.
        return Int64.Parse(gameStartTime);
    }

    //游戏退出时判断是否是第二天,如果是第二天,清除的弹出公告
    public static void DoAnotherDayCheck()
    {
        // Compares the last saved exit time with now; when no exit was saved GetGameExitTime
        // supplies 0. On a different day it clears the popup announcement list, the daily sign
        // open flag, the pre-level ad record and the three battle counters.
        if (!TimeHelper.CheckIsTheSameDay(GetGameExitTime(),TimeHelper.NowTimestamp))
        {
            RemoveAllPopupAnnouncement();
            SetDailySignOpen(false);
            DeletePreLevelAdsInfoList();
            DeleteEnterBattleTimes();
            DeleteBattlePauseTimes();
            DeleteBattleOverTimes();
        }
    }

    #endregion

    #region 通用默认设置项

    public static void InitSettings()
    {
        // Writes true only for keys that are not yet present, so a player's saved off setting
        // survives; before this runs, the getters below return false because a missing bool key
        // reads as false.
        if (!HasKey("MusicState"))
        {
            SetMusicState(true);
        }

        if (!HasKey("SoundState"))
        {
            SetSoundState(true);
        }

        if (!HasKey("HintState"))
        {
            SetHintState(true);
        }
        
    }
    
    //设置音乐开关
    public static void SetMusicState(bool open)
    {
        LogUtil.Log($"SetMusicState,open = {open}");
        SetValue("MusicState",open);
    }

    public static bool GetMusicState()
    {
        return GetValue<bool>("MusicState");
    }
    
    //设置音效开关
    public static void SetSoundState(bool open)
    {
        SetValue("SoundState",open);
    }

    public static bool GetSoundState()
    {
        return GetValue<bool>("SoundState");
    }
    
    //设置提示开关
    public static void SetHintState(bool open)
    {
        SetValue("HintState",open);
    }

    public static bool IsHintOpen()
    {
        return GetValue<bool>("HintState");
    }
    
    //设置 语言
    public static void SetLanguageType(ELanguageType languageType)
    {
        // The enum is stored by name, since SetValue accepts only string, int, float and bool.
        SetValue("LanguageType",languageType.ToString());
    }

    public static ELanguageType GetLanguageType()
    {
        string languageTypeStr = GetValue<string>("LanguageType");
        if (string.IsNullOrEmpty(languageTypeStr))
        {
            // Zh_cn is the default when no language was ever stored.
            return ELanguageType.Zh_cn;
        }

        // Enum.Parse throws if the stored name is not a member of ELanguageType.
        return (ELanguageType)Enum.Parse(typeof(ELanguageType),languageTypeStr);
        
    }
    
    #endregion

    #region 广告奖励冷却

    //设置广告冷却时间
    public static void SetAdCoolTime()
    {
        // The config value is read as whole seconds; int.Parse throws if it is not an integer.
        int adCoolTime = int.Parse(ConfigUtil.ConfigGlobalData["AdCoolTime"].Value);
        //1)拿到配置表冷却时间 2)拿到当前时间戳,3)算出再过 冷却时间 后的时间戳,缓存 
        long targetCoolTime = TimeHelper.ConvertDateTimeToTimestamp(TimeHelper.Now.AddSeconds(adCoolTime));
        // Stores the absolute expiry moment rather than the duration, so the cooldown keeps
        // running while the app is closed.
        SetValue("AdCoolTime",targetCoolTime.ToString());
    }
    
    //剩余冷却时间
    public static long GetAdCoolRestTime()
    {
        string coolTimeRecord = GetValue<string>("AdCoolTime");
        if (string.IsNullOrEmpty(coolTimeRecord))
        {
            return 0;
        }
        
        DateTime now = TimeHelper.Now;
        DateTime recordTime = TimeHelper.ConvertTimestampToDateTime(long.Parse(coolTimeRecord));
        // Seconds left until the stored expiry, truncated toward zero and not clamped: 30 s before
        // expiry gives 30 and 10 s after it gives -10, so a finished cooldown reads as zero or
        // negative.
        return (long) (recordTime - now).TotalSeconds;
    }

    #endregion

    #region 签到信息缓存

    /// <summary>
    /// 1) 关闭app(暂存app进入后台,可做到半小时内再进游戏继续上次留存状态)时记录当前时间戳
    /// 2) 游戏间隔时间达到配置时,重置某些数据的缓存
    /// </summary>

    #region 签到(为签到弹出条件准备)

    //降低耦合度,封装(无传参/无返回值)
    public static void SetGameExitTime()
    {
        long currentTime = TimeHelper.NowTimestamp;
        LogUtil.Log($"设置游戏关闭时间,time = {currentTime}");
        SetValue("GameExitTime",currentTime.ToString());
    }
    
    //降低耦合度,封装(无传参/有返回值)
    public static long GetGameExitTime()
    {
        // TryParse on a missing (null) or malformed value sets exitLastTime to 0, so this never
        // throws and returns 0 when no exit was recorded.
        long.TryParse(GetValue<string>("GameExitTime"),out long exitLastTime);
        return exitLastTime;
    }
    
    
    //判断上次退出app是否与现在为同一天
    public static bool CheckHasPlayGameToday()
    {
        long lastGameExitTime = GetGameExitTime();
        long nowTime = TimeHelper.NowTimestamp;
        
        return TimeHelper.CheckIsTheSameDay(lastGameExitTime, nowTime);
    }

    /// <summary>
    /// 签到条件:1)间隔时间达到相应的时间弹出签到,
    /// 签到信息缓存:
    /// 1)这笔时间戳 2)连续天数 reward表有连续天数
    /// </summary>
    #region 时间戳

    public static void SetDailySignTimestamp(string timeStamp)
    {
        SetValue("DailySignTimestamp",timeStamp);
    }

    public static long GetDailySignTimestamp()
    {
        string retTime = GetValue<string>("DailySignTimestamp");
        // Returns 0 when no sign-in timestamp is stored.
        if (string.IsNullOrEmpty(retTime))
        {
            return 0;
        }

        // long.Parse throws on non-numeric text.
        return long.Parse(retTime);
    }
    #endregion
    #region 连续天数
    public static void SetDailySignContinueDays(int days)
    {
        SetValue("dailySignContinueDays", days);
    }

    public static int GetDailySignContinueDays()
    {
        // Returns 0 when no streak is stored.
        return GetValue<int>("dailySignContinueDays");
    }
    #endregion
    
    #region 是否已打开签到界面
    public static void SetDailySignOpen(bool open)
    {
        SetValue("DailySignOpen", open);
    }

    public static bool GetDailySignOpen()
    {
        return GetValue<bool>("DailySignOpen");
    }
    #endregion

    #endregion

    #region 删除某天签到信息暂存
    //签到完成后,处理存储数据
    public static void DeleteAllDailySignInfo()
    {
        // After these three deletions the timestamp reads 0, the streak 0 and the open flag false.
        DeleteKey("DailySignTimestamp");
        DeleteKey("dailySignContinueDays");
        DeleteKey("DailySignOpen");
    }

    #endregion
    

    #endregion

    #region 跳过关卡次数信息保存

    //扫荡完成后,清空跳过难度缓存
    public static void ClearSkipTimesInfo()
    {
        DeleteKey("SkipTimesInfo");
    }
    
    public static void SetSkipTimesInfo(int difficulty)
    {
        // Encodes pairs as difficulty=times joined by '&' with no trailing '&': {1: 2, 3: 2}
        // becomes "1=2&3=2". Pair order follows the dictionary's enumeration.
        string GenStr(Dictionary<int, int> dic)
        {
            var str = new StringBuilder();
            var index = 0;
            var count = dic.Count;

            foreach (var pair in dic)
            {
                str.Append(index < count - 1 ? $"{pair.Key}={pair.Value}&" : $"{pair.Key}={pair.Value}");
                index++;
            }

            return str.ToString();
        }

        string endStr = "";
        var timesInfo = GetSkipTimesInfo();
        if (timesInfo == null || timesInfo.Count <= 0)
        {
            timesInfo = new Dictionary<int, int>();
        }

        // The first skip at a difficulty stores 1 and later calls add 1: stored "1=2&3=1" with
        // difficulty 3 becomes "1=2&3=2".
        if (!timesInfo.TryGetValue(difficulty, out int times))
        {
            times = 1;
        }
        else
        {
            times++;
        }

        timesInfo[difficulty] = times;

        endStr = GenStr(timesInfo);
        if (!string.IsNullOrEmpty(endStr))
        {
            LogUtil.Log("设置跳过金币串,endStr = " + endStr);
            SetValue("SkipTimesInfo",endStr);
        }
    }
    
    public static Dictionary<int,int> GetSkipTimesInfo()
    {
        
        //格式为 难度=次数&难度=次数&....
        Dictionary<int,int> resultDic = new Dictionary<int, int>();

        // Returns an empty dictionary, never null, when nothing is stored.
        string encodeStr = GetValue<string>("SkipTimesInfo");
        if (String.IsNullOrEmpty(encodeStr))
        {
            return resultDic;
        }

        string[] items = encodeStr.Split('&');

        foreach (string item in items)
        {
            string[] values = item.Split('=');
            // Each '&'-separated item must be "int=int" or int.Parse throws; a repeated difficulty
            // keeps the last count read.
            int difficulty = int.Parse(values[0]);
            int times = int.Parse(values[1]);
            resultDic[difficulty] = times;
        }

        return resultDic;
    }
    #endregion

    #region 临时设备id存储

    public static bool ExistTempDeviceId()
    {
        return HasKey("TempDeviceId");
    }
    
    public static void SetTempDeviceId(string id)
    {
        LogUtil.Log("设置临时设备Id:" + id);
        SetValue("TempDeviceId", id);
    }
    
    public static string GetTempDeviceId()
    {
        return GetValue<string>("TempDeviceId");
    }

    #endregion
    

    #region 音效配置缓存

    /// <summary>
    /// In-memory copy of the stored audio intervals, filled lazily by AudioConfigs and replaced by
    /// SetAudioConfig.
    /// </summary>
    private static Dictionary<string, float> _audioConfigs = new Dictionary<string, float>(); 

    public static Dictionary<string, float> AudioConfigs
    {
        get
        {
            // An empty cache counts as not loaded, so while nothing is stored every access
            // re-reads PlayerPrefs.
            if (_audioConfigs == null || _audioConfigs.Count <= 0)
            {
                _audioConfigs = GetAudioConfig();
            }

            return _audioConfigs;
        }
    }
    
    public static void SetAudioConfig(string audioName,float intervalTime)
    {
        if (string.IsNullOrEmpty(audioName))
        {
            return;
        }
        
        LogUtil.Log($"SetAudioConfig,{audioName}:{intervalTime}");
        
        // Starts from the stored map rather than the cache, then overwrites or adds this one name.
        Dictionary<string, float> configDic = GetAudioConfig();

        configDic[audioName] = intervalTime;
        
        _audioConfigs = configDic;
        
        StringBuilder builder = new StringBuilder();
        
        int index = 0;
        int count = configDic.Count;

        foreach (KeyValuePair<string,float> pair in configDic)
        {
            // index is incremented before the test, so only the last pair (index == count) lacks
            // the trailing '&': {a: 0.5, b: 1} becomes "a=0.5&b=1".
            index++;
            builder.Append(index < count ? $"{pair.Key}={pair.Value}&" : $"{pair.Key}={pair.Value}");
        }

        SetValue("AudioConfig",builder.ToString());
        
    }

    public static Dictionary<string,float> GetAudioConfig()
    {

        Dictionary<string, float> configDic = new Dictionary<string, float>();

        string encodeStr = GetValue<string>("AudioConfig");
        if (string.IsNullOrEmpty(encodeStr))
        {
            return configDic;
        }

        string[] subStrs = encodeStr.Split('&');

        foreach (string subStr in subStrs)
        {
            string[] pair = subStr.Split('=');
            
            // Dictionary.Add throws if a name repeats; strings written by SetAudioConfig come from
            // a dictionary and so hold each name once. float.Parse throws on a malformed value.
            configDic.Add(pair[0],float.Parse(pair[1]));
            
        }

        return configDic;
    }

    public static void ResetAudioConfigs()
    {
        // Empties only the cache, so the next AudioConfigs read reloads from PlayerPrefs while the
        // stored values stay.
        _audioConfigs = new Dictionary<string, float>();
    }
    

    #endregion


    #region 金币购买相关

    //设置是否购买过金币
    public static void SetGoldStoreBuy(bool isBuy)
    {
        SetValue("GoldStoreBuy",isBuy);
    }

    public static bool GetGoldStoreBuy()
    {
        return GetValue<bool>("GoldStoreBuy");
    }
    
    //设置没有验证的订单
    public static void SetNotVerifyOrder(string str)
    {
        // The order string is stored verbatim; this class does not parse it.
        SetValue("NotVerifyOrder",str);
    }
    
    public static string GetNotVerifyOrder()
    {
        return GetValue<string>("NotVerifyOrder");
    }
    
    //金币项购买上限相关
    //添加金币项购买次数
    public static void AddGoldItemBuyCount(string id)
    {
        // A missing entry counts as 0, so the first purchase stores 1.
        int oldCount = GetGoldItemBuyCount(id);
        
        SetGoldItemBuyCount(id,oldCount + 1);
    }

    public static int GetGoldItemBuyCount(string id)
    {

        // Entries are "id_count" items in a '|' list, matched on the text before the first '_'; an
        // id containing '_' or '|' would not match its own entry.
        string buyInfo = GetStringListCache("GoldStoreItemInfo")
            .Find(item => item.Split('_')[0] == id);

        if (String.IsNullOrEmpty(buyInfo))
        {
            return 0;
        }

        // Reads the count after the first '_': entry "g1_2" gives 2.
        return int.Parse(buyInfo.Split('_')[1]);

    }

    public static void SetGoldItemBuyCount(string id, int count)
    {
        //格式为 id_次数|id_次数|id_次数|....
        List<string> caches = GetStringListCache("GoldStoreItemInfo");

        string inCacheInfo = caches.Find(item => item.Split('_')[0] == id);
        
        if (String.IsNullOrEmpty(inCacheInfo))
        {
            caches.Add($"{id}_{count}");
        }
        else
        {
            // Replaces the matched entry in place, keeping list order: "g1_2|g2_5" with g1 and 3
            // becomes "g1_3|g2_5"; an unknown id is appended instead.
            caches[caches.IndexOf(inCacheInfo)] = $"{id}_{count}";
        }

        GenCachedStr("GoldStoreItemInfo",caches);
    }
    
    //清空购买数量缓存
    public static void ClearGoldItemBuyCount(string id)
    {
        // Resets the count to 0 but keeps the entry in the stored list.
        SetGoldItemBuyCount(id,0);
    }
    

    #endregion

    #region FB登录状态

    public static void SetFBLogined(bool haveLoginFB)
    {
        SetValue("FBLogined",haveLoginFB);
    }

    public static bool GetFBLogined()
    {
        return GetValue<bool>("FBLogined");
    }
    

    #endregion

    #region 体力广告保存冷却信息

    //保存体力广告冷却
    public static void SetEnergyAdsTimeStamp(string timeStamp)
    {
        // The caller supplies the timestamp as text; GetEnergyAdsColdRest subtracts it from
        // TimeHelper.NowTimestamp, so it must be in the same unit.
        SetValue("EnergyAdsTimeStamp", timeStamp);
    }

    //获取体力广告冷却
    public static long GetEnergyAdsTimeStamp()
    {

        string timeStampStr = GetValue<string>("EnergyAdsTimeStamp");

        if (String.IsNullOrEmpty(timeStampStr))
        {
            return 0;
        }

        // Returns 0 when nothing is stored; long.Parse throws on non-numeric text.
        return long.Parse(timeStampStr);
    }

    public static bool HaveEnergyAdsTimeStamp()
    {
        return HasKey("EnergyAdsTimeStamp");
    }

    public static void DeleteEnergyAdsTimeStamp()
    {
        DeleteKey("EnergyAdsTimeStamp");
    }

    //获取当前冷却剩余时间
    public static long GetEnergyAdsColdRest(int coldTime)
    {
            
        long oldTimeStamp = GetEnergyAdsTimeStamp();
        long nowTimestamp = TimeHelper.NowTimestamp;
            
        // rest = coldTime - (now - stored), clamped at 0: stored 1000, now 1040 and coldTime 60
        // give 20. With no stored timestamp the stored value is 0, so passTime equals the current
        // timestamp.
        long passTime = nowTimestamp - oldTimeStamp;
            
        long rest = coldTime - passTime;
        
        rest = rest > 0 ? rest : 0;
            
        return rest;
    }
    
    //冷却是否已结束
    public static bool CanPlayEnergyAds(int coldTime)
    {
        return GetEnergyAdsColdRest(coldTime) <= 0;
    }

    #endregion

    #region 金币保存冷却信息

    public static void SetGoldAdsTimeStamp(string timeStamp)
    {
        SetValue("GoldAdsTimeStamp",timeStamp);
    }

    public static long GetGoldAdsTimeStamp()
    {
        string str = GetValue<string>("GoldAdsTimeStamp");

        if (String.IsNullOrEmpty(str))
        {
            return 0;
        }
        
        return long.Parse(str);
    }

    public static long GetGoldAdsColdRest(int coldTime)
    {
        // Same arithmetic as GetEnergyAdsColdRest, applied to the GoldAdsTimeStamp key.
        long oldTimeStamp = GetGoldAdsTimeStamp();
        long nowTimestamp = TimeHelper.NowTimestamp;
            
        long passTime = nowTimestamp - oldTimeStamp;
            
        long rest = coldTime - passTime;
        
        rest = rest > 0 ? rest : 0;
            
        return rest;
    }

    public static bool CanPlayGoldyAds(int coldTime)
    {
        return GetGoldAdsColdRest(coldTime) <= 0;
    }

    public static bool HaveGoldAdsTimeStamp()
    {
        return HasKey("GoldAdsTimeStamp");
    }
    
    public static void DeleteGoldAdsTimeStamp()
    {
        DeleteKey("GoldAdsTimeStamp");
    }
    

    #endregion

    #region 前置广告出现时间记录相关

    //保存记录前置广告信息串
    //保存格式 "dayOffSets"|"0_2&3_6&4_7&6_2&16_2&19_2"
    //关卡000|播报时间0_关卡006|断时间3_关卡007|播报时间3_...
    /// <summary>
    /// 1)记录关卡信息串
    /// </summary>
    /// <param name="infos"></param>
    public static void SetPreLevelAdsInfoList(string infos)
    {
        LogUtil.Log("SetPreLevelAdsInfoList!!!");
        // Stored as given; DoAnotherDayCheck deletes it on a new day.
        SetValue("PreLevelAdsInfoList", infos);
    }
    
    //获取记录前置广告信息串
    public static string GetPreLevelAdsInfoList()
    {
        return GetValue<string>("PreLevelAdsInfoList");
    }

    //删除记录前置广告信息串
    private static void DeletePreLevelAdsInfoList()
    {
        DeleteKey("PreLevelAdsInfoList");
    }
    

    #endregion

    #region 进入战斗统计

    private static void SetEnterBattleTimes(int times)
    {
        // The setter and deleter are private: outside code can only increment through
        // AddEnterBattleTimes, and DoAnotherDayCheck clears the count on a new day.
        LogUtil.Log($"SetEnterBattleTimes!!!times = {times}");
        SetValue("EnterBattleTimes", times);
    }
    
    //添加各种统计
    public static void AddEnterBattleTimes()
    {
        // A missing key reads as 0, so the first call stores 1.
        SetEnterBattleTimes(GetEnterBattleTimes() + 1);
    }

    //获取统计
    public static int GetEnterBattleTimes()
    {
        return GetValue<int>("EnterBattleTimes");
    }
    
    //删除统计
    private static void DeleteEnterBattleTimes()
    {
        DeleteKey("EnterBattleTimes");
    }

    #endregion

    #region 战斗中暂停统计

    private static void SetBattlePauseTimes(int times)
    {
        LogUtil.Log($"SetBattlePauseTimes!!!times = {times}");
        SetValue("BattlePauseTimes", times);
    }
    //添加各种统计
    public static void AddBattlePauseTimes()
    {
        // Same read-plus-one pattern as AddEnterBattleTimes; the count starts at 1 after a new-day
        // reset.
        SetBattlePauseTimes(GetBattlePauseTimes() + 1);
    }

    //获取统计
    public static int GetBattlePauseTimes()
    {
        return GetValue<int>("BattlePauseTimes");
    }

    //删除统计
    private static void DeleteBattlePauseTimes()
    {
        DeleteKey("BattlePauseTimes");
    }

    #endregion

    #region 战斗结束统计

    private static void SetBattleOverTimes(int times)
    {
        LogUtil.Log($"SetBattleOverTimes!!!times = {times}");
        SetValue("BattleOverTimes", times);
    }
    
    //添加各种统计
    public static void AddBattleOverTimes()
    {
        // Same read-plus-one pattern; this counter is also cleared by DoAnotherDayCheck.
        SetBattleOverTimes(GetBattleOverTimes() + 1);
    }

    //获取统计
    public static int GetBattleOverTimes()
    {
        return GetValue<int>("BattleOverTimes");
    }

    //删除统计
    private static void DeleteBattleOverTimes()
    {
        DeleteKey("BattleOverTimes");
    }

    #endregion

    #region 已读隐私信息记载

    //设置
    public static void SetAcceptPrivacyInfo()
    {
        SetValue("AcceptPrivacyInfo", true);
    }
    
    //检查
    public static bool CheckWhetherAcceptPrivacyInfo()
    {
        // Only the key's presence is checked, so the stored true value is never read; once set,
        // the flag holds until the key is deleted.
        return HasKey("AcceptPrivacyInfo");
    }

    #endregion
    
    #region 是否五星好评标志

    //设置
    public static void SetRateUsInfo()
    {
        SetValue("RateUsInfo", true);
    }
    
    //检查
    public static bool CheckWhetherRateUs()
    {
        // Like the privacy flag, the answer depends only on whether the key exists.
        return HasKey("RateUsInfo");
    }

    #endregion
    
        #region 章剧情弹窗缓存

    //设置章节和标志数据缓存
    public static void SetChapterStoryInfo(int chapterId,int flag)
    {
        LogUtil.Log($"设置关卡剧情:chapterId = {chapterId},flag = {flag}"); 
        // Packed as "chapterId|flag": chapter 3 with flag 1 becomes "3|1".
        string encodeStr = $"{chapterId}|{flag}";
        SetValue("ChapterStoryInfo",encodeStr);
    }

    public static bool ExistChapterStoryInfo()
    {
        return HasKey("ChapterStoryInfo");
    }
    
    //获取章节和标志数据缓存
    public static bool GetChapterStoryInfo(out int chapterId,out int flag)
    {
        string encodeStr = GetValue<string>("ChapterStoryInfo");
        if (String.IsNullOrEmpty(encodeStr))
        {
            chapterId = 0;
            flag = 0;
            // Returns false with both outputs set to 0 when nothing is stored.
            return false;
        }

        string[] splitStr = encodeStr.Split('|');
        // Malformed text makes int.Parse throw, and text without a '|' makes the index 1 access
        // throw.
        chapterId = int.Parse(splitStr[0]);
        flag = int.Parse(splitStr[1]);
        return true;
    }

    //删除章节和标志数据缓存
    public static void DeleteChapterStoryInfo()
    {
        DeleteKey("ChapterStoryInfo");
    }

    

    #endregion

    #region 战斗统计记录

    /// <summary>
    /// Each archive key holds a caller-built string stored verbatim; this class neither parses nor
    /// checks it, and the Exist methods only test whether the key is present.
    /// </summary>
    public static void SetAutoArchieve(string str)
    {
        SetValue("AutoArchieve", str);
    }

    public static bool ExistAutoArchieve()
    {
        return HasKey("AutoArchieve");
    }

    public static void DeleteAutoArchieve()
    {
        DeleteKey("AutoArchieve");
    }

    public static string GetAutoArchieve()
    {
        return GetValue<string>("AutoArchieve");
    }

    public static void SetNormalArchieve(string str)
    {
        SetValue("NormalArchieve", str);
    }

    public static bool ExistNormalArchieve()
    {
        return HasKey("NormalArchieve");
    }

    public static void DeleteNormalArchieve()
    {
        DeleteKey("NormalArchieve");
    }

    public static string GetNormalArchieve()
    {
        return GetValue<string>("NormalArchieve");
    }



    public static void SetBuilding20Archieve(string str)
    {
        SetValue("Building20Archieve", str);
    }

    public static bool ExistBuilding20Archieve()
    {
        return HasKey("Building20Archieve");
    }

    public static void DeleteBuilding20Archieve()
    {
        DeleteKey("Building20Archieve");
    }

    public static string GetBuilding20Archieve()
    {
        return GetValue<string>("Building20Archieve");
    }


    public static void SetBuilding50Archieve(string str)
    {
        SetValue("Building50Archieve", str);
    }

    public static bool ExistBuilding50Archieve()
    {
        return HasKey("Building50Archieve");
    }

    public static void DeleteBuilding50Archieve()
    {
        DeleteKey("Building50Archieve");
    }

    public static string GetBuilding50Archieve()
    {
        return GetValue<string>("Building50Archieve");
    }


    public static void SetBuilding200Archieve(string str)
    {
        SetValue("Building200Archieve", str);
    }

    public static bool ExistBuilding200Archieve()
    {
        return HasKey("Building200Archieve");
    }

    public static void DeleteBuilding200Archieve()
    {
        DeleteKey("Building200Archieve");
    }

    public static string GetBuilding200Archieve()
    {
        return GetValue<string>("Building200Archieve");
    }

    public static void SetBuilding1000Archieve(string str)
    {
        SetValue("Building1000Archieve", str);
    }

    public static bool ExistBuilding1000Archieve()
    {
        return HasKey("Building1000Archieve");
    }

    public static void DeleteBuilding1000Archieve()
    {
        DeleteKey("Building1000Archieve");
    }

    public static string GetBuilding1000Archieve()
    {
        return GetValue<string>("Building1000Archieve");
    }

    #endregion

    #region 展示挂机设定统计

    public static void SetAutoSettings(string str)
    {
        // Stored verbatim, like the archive strings above.
        SetValue("AutoSettings", str);
    }

    public static bool ExistAutoSettings()
    {
        return HasKey("AutoSettings");
    }

    public static void DeleteAutoSettings()
    {
        DeleteKey("AutoSettings");
    }

    public static string GetAutoSettings()
    {
        return GetValue<string>("AutoSettings");
    }

    public static void SetNormalMaxInfo(string value)
    {
        SetValue("NormalMaxInfo", value);
    }

    public static string GetNormalMaxInfo()
    {
        return GetValue<string>("NormalMaxInfo");
    }

    public static void SetAutoMaxInfo(string value)
    {
        SetValue("AutoMaxInfo", value);
    }

    public static string GetAutoMaxInfo()
    {
        return GetValue<string>("AutoMaxInfo");
    }

    #endregion
    
    #endregion
}
