/*
 * Shows the gold counter window and can slide its Tran_Gold panel in or out with an Animator that
 * is built on the first animated show from a loaded controller asset. Show and Close share one
 * coroutine slot, so any animated call stops the running clip before starting its own. The
 * animated Close hides the window only once the out-clip has finished. The window listens for the
 * GOLD_CHANGE message from Awake until OnDestroy and calls LoadGoldInfo on each one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Permanent_Gold : SingletonWindow<Permanent_Gold>, ISingletonWindow
{
    #region 组件
    public Transform Tran_Gold;
    public Text Txt_OwnGoldCount;
    #endregion

    #region 字段

    private Animator _animator;

    private Coroutine _coroutine;

    #endregion

    #region 方法

    #region public

    #endregion

    #region private

    private void OnLoadedUIObj()
    {
        MessageDispatcher.AddListener(DispatcherName.GOLD_CHANGE, OnReceiveGoldChangedMsg);
    }

    protected override void OnShow()
    {
        LoadGoldInfo();
        ResetPos();
    }

    /// <summary>
    /// Puts the panel at its resting position, the same one the non-animated Show uses.
    /// </summary>
    private void ResetPos()
    {
        (Tran_Gold.transform as RectTransform).anchoredPosition = new Vector2(218, -79);
    }

    public void Show(bool playAnim, Action onComplete)
    {
        Show();

        if (!playAnim)
        {
            (Tran_Gold as RectTransform).anchoredPosition = new Vector2(218, -79);
            onComplete?.Invoke();
            return;
        }

        (Tran_Gold as RectTransform).anchoredPosition = new Vector2(218, 2000);

        // 控制器和Animator
        if (_animator == null)
        {
            // Built once and cached in _animator; the controller asset is instantiated and
            // attached to Tran_Gold as a new Animator.
            var animatorController =
                Instantiate(ResourceManager.instance.LoadAsset<RuntimeAnimatorController>("Common_Gold_Controller"));
            var animator = Tran_Gold.gameObject.AddComponent<Animator>();
            animator.runtimeAnimatorController = animatorController;
            _animator = animator;
        }

        // 防止未完成动画时调用
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }

        _animator.enabled = true;
        _coroutine = StartCoroutine(Util.IEPlayAnimation(_animator, "Common_Gold_in_Anim", onComplete, true));
    }


    /// <summary>
    /// The animated path relies on _animator, which only an earlier animated Show creates; without
    /// it the window closes at once.
    /// </summary>
    public void Close(bool playAnim, Action onComplete)
    {
        if (!playAnim || _animator == null)
        {
            Close();
            onComplete?.Invoke();
            return;
        }

        // 防止未完成动画时调用
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
        }

        _animator.enabled = true;
        _coroutine = StartCoroutine(Util.IEPlayAnimation(_animator, "Common_Gold_out_Anim", () =>
        {
            Close();
            // Disabled after the out-clip; the next animated call enables it again before playing.
            _animator.enabled = false;
            onComplete?.Invoke();
        }, true));
    }

    private void LoadGoldInfo()
    {
    }
    #endregion

    #region 消息处理

    private void OnReceiveGoldChangedMsg(IMessage msg)
    {
        LoadGoldInfo();
    }

    #endregion

    #region 虚方法
    private void OnRelease()
    {
        MessageDispatcher.RemoveListener(DispatcherName.GOLD_CHANGE, OnReceiveGoldChangedMsg);
    }

    protected override void Awake()
    {
        base.Awake();
        Tran_Gold = transform.Find("SafePanel/Tran_Gold").GetComponent<Transform>();
        Txt_OwnGoldCount = transform.Find("SafePanel/Tran_Gold/Txt_OwnGoldCount").GetComponent<Text>();

        OnLoadedUIObj();
    }

    /// <summary>
    /// Removes the GOLD_CHANGE listener added in Awake, so the dispatcher keeps no callback into
    /// the destroyed window.
    /// </summary>
    void OnDestroy()
    {
        OnRelease();

        Tran_Gold = null;
        Txt_OwnGoldCount = null;
    }
    #endregion
    #endregion
}
