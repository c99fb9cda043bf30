/*
 * Loading window that animates Sld_Progress to full in two random stages over about one second.
 * SHOW_TIME seconds after each show it marks loading complete and fires HandleLoadingComplete
 * once. Closing cancels the pending completion and the bar's tweens and drops the callback; a
 * reshow restarts the tweens.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Permanent_Loading : SingletonWindow<Permanent_Loading>, ISingletonWindow
{
    #region 组件

    public Slider Sld_Progress;

    #endregion

    #region 字段

    /// <summary>
    /// Cleared after firing and on close, so each assignment runs at most once.
    /// </summary>
    public Action HandleLoadingComplete;
    private const float SHOW_TIME = 1.0f;

    public bool LoadingComplete { get; private set; }

    #endregion
    #region 方法

    #region public

    protected override void OnShow()
    {
        LogUtil.Log($"Permanent_Loading--Show");
        LoadingComplete = false;

        // Cancelling first makes a reshow restart the timer instead of scheduling a second
        // completion.
        CancelInvoke(nameof(OnLoadingComplete));
        Invoke(nameof(OnLoadingComplete), SHOW_TIME);

        DoAnim();
    }

    private void DoAnim()
    {
        // Example: p1 = 0.15 and p2 is drawn between 0.15 and 0.9, say 0.6; the bar tweens from
        // 0.15 to 0.6 in 0.5 s, then after 0.5 s tweens from its current value to 1.0 in the
        // remaining 0.5 s.
        DOTween.Kill(this);
        var p1 = UnityEngine.Random.Range(0.1f, 0.2f);
        Sld_Progress.value = p1;

        var p2 = UnityEngine.Random.Range(p1, 0.9f);
        var p = Sld_Progress.value;
        var d = 0.5f;
        DOTween.To(() => p, (f => p = f), p2, d).SetTarget(this).onUpdate = () =>
        {
            Sld_Progress.value = p;
        };

        var d2 = 1.0f - d;
        DOVirtual.DelayedCall(d, () =>
        {
            var p3 = Sld_Progress.value;
            DOTween.To(() => p3, (f => p3 = f), 1.0f, d2).SetTarget(this).onUpdate = () =>
            {
                Sld_Progress.value = p3;
            };
        }).SetTarget(this);
    }

    #endregion

    #region private

    private void OnLoadingComplete()
    {
        LogUtil.Log("OnLoadingComplete");
        LoadingComplete = true;
        HandleLoadingComplete?.Invoke();
        HandleLoadingComplete = null;
    }

    #endregion

    #region 消息处理

    #endregion

    #region 虚方法

    protected override void OnClose()
    {
        LoadingComplete = false;
        HandleLoadingComplete = null;
        CancelInvoke(nameof(OnLoadingComplete));
        DOTween.Kill(this);

    }

    public void OnLoadedUIObj()
    {
        WindowType = EWindowType.Loading;
    }
    public void OnRelease()
    {

    }

    protected override void Awake()
    {
        base.Awake();
        Sld_Progress = transform.Find("Sld_Progress").GetComponent<Slider>();

        OnLoadedUIObj();
    }


    void OnDestroy()
    {
        OnRelease();
        DOTween.Kill(this);

        Sld_Progress = null;
    }
    #endregion
    #endregion
}
