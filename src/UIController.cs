/*
 * Keeps a stack of open windows in _windowList, each loaded at once from a prefab named after the
 * window and given the UIBase subclass of that name. Opening goes through ChangeWindow, LoadWindow
 * and HandleFormerWindows, which destroys, hides or unfocuses the windows below, then gives the
 * window a Canvas sorting order. Closing goes through DoReturnBack and ReleaseWindow, which show
 * again the windows that the closed ones had listed in HidedWindowList. Only the top entry is the
 * focus window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 界面管理：维护界面栈(UIWindow)，按界面名加载界面并挂上同名的UIBase，按EWindowType排列Canvas层级，
/// 调用UIBase的生命周期方法。启动时创建所有常驻界面(ISingletonWindow)并隐藏。
/// 界面挂在常驻的UIRoot下，切换场景不会销毁。
/// </summary>
[AutoCreateAfterResourcesInit]
public class UIController : SingletonBehaviour<UIController>
{
    #region 字段

    //同类型界面之间的层级间隔
    private const int SORTING_ORDER_INTERVAL = 50;

    //每种EWindowType占用的层级范围
    private const int WINDOW_TYPE_RANGE = 1000;

    //界面栈，最后一个在最上面
    private readonly List<UIWindow> _windowList = new List<UIWindow>();

    //常驻界面
    private readonly List<GameObject> _permanentWindowList = new List<GameObject>();

    /// <summary>
    /// Parent of every window; LoadWindowObj instantiates under it, which is why Awake builds it
    /// before the permanent windows.
    /// </summary>
    private Transform _uiRoot;

    private EventSystem _eventSystem;

    public ESceneType CurrentSceneType { get; set; }

    #endregion

    #region 初始化

    protected override void Awake()
    {
        base.Awake();
        CreateUIRoot();
        CreatePermanentWindows();
    }

    private void CreateUIRoot()
    {
        GameObject root = new GameObject("UIRoot");
        DontDestroyOnLoad(root);
        root.AddComponent<Canvas>();
        _uiRoot = root.transform;

        // A scene EventSystem is reused; otherwise one is made under UIRoot, so it persists with
        // it, with a StandaloneInputModule for input.
        _eventSystem = EventSystem.current;
        if (_eventSystem == null)
        {
            GameObject eventSystemObj = new GameObject("EventSystem");
            eventSystemObj.transform.SetParent(_uiRoot);
            _eventSystem = eventSystemObj.AddComponent<EventSystem>();
            eventSystemObj.AddComponent<StandaloneInputModule>();
        }
    }

    //创建所有常驻界面，默认隐藏
    private void CreatePermanentWindows()
    {
        foreach (Type type in Util.GetInterfaceList(typeof(ISingletonWindow)))
        {
            if (type.IsAbstract || type.IsInterface || !typeof(MonoBehaviour).IsAssignableFrom(type))
            {
                continue;
            }

            // The type's plain Name is the prefab name, loaded with isPermanent true.
            GameObject obj = LoadWindowObj(type.Name, true);
            if (obj == null)
            {
                continue;
            }

            obj.AddComponent(type);
            // Permanent windows stay out of _windowList, so GetNextSortingOrder ignores them;
            // SetMaximumSortingOrder reads their Canvas orders.
            obj.SetActive(false);
            _permanentWindowList.Add(obj);
        }
    }

    #endregion

    #region 打开界面

    /// <summary>
    /// 在最上层打开界面(页面或弹窗)，已打开同名界面时回退到该界面
    /// </summary>
    public void ShowWindow(string windowName, params object[] args)
    {
        ChangeWindow(windowName, args, null, true, false, false, false, false, false, EAutoPopupWindow.None);
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="windowName">界面名，也是界面资源名和UIBase类名</param>
    /// <param name="args">传给InitData的参数</param>
    /// <param name="onComplete">界面打开后的回调</param>
    /// <param name="isBackToDuplicatedWindow">已打开同名界面时回退到该界面(关闭其上的界面)，不再新建</param>
    /// <param name="isShowLoading">加载时显示等待界面</param>
    /// <param name="isHideAllFormerWindow">隐藏之前所有的界面</param>
    /// <param name="isHideLastOneFormerWindow">隐藏之前的一个界面</param>
    /// <param name="isDestroyLastOneFormerWindow">销毁之前的一个界面</param>
    /// <param name="isDestroyAllFormerWindow">销毁之前所有的界面</param>
    /// <param name="autoPopupWindow">自动弹窗类型</param>
    public void ChangeWindow(string windowName, object[] args, Action onComplete, bool isBackToDuplicatedWindow,
        bool isShowLoading, bool isHideAllFormerWindow, bool isHideLastOneFormerWindow,
        bool isDestroyLastOneFormerWindow, bool isDestroyAllFormerWindow, EAutoPopupWindow autoPopupWindow)
    {
        LogUtil.Log($"ChangeWindow--{windowName}");
        // When returning to an existing window, no new load happens and args are not passed;
        // onComplete runs after the windows above close.
        if (isBackToDuplicatedWindow && FindWindowIndex(windowName) >= 0)
        {
            ReturnBack(windowName, onComplete);
            return;
        }

        UIWindow window = new UIWindow();
        window.WindowName = windowName;
        window.Args = args;
        window.OnLoadComplete = onComplete;
        window.IsBackToDuplicatedWindow = isBackToDuplicatedWindow;
        window.IsShowLoading = isShowLoading;
        window.IsHideAllFormerWindow = isHideAllFormerWindow;
        window.IsHideLastOneFormerWindow = isHideLastOneFormerWindow;
        window.IsDestroyLastOneFormerWindow = isDestroyLastOneFormerWindow;
        window.IsDestroyAllFormerWindow = isDestroyAllFormerWindow;
        window.AutoPopupWindow = autoPopupWindow;
        LoadWindow(window);
    }

    private void LoadWindow(UIWindow window)
    {
        window.LoadState = EWindowLoadState.Loading;
        // Loading is synchronous, so CloseLoading hides the spinner again within this same call.
        if (window.IsShowLoading && Permanent_CircleLoading.instance)
        {
            Permanent_CircleLoading.instance.Show();
        }

        GameObject obj = LoadWindowObj(window.WindowName, false);
        // The window name is looked up as a full type name in UIController's assembly and must
        // name a UIBase subclass.
        Type type = typeof(UIController).Assembly.GetType(window.WindowName);
        // On failure the window never enters the stack, so the windows below keep their state and
        // onComplete is not called.
        if (obj == null || type == null || !typeof(UIBase).IsAssignableFrom(type))
        {
            LogUtil.LogError("打开界面失败,windowName = " + window.WindowName);
            if (obj != null)
            {
                Destroy(obj);
            }

            window.LoadState = EWindowLoadState.None;
            CloseLoading(window);
            return;
        }

        UIBase uiBase = (UIBase) obj.AddComponent(type);
        window.WindowObj = obj;
        window.TargetUIBase = uiBase;
        window.WindowType = uiBase.WindowType;
        // Each flag is on when either the caller or the UIBase subclass asks for it;
        // IsDestroyAllFormerWindow comes from the caller only.
        window.IsHideLastOneFormerWindow = window.IsHideLastOneFormerWindow || uiBase.IsHideLastOneFormerWindow;
        window.IsHideAllFormerWindow = window.IsHideAllFormerWindow || uiBase.IsHideAllFormerWindow;
        window.IsDestroyLastOneFormerWindow = window.IsDestroyLastOneFormerWindow || uiBase.IsDestroyFormerWindow;

        // Runs before the sorting order is computed, so destroyed windows no longer raise it, and
        // before the add, so the last entry is still the former top.
        HandleFormerWindows(window);

        window.SortingOrder = GetNextSortingOrder(window.WindowType);
        uiBase.SortingOrder = window.SortingOrder;
        Util.SetCanvasSortingOrder(obj, window.SortingOrder);
        _windowList.Add(window);

        uiBase.IsFocusWindow = true;
        uiBase.DoAutoLoadUIObj();
        uiBase.InitData(window.Args);
        window.LoadState = EWindowLoadState.Loaded;
        CloseLoading(window);

        Action onLoadComplete = window.OnLoadComplete;
        window.OnLoadComplete = null;
        if (onLoadComplete != null)
        {
            onLoadComplete();
        }
    }

    private void CloseLoading(UIWindow window)
    {
        // Closes only what LoadWindow showed for this window.
        if (window.IsShowLoading && Permanent_CircleLoading.instance)
        {
            Permanent_CircleLoading.instance.Close();
        }
    }

    //加载界面资源并实例化到UIRoot下，实例名就是界面名
    private GameObject LoadWindowObj(string windowName, bool isPermanent)
    {
        GameObject prefab = SingletonBehaviour<ResourceManager>.instance.LoadAsset<GameObject>(windowName, null, windowName, isPermanent);
        if (prefab == null)
        {
            LogUtil.LogError("加载界面资源失败,windowName = " + windowName);
            return null;
        }

        GameObject obj = Instantiate(prefab, _uiRoot);
        // Renamed to drop the "(Clone)" suffix Instantiate adds, so the object name equals the
        // window name.
        obj.name = windowName;
        obj.SetActive(true);
        return obj;
    }

    /// <summary>
    /// 新界面打开前处理之前的界面：销毁、隐藏或失去焦点
    /// </summary>
    private void HandleFormerWindows(UIWindow window)
    {
        if (_windowList.Count <= 0)
        {
            return;
        }

        if (window.IsDestroyAllFormerWindow)
        {
            // Pops from the top down; their hidden lists are dropped, since each window they hid
            // is destroyed too.
            while (_windowList.Count > 0)
            {
                UIWindow former = _windowList[_windowList.Count - 1];
                _windowList.RemoveAt(_windowList.Count - 1);
                ReleaseWindow(former);
            }

            return;
        }

        UIWindow lastWindow = _windowList[_windowList.Count - 1];
        if (window.IsDestroyLastOneFormerWindow)
        {
            // Removed before ReleaseWindow so its resource check no longer counts this window.
            _windowList.Remove(lastWindow);
            // 被销毁的界面隐藏的界面，改为在新界面关闭时恢复
            window.HidedWindowList.AddRange(lastWindow.HidedWindowList);
            ReleaseWindow(lastWindow);
        }
        else if (window.IsHideLastOneFormerWindow || window.IsHideAllFormerWindow)
        {
            if (lastWindow.WindowObj.activeSelf)
            {
                lastWindow.TargetUIBase.IsFocusWindow = false;
                // Example: stack A, B with B on top; opening C with the hide-last flag hides B and
                // records it in C's HidedWindowList, so closing C shows B again.
                lastWindow.TargetUIBase.HideAndLoseFocus();
                lastWindow.WindowObj.SetActive(false);
                window.HidedWindowList.Add(lastWindow);
            }
        }
        else
        {
            // With no destroy or hide flag the former top stays visible under the new window and
            // only loses focus.
            lastWindow.TargetUIBase.IsFocusWindow = false;
            lastWindow.TargetUIBase.LoseFocus();
        }

        // Runs after the top was handled in any of the three ways; the lastWindow check keeps it
        // from being hidden twice.
        if (window.IsHideAllFormerWindow)
        {
            foreach (UIWindow former in _windowList)
            {
                if (former == lastWindow || !former.WindowObj.activeSelf)
                {
                    continue;
                }

                former.TargetUIBase.IsFocusWindow = false;
                // Lower windows get Hide rather than HideAndLoseFocus, as only the top one held
                // focus.
                former.TargetUIBase.Hide();
                former.WindowObj.SetActive(false);
                window.HidedWindowList.Add(former);
            }
        }
    }

    #endregion

    #region 回退

    /// <summary>
    /// 关闭最上面的depth个界面，露出的界面重新显示并获得焦点
    /// </summary>
    public void ReturnBack(int depth = 1, Action onComplete = null, bool callLifeTimeMethod = true, bool allowNoWindow = false)
    {
        // Index of the window left on top: with 3 windows and depth 1 it is 1, so only the top
        // closes; depth 0 closes nothing.
        int targetIndex = _windowList.Count - 1 - depth;
        if (targetIndex < 0 && !allowNoWindow)
        {
            LogUtil.LogError($"回退失败,没有可以回退到的界面,depth = {depth},count = {_windowList.Count}");
            return;
        }

        // With allowNoWindow any negative index becomes -1, closing every window: depth 5 on 3
        // windows gives -3, then -1.
        DoReturnBack(Math.Max(targetIndex, -1), onComplete, callLifeTimeMethod);
    }

    /// <summary>
    /// 关闭windowName之上的所有界面，windowName重新显示并获得焦点
    /// </summary>
    public void ReturnBack(string windowName, Action onComplete = null, bool callLifeTimeMethod = true, bool allowNoWindow = false)
    {
        int targetIndex = FindWindowIndex(windowName);
        if (targetIndex < 0)
        {
            LogUtil.LogError("回退失败,没有打开界面:" + windowName);
            return;
        }

        DoReturnBack(targetIndex, onComplete, callLifeTimeMethod);
    }

    private void DoReturnBack(int targetIndex, Action onComplete, bool callLifeTimeMethod)
    {
        List<UIWindow> hidedWindowList = new List<UIWindow>();
        // Closes from the top down to just above targetIndex, removing each before ReleaseWindow
        // and gathering the windows it hid.
        for (int i = _windowList.Count - 1; i > targetIndex; i--)
        {
            UIWindow window = _windowList[i];
            _windowList.RemoveAt(i);
            hidedWindowList.AddRange(window.HidedWindowList);
            ReleaseWindow(window);
        }

        UIWindow target = targetIndex >= 0 ? _windowList[targetIndex] : null;
        bool isTargetReshow = false;
        // A target hidden by a closed window is reactivated and remembered, so it gets
        // ReshowAndRefocus instead of Refocus.
        if (target != null && !target.WindowObj.activeSelf)
        {
            target.WindowObj.SetActive(true);
            isTargetReshow = true;
        }

        // 被关闭的界面隐藏的界面重新显示
        foreach (UIWindow window in hidedWindowList)
        {
            // Skipped when it is the target, was closed in this pass or is already active; the
            // rest reappear with Reshow but no focus.
            if (window == target || !_windowList.Contains(window) || window.WindowObj.activeSelf)
            {
                continue;
            }

            window.WindowObj.SetActive(true);
            if (callLifeTimeMethod)
            {
                window.TargetUIBase.Reshow();
            }
        }

        if (target != null)
        {
            // The focus flag is set even when callLifeTimeMethod is false; only the UIBase
            // callbacks are skipped.
            target.TargetUIBase.IsFocusWindow = true;
            if (callLifeTimeMethod)
            {
                if (isTargetReshow)
                {
                    target.TargetUIBase.ReshowAndRefocus();
                }
                else
                {
                    target.TargetUIBase.Refocus();
                }
            }
        }

        if (onComplete != null)
        {
            onComplete();
        }
    }

    //关闭并销毁界面，界面名对应的资源组随之释放
    private void ReleaseWindow(UIWindow window)
    {
        LogUtil.Log($"ReleaseWindow--{window.WindowName}");
        if (window.TargetUIBase != null)
        {
            window.TargetUIBase.IsFocusWindow = false;
            window.TargetUIBase.AutoRelease();
        }

        // HandleOnClose is read before window.Release() and invoked after it, so the callback runs
        // once the window is released and inactive.
        Action handleOnClose = window.HandleOnClose;
        if (window.WindowObj != null)
        {
            window.WindowObj.SetActive(false);
        }

        window.Release();
        if (handleOnClose != null)
        {
            handleOnClose();
        }

        // Callers remove the window from _windowList first, so this finds only other open windows
        // of that name; the group is released when the last one closes.
        if (FindWindowIndex(window.WindowName) < 0)
        {
            SingletonBehaviour<ResourceManager>.instance.ReleaseAssetWithGroupName(window.WindowName);
        }
    }

    #endregion

    #region 层级

    //同类型界面依次往上叠
    private int GetNextSortingOrder(EWindowType windowType)
    {
        // Starts at the type's enum value and goes 50 above the highest same-type window: were the
        // value 2000, windows at 2000 and 2050 give 2100, none gives 2000.
        int sortingOrder = (int) windowType;
        foreach (UIWindow window in _windowList)
        {
            if (window.WindowType == windowType && window.SortingOrder + SORTING_ORDER_INTERVAL > sortingOrder)
            {
                sortingOrder = window.SortingOrder + SORTING_ORDER_INTERVAL;
            }
        }

        return sortingOrder;
    }

    /// <summary>
    /// 把物体放到同类型界面(包括显示中的常驻界面)的最上层，返回层级
    /// </summary>
    public int SetMaximumSortingOrder(EWindowType windowType, GameObject obj)
    {
        // Raised above every active permanent window whose Canvas order lies from the type value
        // up to 1000 above it; obj is skipped so it cannot push itself up.
        int sortingOrder = GetNextSortingOrder(windowType);
        foreach (GameObject permanentObj in _permanentWindowList)
        {
            if (permanentObj == obj || !permanentObj.activeSelf)
            {
                continue;
            }

            Canvas canvas = permanentObj.GetComponent<Canvas>();
            if (canvas == null)
            {
                continue;
            }

            int order = canvas.sortingOrder;
            if (order >= (int) windowType && order < (int) windowType + WINDOW_TYPE_RANGE && order + SORTING_ORDER_INTERVAL > sortingOrder)
            {
                sortingOrder = order + SORTING_ORDER_INTERVAL;
            }
        }

        // The order is set on obj only and not recorded, so later GetNextSortingOrder calls do not
        // account for it.
        Util.SetCanvasSortingOrder(obj, sortingOrder);
        return sortingOrder;
    }

    #endregion

    #region 其他

    //当前最上面的界面
    public UIBase GetCurrentUIManager()
    {
        if (_windowList.Count <= 0)
        {
            return null;
        }

        return _windowList[_windowList.Count - 1].TargetUIBase;
    }

    /// <summary>
    /// 屏蔽/恢复所有点击(关闭/打开EventSystem)
    /// </summary>
    public void BlockInteract(bool isBlock)
    {
        // Looked up again if the cached one is unset or was destroyed.
        if (_eventSystem == null)
        {
            _eventSystem = EventSystem.current;
        }

        if (_eventSystem != null)
        {
            _eventSystem.enabled = !isBlock;
        }
    }

    //退出游戏时释放所有界面(移除界面的消息监听等)
    private void OnDestroy()
    {
        // Top down; windows only get AutoRelease, without deactivation, HandleOnClose or resource
        // release.
        for (int i = _windowList.Count - 1; i >= 0; i--)
        {
            if (_windowList[i].TargetUIBase != null)
            {
                _windowList[i].TargetUIBase.AutoRelease();
            }
        }

        _windowList.Clear();
    }

    //最上面的同名界面的位置，没有返回-1
    private int FindWindowIndex(string windowName)
    {
        for (int i = _windowList.Count - 1; i >= 0; i--)
        {
            if (_windowList[i].WindowName == windowName)
            {
                return i;
            }
        }

        return -1;
    }

    #endregion
}
