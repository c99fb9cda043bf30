/*
 * Bridges rewarded-ad playback to an object on the Android side and passes the results back
 * through callbacks. Awake looks up that Java object once on Android and schedules repeated
 * preloading. PlayAds stores the caller's three callbacks, then either asks the Java side to play
 * or fakes an immediate success and close. The private handlers pass results on: success stops all
 * audio, and close resumes background music and turns its string argument into a bool.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
///SDK管理器
/// </summary>
[AutoCreateOnGameStart]
public class AdsSDKManager : SingletonBehaviour<AdsSDKManager>
{

    /// <summary>
    /// Only the callbacks from the latest PlayAds call are kept, so a second call before the first
    /// ad closes replaces them.
    /// </summary>
    System.Action _handleShowAdsSccuess;
    System.Action _handleShowAdsFailed;
    System.Action<bool> _handleAdsClosed;

    AndroidJavaObject _adsJavaObj;

    protected override void Awake()
    {
        base.Awake();      
        if (Application.platform == RuntimePlatform.Android)
        {
            // On non-Android platforms _adsJavaObj stays null and every Java call below is
            // skipped.
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject _sdkMgr = activity.Call<AndroidJavaObject>("getAdsSDKManager");
            _adsJavaObj = _sdkMgr.Call<AndroidJavaObject>("getAdsSDKBase");           
        }

        // The first preload runs 30 seconds after Awake, then it repeats every 180 seconds.
        InvokeRepeating("PreloadAds",30, 180);
    }


    private void PreloadAds()
    {
        LogUtil.Log(string.Format("PreloadAd!!!{0}", Application.platform));
        if (Application.platform == RuntimePlatform.Android && _adsJavaObj != null)
        {
            _adsJavaObj.Call("preloadAds");
        }
    }
    
    public void PlayAds(Action onShowSuccess, Action onShowFailed,Action<bool> onClosed)
    {
        LogUtil.Log(string.Format("PlayAds!!!{0}", Application.platform));
        _handleShowAdsSccuess = onShowSuccess;
        _handleShowAdsFailed = onShowFailed;
        _handleAdsClosed = onClosed;

        // On the macOS editor neither branch runs, so none of the callbacks fire.
        if (Application.platform == RuntimePlatform.Android && _adsJavaObj != null)
        {
            _adsJavaObj.Call("playAds");
        }else if (Application.platform != RuntimePlatform.OSXEditor)
        {
            OnShowAdsSuccess("");
            OnAdsClosed("true");
        }
    }

    bool IsPreloadAdsSuccess()
    {
        if (Application.platform == RuntimePlatform.Android && _adsJavaObj != null)
        {
            return _adsJavaObj.Call<bool>("isPreloadAdsSuccess");
        }else if (Application.platform == RuntimePlatform.OSXEditor ||
                  Application.platform == RuntimePlatform.WindowsEditor)
        {
            return true;
        }

        return false;
    }

    private void OnShowAdsSuccess(string value)
    {
        LogUtil.Log("OnShowAdsSuccess!!!");
        AudioManager.instance.StopAllAudio();
        _handleShowAdsSccuess?.Invoke();
    }

    private void OnShowAdsFailed(string value)
    {
        LogUtil.Log("OnShowAdsFailed!!!");
        _handleShowAdsFailed?.Invoke();
    }

    private void OnAdsClick()
    {
        LogUtil.Log("OnAdsClick!!!");
    }

    private void OnAdsClosed(string value)
    {
        LogUtil.Log("OnAdsClosed!!!");
        AudioManager.instance.PlayBg();

        // Background music resumes before the value is checked. Null, empty or unparsable values
        // report false, and bool.TryParse ignores case, so "True" counts as true.
        if (string.IsNullOrEmpty(value))
        {
            LogUtil.LogError($"OnAdsClosed error!value is null!!!");
            _handleAdsClosed?.Invoke(false);
            return;
        }
        
        if (!bool.TryParse(value, out var isSuccess))
        {
            LogUtil.LogError($"OnAdsClosed error!value is not bool!!! value = {value}");
            _handleAdsClosed?.Invoke(false);
            return;
        }
        
        _handleAdsClosed?.Invoke(isSuccess);
    }
}
