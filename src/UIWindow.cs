/*
 * Describes one screen window for the window manager: its name, object, sort order, load state and
 * callbacks. Flags decide which earlier windows it hides or destroys, and it keeps a list of the
 * windows it hid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class UIWindow
{
    //界面名
    public string WindowName;

    //界面物体
    public GameObject WindowObj;

    public UIBase TargetUIBase;

    //是否显示等待界面
    public bool IsShowLoading;

    //是否关闭所有之前的界面
    public bool IsHideAllFormerWindow;

    //是否关闭之前的界面
    public bool IsHideLastOneFormerWindow;

    //参数
    public object[] Args;

    //隐藏的界面
    public List<UIWindow> HidedWindowList;

    //界面类型
    public EWindowType WindowType;

    //层级
    public int SortingOrder;

    //加载状态
    public EWindowLoadState LoadState;

    //加载完成
    public Action OnLoadComplete;

    //关闭时的操作
    public Action HandleOnClose;

    //是否销毁之前的界面
    public bool IsDestroyLastOneFormerWindow = false;
    
    //是否销毁之前所有的界面
    public bool IsDestroyAllFormerWindow = false;
    
    //是否自动弹出
    public EAutoPopupWindow AutoPopupWindow;
    
    //是否遇到同名界面回退,一般用于回到主界面，不用多实例化主界面
    public bool IsBackToDuplicatedWindow = true;

    /// <summary>
    /// Shared by all windows. Each constructor pre-increments it, so the first window gets index 1
    /// and each later window a larger one.
    /// </summary>
    private static int _index = 0;
    public int WindowIndex { get; private set; }
    public UIWindow()
    {
        WindowIndex = ++_index;
        HidedWindowList = new List<UIWindow>();
    }

    /// <summary>
    /// Destroys the object and clears the callbacks, arguments and UI reference. Name, flags and
    /// HidedWindowList stay set.
    /// </summary>
    public void Release()
    {
        Object.Destroy(WindowObj);
        OnLoadComplete = null;
        HandleOnClose = null;
        Args = null;
        TargetUIBase = null;
    }

    public override string ToString()
    {
        return $"{WindowName},{WindowType}";
    }
}
