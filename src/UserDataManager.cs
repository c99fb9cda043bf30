/*
 * Loads the profile from the local save file at startup, or starts a fresh one when no file
 * exists, and tracks a dirty flag that every change sets. A repeating timer writes the profile as
 * JSON once a second while it is dirty. Destruction does one last synchronous write. SaveArchive
 * is the only writer: it caches the text in _archive, clears the flag and skips an asynchronous
 * call while an asynchronous write is still running.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[AutoCreateAfterResourcesInit]
public class UserDataManager : SingletonBehaviour<UserDataManager>
{

    public UserData UserData = new UserData();

    /// <summary>
    /// Set by every change and cleared by SaveArchive. The timer and OnDestroy write only while it
    /// is true.
    /// </summary>
    private bool _userDataDirty = false;

    /// <summary>
    /// True only while an asynchronous write is running; the write callback resets it. Timer ticks
    /// that arrive meanwhile are skipped, so two timer writes never overlap; the last synchronous
    /// write on destruction still goes ahead.
    /// </summary>
    private bool _isSavingUserData = false;

    /// <summary>
    /// Last JSON read from or written to the file, or built by GetArchiveRealTime. GetArchive
    /// returns it without serializing.
    /// </summary>
    private string _archive = null;

    private bool _canUploadArchive = false;

    protected override void Awake()
    {
        base.Awake();
        Init();
        GameManager.instance.HandleOnResume += OnResume;
        // The method is found by name: first call after 1 second, then every 1 second. Renaming it
        // would stop autosave.
        InvokeRepeating("SaveUserDataToFileAsync", 1f, 1f);
    }

    private void OnDestroy()
    {
        LogUtil.Log("OnDestroy--Userdatamanager");
        SaveUserDataToFile();
    }

    void Init()
    {
        LoadUserData();
    }

    private void LoadUserData()
    {
        LogUtil.Log("加载玩家数据");

        if (!CheckExistLocalArchive())
        {
            LogUtil.Log("没有用户数据，新建用户数据");
            // The new profile is only marked dirty, so it reaches the disk on the next timer tick.
            CreateNewLocalArchive();
            return;
        }

        string localArchive = GetLocalArchive();
        LoadUserData(localArchive);
    }

    public void DeleteArchiveAndCreateNew()
    {
        string userId = this.UserData.UserId;
        CreateNewLocalArchive(userId);
    }

    private void LoadUserData(string archive)
    {
        if (string.IsNullOrEmpty(archive))
        {
            LogUtil.LogError("加载用户数据失败，存档为空!");
            return;
        }

        UserData = JsonHelper.DeserializeObject<UserData>(archive);
    }
    
    public void LoadUserData(UserData data)
    {
        if (data == null)
        {
            LogUtil.LogError("加载用户数据失败，data为空!");
            return;
        }

        LogUtil.Log("重新加载用户数据!!!");
        this.UserData = data;

        // Being dirty, the replaced profile is written on the next tick, and listeners are told to
        // redraw.
        _userDataDirty = true;
        MessageDispatcher.SendMessage(DispatcherName.REFRESH_WINDOW);
    }

    private bool CheckExistLocalArchive()
    {
        return File.Exists(PathTool.UserDataPath);
    }

    //新建用户
    private void CreateNewLocalArchive(string userId = "")
    {
        LogUtil.Log("新建用户数据");
        this.UserData = new UserData();
        this.UserData.SetDefaultData();
        this.UserData.UserId = string.IsNullOrEmpty(userId) ? this.UserData.UserId : userId;
        MessageDispatcher.SendMessage(DispatcherName.CREATE_NEW_USER_DATA);
        _userDataDirty = true;
    }

    private void OnResume()
    {
        LogUtil.Log("OnResume --- UserDataManager");
    }

    private void SaveUserDataToFileAsync()
    {
        if (_userDataDirty && this.UserData != null)
        {
            string json = JsonHelper.SerializeObject(this.UserData);
            SaveArchive(json);
        }
    }

    private void SaveUserDataToFile()
    {
        LogUtil.Log("开始同步保存用户数据");
        if (_userDataDirty && this.UserData != null)
        {
            string json = JsonHelper.SerializeObject(this.UserData);
            SaveArchive(json, null, true);
        }
        else
        {
            LogUtil.Log("用户数据无改变,不做保存!");
        }
    }

    
    public void SetUserDataDirty()
    {
        _userDataDirty = true;
    }

    public string GetArchive()
    {
        LogUtil.Log("获取UserData存档!");
        return _archive;
    }

    public string GetArchiveRealTime()
    {
        LogUtil.Log("获取UserDataRealTime存档!");
        string json = JsonHelper.SerializeObject(this.UserData);
        _archive = json;
        return json;
    }

    /// <summary>
    /// Get Local Archive From File
    /// </summary>
    /// <returns></returns>
    private string GetLocalArchive()
    {
        string localArchive = FileHelper.ReadStringFromFile(PathTool.UserDataPath, true);

        if (string.IsNullOrEmpty(localArchive))
        {
            LogUtil.LogError("客户端存档为空!!!!!");
            return null;
        }

        LogUtil.Log("获取本地存档!archive = " + localArchive);
        _archive = localArchive;
        return localArchive;
    }

    private void SaveArchive(string archive, Action onComplete = null, bool sync = false)
    {
        LogUtil.Log("保存存档,archive = " + archive);
        if (string.IsNullOrEmpty(archive))
        {
            LogUtil.LogError("设置客户端存失败,archive 为空!");
            return;
        }

        if (_isSavingUserData && !sync)
        {
            LogUtil.Log("设置客户端存档失败,正在保存存档!");
            return;
        }

        _archive = archive;
        // Cleared before the write starts. A change made during an asynchronous write sets it
        // again and is saved on a later tick.
        _userDataDirty = false;

        var path = PathTool.UserDataPath;
        if (sync)
        {
            FileHelper.WriteStringToFile(path, archive, true);
            return;
        }

        _isSavingUserData = true;
        FileHelper.WriteStringToFileAsync(path, archive, () =>
        {
            _isSavingUserData = false;
            onComplete?.Invoke();
        }, true);
    }


    public void AddAdsCount()
    {
        UserData.AdsCount += 1;
        _userDataDirty = true;
    }
}
