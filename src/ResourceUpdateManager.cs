/*
 * Checks for AssetBundle updates and downloads them from the server URL given to SetAbServerUrl.
 * CheckUpdateAsync fetches the server's config JSON and compares it with the persistent local
 * config. If no persistent config exists yet, it is first seeded from the streaming-folder copy.
 * The result is the set of bundles that are new or differ. DownloadUpdateAsync queues one request
 * per changed bundle, and LoopDownload keeps at most MAX_DOWNLOAD_THREAD_COUNT download coroutines
 * running. Each finished coroutine calls LoopDownload to start the next one. Successful downloads
 * write the bundle file and update _allBundleInfo, which is saved to the persistent config when a
 * batch ends or on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Describes one queued bundle download. HandleProgress would get the bundle name and a 0–1
/// progress value each frame, but the queueing path below only sets HandleComplete.
/// </summary>
public class DownloadRequestInfo
{
    public SingleBundleInfo Info;
    public Action<string, float> HandleProgress;
    public Action<bool> HandleComplete;
}

[AutoCreateOnGameStart]
public class ResourceUpdateManager : SingletonBehaviour<ResourceUpdateManager>
{
    private string _abServerUrl;
    /// <summary>
    /// Requests are served in FIFO order.
    /// </summary>
    private readonly Queue<DownloadRequestInfo> _downloadRequestList = new Queue<DownloadRequestInfo>();
    /// <summary>
    /// With a value of 1, downloads run strictly one after another.
    /// </summary>
    private const int MAX_DOWNLOAD_THREAD_COUNT = 1;
    /// <summary>
    /// Loaded lazily from the persistent config on the first successful download. It then collects
    /// the info of every bundle downloaded so far for saving.
    /// </summary>
    private AllBundleInfo _allBundleInfo;
    /// <summary>
    /// Set to false when a batch starts and true after a save. OnDestroy saves only while it is
    /// still false.
    /// </summary>
    private bool _haveSaveBundleConfig;
    /// <summary>
    /// Counts running download coroutines. It is decremented before any completion callback, so the
    /// LoopDownload call that follows can start the next request.
    /// </summary>
    private int _downloadingCount;

    protected override void Awake()
    {
        base.Awake();
    }

    public void SetAbServerUrl(string url)
    {
        _abServerUrl = url;
    }

    /// <summary>
    /// onFinished gets the bundles that changed on the server, or null when the check failed.
    /// </summary>
    public void CheckUpdateAsync(Action<Dictionary<string, SingleBundleInfo>> onFinished)
    {
        StartCoroutine(DoCheckUpdate(onFinished));
    }

    private IEnumerator DoCheckUpdate(Action<Dictionary<string, SingleBundleInfo>> onFinished)
    {
        string abConfigUrl = _abServerUrl + "/" + PathTool.ABConfigName;
        UnityWebRequest request = UnityWebRequest.Get(abConfigUrl);
        // UnityWebRequest timeout is in seconds, so the config fetch gives up after 10 seconds.
        request.timeout = 10;
        yield return request.SendWebRequest();

        // Network and HTTP errors leave request.error non-null, and the caller then gets null
        // instead of a dictionary.
        if (request.error != null)
        {
            LogUtil.LogError("下载AssetBundle版本文件时发生错误，url:" + abConfigUrl + ",error:" + request.error);
            request.Dispose();
            onFinished?.Invoke(null);
            yield break;
        }

        string serverJsonStr = request.downloadHandler.text;
        request.Dispose();

        LogUtil.Log("下载AssetBundle的版本文件:\n" + serverJsonStr);

        AllBundleInfo serverAllBundleInfo = JsonHelper.DeserializeObject<AllBundleInfo>(serverJsonStr);

        if (serverAllBundleInfo == null)
        {
            LogUtil.LogError("下载AssetBundle版本文件解析出来是空值！");
            onFinished?.Invoke(null);
            yield break;
        }

        //流文件夹下的json
        string localStreamJsonStr = FileHelper.ReadStringFromFileRuntime(PathTool.ABConfigPath_WWW);
        if (string.IsNullOrEmpty(localStreamJsonStr))
        {
            LogUtil.LogError(PathTool.ABConfigPath_WWW + "文件夹没有ABconfig.json文件！");
            onFinished?.Invoke(null);
            yield break;
        }

        //缓存文件夹下的json
        string localPersistentJsonStr = FileHelper.ReadStringFromFileRuntime(PathTool.ABConfigPath_Persistent_WWW);
        // On first run there is no persistent config. The streaming copy is written there and used
        // as the local baseline.
        if (string.IsNullOrEmpty(localPersistentJsonStr))
        {
            FileHelper.WriteStringToFile(PathTool.ABConfigPath_Persistent, localStreamJsonStr);
            localPersistentJsonStr = localStreamJsonStr;
        }

        AllBundleInfo localAllBundleInfoPersistent = JsonHelper.DeserializeObject<AllBundleInfo>(localPersistentJsonStr);

        if (localAllBundleInfoPersistent == null)
        {
            LogUtil.LogError("缓存文件夹下ABconfig.json文件格式错误！");
            onFinished?.Invoke(null);
            yield break;
        }

        LogUtil.Log("本地AssetBundle版本文件：\n" + JsonHelper.SerializeObject(localAllBundleInfoPersistent));

        Dictionary<string, SingleBundleInfo> changedBundleInfo =
            GetChangedBundleInfo(serverAllBundleInfo.BundleInfoList, localAllBundleInfoPersistent.BundleInfoList);

        //打印缓存
        foreach (var item in changedBundleInfo)
        {
            // Only logs the versions Unity's Caching holds for each changed bundle; nothing is
            // changed.
            List<Hash128> listVersions = new List<Hash128>();
            Caching.GetCachedVersions(item.Value.bundleName, listVersions);
            foreach (var hash128 in listVersions)
            {
                LogUtil.Log(string.Format("AB:{0},hash128:{1}", item.Value.bundleName, hash128));
            }
        }


        LogUtil.Log(string.Format("需要更新的资源有{0}个，列表如下:", changedBundleInfo.Count));
        foreach (var item in changedBundleInfo)
        {
            LogUtil.Log(item.Value);
        }

        if (onFinished != null)
        {
            onFinished(changedBundleInfo);
        }
    }

    /// <summary>
    /// Keys both sides by bundleName. A server entry counts as changed when no local entry has that
    /// name or when Equals returns false. Bundles that exist only locally are not reported.
    /// Dictionary.Add throws if two server entries share a bundleName.
    /// </summary>
    private Dictionary<string, SingleBundleInfo> GetChangedBundleInfo(
        Dictionary<string, SingleBundleInfo> serverBundleInfos,
        Dictionary<string, SingleBundleInfo> localBundleInfos)
    {
        Dictionary<string, SingleBundleInfo> changedBundleInfos = new Dictionary<string, SingleBundleInfo>();
        foreach (var item in serverBundleInfos)
        {
            SingleBundleInfo localInfo;
            if (localBundleInfos.TryGetValue(item.Value.bundleName, out localInfo))
            {
                if (!item.Value.Equals(localInfo))
                {
                    changedBundleInfos.Add(item.Value.bundleName, item.Value);
                }
            }
            else
            {
                changedBundleInfos.Add(item.Value.bundleName, item.Value);
            }
        }

        return changedBundleInfos;
    }

    public void DownloadUpdateAsync(Dictionary<string, SingleBundleInfo> changedDic, Action<float> progress,
        Action<bool> onFinished)
    {
        // A null or empty set reports success at once, without downloading or saving.
        if (changedDic == null || changedDic.Count <= 0)
        {
            if (onFinished != null)
            {
                onFinished(true);
            }

            return;
        }

        _haveSaveBundleConfig = false;

        // The closures share these counters. For example, with 4 bundles progress reports 0.25,
        // 0.5, 0.75 and 1.0. After the fourth, onFinished(!error) runs and then
        // SaveDownloadConfig. One failed bundle makes the whole batch report false.
        int totalDownloadCount = changedDic.Count;
        int downloadCompleteCount = 0;
        bool error = false;

        foreach (var item in changedDic)
        {
            DownloadUpdateAsync(item.Value, delegate(bool success)
            {
                downloadCompleteCount++;
                if (!success)
                {
                    error = true;
                }

                if (progress != null)
                {
                    progress((float) downloadCompleteCount / totalDownloadCount);
                }

                if (downloadCompleteCount >= totalDownloadCount)
                {
                    if (onFinished != null)
                    {
                        onFinished(!error);
                    }

                    SaveDownloadConfig();
                }
            });
        }
    }

    //加入排队下载列表
    private void DownloadUpdateAsync(SingleBundleInfo info, Action<bool> onFinished)
    {
        DownloadRequestInfo req = new DownloadRequestInfo();
        req.Info = info;
        req.HandleComplete = onFinished;
        _downloadRequestList.Enqueue(req);
        // Tries to start the request right away; if the slot is busy, the request waits in the
        // queue.
        LoopDownload();
    }

    //循环下载
    private void LoopDownload()
    {
        //排队队列卡尾或者没有下载任务
        if (_downloadRequestList.Count <= 0)
        {
            return;
        }

        //下载并发大于指定的数量
        if (_downloadingCount >= MAX_DOWNLOAD_THREAD_COUNT)
        {
            // Requests left in the queue are picked up by the LoopDownload call at the end of a
            // running download.
            return;
        }

        //未卡尾可以继续下载
        DownloadRequestInfo info = _downloadRequestList.Dequeue();
        StartCoroutine(DoDownloadUpdate(info));
    }

    //处理下载
    private IEnumerator DoDownloadUpdate(DownloadRequestInfo req)
    {
        _downloadingCount++;
        string abName = req.Info.bundleName;
        SingleBundleInfo abInfo = req.Info;
        // Rejects names that resolve outside the save folder. The request fails, its slot is freed
        // and the queue moves on.
        if (!IsInSaveFolder(abName))
        {
            _downloadingCount--;
            LogUtil.LogError("AssetBundle名称无效，bundleName:" + abName);
            if (req.HandleComplete != null)
            {
                req.HandleComplete(false);
            }

            LoopDownload();
            yield break;
        }

        LogUtil.Log(string.Format("开始下载AssetBundle的信息：{0}", abInfo));
        string abUrl = _abServerUrl + "/" + abName;
        UnityWebRequest request = UnityWebRequest.Get(abUrl);
        // Bundle downloads get up to 3600 seconds.
        request.timeout = 3600;
        // The operation is not yielded on but polled each frame, so progress can be reported while
        // it runs.
        request.SendWebRequest();
        while (!request.isDone && string.IsNullOrEmpty(request.error))
        {
            LogUtil.Log(string.Format("abName = {0},downloadProgress = {1}", abName, request.downloadProgress));
            if (req.HandleProgress != null)
            {
                req.HandleProgress(abName, request.downloadProgress);
            }

            yield return null;
        }

        _downloadingCount--;

        if (!string.IsNullOrEmpty(request.error))
        {
            LogUtil.LogError("下载AssetBundle失败，url:" + abUrl + ",error:" + request.error);
            request.Dispose();
            if (req.HandleComplete != null)
            {
                req.HandleComplete(false);
            }

            LoopDownload();
            yield break;
        }

        //创建文件夹
        FileHelper.CheckExistDirectory(PathTool.DownloadAssetBundlePath_Save, true);

        // The bundle is written under its bundleName, which IsInSaveFolder has already checked.
        FileHelper.WriteBytesToFile(PathTool.DownloadAssetBundlePath_Save + "/" + abInfo.bundleName,
            request.downloadHandler.data);

        request.Dispose();

        if (_allBundleInfo == null)
        {
            var configString = FileHelper.ReadStringFromFileRuntime(PathTool.ABConfigPath_Persistent_WWW);
            _allBundleInfo = JsonHelper.DeserializeObject<AllBundleInfo>(configString);
        }

        // Only successful downloads update the record. A failed bundle keeps its old local info
        // and shows up as changed on the next check.
        _allBundleInfo.BundleInfoList[abInfo.bundleName] = abInfo;
        LogUtil.Log("成功下载AssetBundle，url:" + abUrl);

        if (req.HandleComplete != null)
        {
            req.HandleComplete(true);
        }

        LoopDownload();
    }

    //判断AssetBundle的保存路径是否位于下载文件夹内
    private static bool IsInSaveFolder(string bundleName)
    {
        if (string.IsNullOrEmpty(bundleName))
        {
            return false;
        }

        string saveFolder = PathTool.DownloadAssetBundlePath_Save;
        string baseDir = Path.GetFullPath(string.IsNullOrEmpty(saveFolder) ? "." : saveFolder);
        string fullPath = Path.GetFullPath(Path.Combine(baseDir, bundleName));
        string prefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ||
                        baseDir.EndsWith(Path.AltDirectorySeparatorChar.ToString())
            ? baseDir
            : baseDir + Path.DirectorySeparatorChar;
        return fullPath.StartsWith(prefix, StringComparison.Ordinal);
    }

    //当应用退出时保存一下下载的AssetBundle的信息，以免因应用退出没有保存而导致重新下载
    private void OnDestroy()
    {
        // Covers a batch that never reached its final completion, so bundles already downloaded
        // are not fetched again.
        if (!_haveSaveBundleConfig)
        {
            SaveDownloadConfig();
        }
    }

    //保存AssetBundle的缓存信息
    private void SaveDownloadConfig()
    {
        // Nothing is written when no download has succeeded during this run.
        if (_allBundleInfo != null)
        {
            string jsonStr = JsonHelper.SerializeObject(_allBundleInfo);
            FileHelper.WriteStringToFile(PathTool.ABConfigPath_Persistent, jsonStr);
            _haveSaveBundleConfig = true;
        }
    }
}
