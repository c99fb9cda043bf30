/*
 * Splash page that receives a completion callback as its first InitData argument and invokes it
 * one second later through Unity's Invoke.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Page_splash : UIBase
{
    #region 组件
    #endregion

    #region 字段

    private Action _handleSplashComplete;

    #endregion

    #region 方法

    #region public
    #endregion

    #region private
    protected override void OnLoadedUIObj()
    {
        //逻辑写在下面
    }
    #endregion

    #region 消息处理
    #endregion

    #region 虚方法
    public override void InitData(object[] args)
    {
        // args must hold at least one element, and it must be an Action or null; otherwise the
        // index or the cast throws.
        _handleSplashComplete = (Action)args[0];

        Invoke(nameof(OnSplashComplete), 1.0f);
    }

    private void OnSplashComplete()
    {
        _handleSplashComplete?.Invoke();
    }

    protected override void OnRelease()
    {
        //逻辑写在下面
    }

    protected override void OnAutoLoadedUIObj()
    {
        OnLoadedUIObj();
    }

    protected override void OnAutoRelease()
    {
        OnRelease();
    }
    #endregion
    #endregion
}
