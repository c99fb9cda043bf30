/*
 * Base for singleton UI windows. Awake records the first instance but does not keep it across
 * scene loads. Show activates the window and takes its sorting order either from UIController's
 * top order for WindowType or from the caller, then calls OnShow. Close does nothing unless the
 * stored instance's object is active.
 */
using System;
using UnityEngine;

#region 单例继承抽象类

/// <summary>
/// 继承自MonoBehavior的单例模式基类
/// 继承此类必须在子类中实现Awake,并且必须调用base.Awake(),否则不能正确初始化
/// </summary>
public class SingletonWindow<T> : MonoBehaviour where T : SingletonWindow<T>
{
    private static T _instance;

    public static T instance
    {
        get { return _instance; }
    }

    public int SortingOrder { get; private set; }
    public Action HandleClose;

    protected EWindowType WindowType = EWindowType.Tips; //默认是Tips -- 永远置顶

    protected virtual void Awake()
    {
        if (_instance)
        {
            Debug.LogWarning("已经存在相同的单例脚本！");
            return;
        }

        _instance = this as T;
    }

    public bool IsShow()
    {
        return gameObject.activeInHierarchy;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        SortingOrder = UIController.instance.SetMaximumSortingOrder(WindowType, this.gameObject);
        OnShow();
    }

    public void Show(int sortingOrder)
    {
        gameObject.SetActive(true);
        SetSortingOrder(sortingOrder);
        OnShow();
    }

    public void SetSortingOrder(int sortingOrder)
    {
        Util.SetCanvasSortingOrder(gameObject, sortingOrder, true);
    }

    protected virtual void OnShow()
    {
    }

    public void Close()
    {
        if (!_instance.gameObject.activeInHierarchy)
        {
            return;
        }

        gameObject.SetActive(false);
        OnClose();
        if (HandleClose != null)
        {
            // The handler is cleared before it runs. That way it fires once per Close, and a
            // handler that sets a new HandleClose keeps it.
            var tempAction = HandleClose;
            HandleClose = null;
            tempAction();
        }
    }

    protected virtual void OnClose()
    {
    }
}

#endregion
