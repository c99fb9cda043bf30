/*
 * Drives startup and exposes per-frame events. Awake creates one persistent object per class
 * marked for game start. Start then loads settings and initialises ResourceManager; in its
 * callback it creates the classes marked for after-init, shows Permanent_GoldenFinger and the
 * splash, and the splash's completion switches to the city scene. Update, LateUpdate and resume
 * from pause are forwarded to events that other code subscribes to.
 */
using System;
using UnityEngine;

/// <summary>
/// 游戏入口，挂在启动场景(launch)的物体上
/// 启动顺序：创建所有[AutoCreateOnGameStart]的类 -> MemoryHelper.InitSettings -> ResourceManager.Init
/// -> 创建所有[AutoCreateAfterResourcesInit]的类 -> 闪屏(Page_splash)，闪屏结束后进入主城
/// </summary>
public class GameManager : SingletonBehaviour<GameManager>
{
    #region 字段

    //资源加载方式
    public EResourceLoadType ResourceLoadType = EResourceLoadType.Resources;

    public event Action HandleUpdate;
    public event Action HandleLatedUpdate;

    //从后台回到游戏
    public event Action HandleOnResume;

    //背景设计尺寸
    private const float DESIGN_WIDTH = 1080f;
    private const float DESIGN_HEIGHT = 1920f;

    #endregion

    #region 启动

    protected override void Awake()
    {
        base.Awake();
        CreateAutoCreateObjects(typeof(AutoCreateOnGameStartAttribute));
    }

    private void Start()
    {
        MemoryHelper.InitSettings();
        SingletonBehaviour<ResourceManager>.instance.Init(delegate
        {
            // These classes are created only inside the resource callback, so ResourceManager is
            // already initialised when their Awake runs.
            CreateAutoCreateObjects(typeof(AutoCreateAfterResourcesInitAttribute));
            Permanent_GoldenFinger.instance.Show();
            ShowSplash();
        });
    }

    //每个自动创建的类放在自己的常驻物体上
    private void CreateAutoCreateObjects(Type attributeType)
    {
        foreach (Type type in Util.GetAttributeList(attributeType))
        {
            LogUtil.Log("自动创建:" + type.Name);
            GameObject obj = new GameObject(type.Name);
            // Each created object survives scene changes.
            DontDestroyOnLoad(obj);
            obj.AddComponent(type);
        }
    }

    private void ShowSplash()
    {
        Action onSplashComplete = delegate
        {
            SingletonBehaviour<SceneLoader>.instance.ChangeScene2City();
        };
        SingletonBehaviour<UIController>.instance.ShowWindow("Page_splash", new object[] { onSplashComplete });
    }

    #endregion

    #region 方法

    /// <summary>
    /// 全屏背景的缩放：背景按1080x1920设计，屏幕比设计更长时放大以铺满
    /// </summary>
    public float GetBgScale()
    {
        float designRatio = DESIGN_HEIGHT / DESIGN_WIDTH;
        float screenRatio = (float) Screen.height / Screen.width;
        // E.g. a 1080x2400 screen has ratio 2.222 against the design's 1.778, giving scale 1.25;
        // wider screens stay at 1.
        return Mathf.Max(1f, screenRatio / designRatio);
    }

    public void QuitGame()
    {
        LogUtil.Log("QuitGame!!!GameManager!");
        Application.Quit();
    }

    private void Update()
    {
        if (HandleUpdate != null)
        {
            HandleUpdate();
        }
    }

    private void LateUpdate()
    {
        if (HandleLatedUpdate != null)
        {
            HandleLatedUpdate();
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Only the return from background fires the event, not the pause itself.
        if (!pauseStatus && HandleOnResume != null)
        {
            HandleOnResume();
        }
    }

    #endregion
}
