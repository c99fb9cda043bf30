/*
 * Base class for UI windows that subclasses configure through virtual flags for stacking, caching,
 * the shared shade and gold windows, and in/out animations, with public lifecycle entry points
 * that forward to overridable hooks. Showing runs DoShowCheck to open the shared Permanent_Shade
 * and Permanent_Gold windows, then DoAllAnimation to play the left-top, common-panel and shade
 * in-animations and call OnAllComeInAnimationComplete once all three parts report done. Leaving
 * plays the out-animations first, then closes the shared windows and asks UIController to return
 * back. The three completion flags are shared between DoAllAnimation and the three check methods,
 * and are reset at the start of each animated sequence.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public abstract class UIBase : MonoBehaviour
{
    /// <summary>
    /// The shared shade and gold windows are placed at SortingOrder - 25, so a window at 100 puts
    /// them at 75.
    /// </summary>
    public int SortingOrder;
    public bool IsFocusWindow;
    /// <summary>
    /// Both animators are created or fetched on the first animation that needs them and then
    /// reused; each is enabled only while its clip plays and disabled in the clip's completion
    /// callback.
    /// </summary>
    private Animator _commonAnim;
    private Animator _leftTopCornerAnim;
    private const int SORTING_ORDER_INTERVAL = 50;
    /// <summary>
    /// Set true by each check method when its part finishes or is skipped; Pass in DoAllAnimation
    /// proceeds only when all three are true.
    /// </summary>
    private bool _isLeftTopCornerAniComplete;
    private bool _isCommonAniComplete;
    private bool _isShadeAniComplete;

    public virtual EWindowType WindowType
    {
        get { return EWindowType.Normal; }
    }

    public virtual bool IsHideLastOneFormerWindow
    {
        get { return false; }
    }

    public virtual bool IsDestroyFormerWindow
    {
        get { return false; }
    }

    public virtual bool IsHideAllFormerWindow
    {
        get { return false; }
    }

    public virtual List<string> CacheAssets
    {
        get { return null; }
    }

    protected virtual bool IsShowGold
    {
        get { return false; }
    }

    protected virtual GameObject PlayLeftTopCornerAnimationObj
    {
        get { return null; }
    }

    protected virtual bool IsPlayLeftTopCornerInAnimation
    {
        get { return false; }
    }

    protected virtual bool IsPlayLeftTopCornerOutAnimation
    {
        get { return false; }
    }

    protected virtual bool IsPlayCommonInAnimation
    {
        get { return false; }
    }

    protected virtual bool IsPlayCommonOutAnimation
    {
        get { return false; }
    }

    protected virtual GameObject PlayCommonAnimationObj
    {
        get { return gameObject; }
    }

    protected virtual bool IsShowShade
    {
        get { return false; }
    }

    protected virtual bool IsPlayShadeInAnimation
    {
        get { return false; }
    }

    protected virtual bool IsPlayShadeOutAnimation
    {
        get { return false; }
    }

    protected virtual float ShadeAlpha
    {
        get { return .85f; }
    }

    /// <summary>
    /// A null value means no click handler is added to or removed from the shade.
    /// </summary>
    protected virtual System.Action HandleShadeClick
    {
        get { return null; }
    }

    /// <summary>
    /// Runs once the window object is loaded: the subclass hook runs first, then the shared windows
    /// open, then the in-animations start.
    /// </summary>
    public void DoAutoLoadUIObj()
    {
        OnAutoLoadedUIObj();
        DoShowCheck(true);
        DoAllAnimation(true, OnAllComeInAnimationComplete);
    }

    /// <summary>
    /// Acts only for the shade or gold flags that are enabled. With isIn true it shows those
    /// windows at SortingOrder - 25 and subscribes the shade click handler; with false it closes
    /// them and unsubscribes.
    /// </summary>
    private void DoShowCheck(bool isIn)
    {
        if (IsShowShade)
        {
            if (isIn)
            {
                SingletonWindow<Permanent_Shade>.instance.Show(SortingOrder - 25);
                if (HandleShadeClick != null)
                {
                    SingletonWindow<Permanent_Shade>.instance.HandleOnShadeClick += HandleShadeClick;
                }
            }
            else
            {
                SingletonWindow<Permanent_Shade>.instance.Close();
                if (HandleShadeClick != null)
                {
                    SingletonWindow<Permanent_Shade>.instance.HandleOnShadeClick -= HandleShadeClick;
                }
            }
        }
        if (IsShowGold)
        {
            if (isIn)
            {
                SingletonWindow<Permanent_Gold>.instance.Show(SortingOrder - 25);
            }
            else
            {
                SingletonWindow<Permanent_Gold>.instance.Close();
            }
        }
    }

    /// <summary>
    /// Starts the three parts of an in or out sequence and calls onComplete once, after the last
    /// part finishes. While any part animates asynchronously, input is blocked through
    /// UIController.
    /// </summary>
    private void DoAllAnimation(bool isIn, System.Action onComplete, bool isForceNoAnim = false)
    {
        if (isForceNoAnim)
        {
            onComplete?.Invoke();
            return;
        }
        if (isIn)
        {
            // When no part wants to animate in this direction, onComplete runs at once, without
            // resetting flags or blocking input.
            if (!IsPlayCommonInAnimation && !IsPlayShadeInAnimation && !IsPlayLeftTopCornerInAnimation)
            {
                onComplete?.Invoke();
                return;
            }
        }
        else
        {
            if (!IsPlayCommonOutAnimation && !IsPlayShadeOutAnimation && !IsPlayLeftTopCornerOutAnimation)
            {
                onComplete?.Invoke();
                return;
            }
        }
        _isLeftTopCornerAniComplete = false;
        _isCommonAniComplete = false;
        _isShadeAniComplete = false;
        bool doAni = false;

        // Each part calls this when it finishes, and only the call that finds all three flags set
        // goes on. If a part finishes inside its own check call, doAni does not yet include that
        // part's result.
        void Pass(string action)
        {
            if (!_isLeftTopCornerAniComplete || !_isCommonAniComplete || !_isShadeAniComplete)
            {
                return;
            }
            if (doAni && SingletonBehaviour<UIController>.instance)
            {
                SingletonBehaviour<UIController>.instance.BlockInteract(false);
            }
            onComplete?.Invoke();
        }

        // Each check returns true only when it started an animation that completes later, so doAni
        // ends true if any part is still pending.
        doAni |= DoLeftTopCornerAnimationCheck(isIn, () => { Pass("LeftTop"); }, isForceNoAnim);
        doAni |= DoCommonAnimationPlayCheck(isIn, () => { Pass("CommonAnim"); }, isForceNoAnim);
        doAni |= DoShadeShowCheck(isIn, () => { Pass("ShadeShow"); }, isForceNoAnim);
        // Input is blocked only after all three parts have started; Pass releases it when the last
        // one finishes.
        if (doAni && SingletonBehaviour<UIController>.instance)
        {
            SingletonBehaviour<UIController>.instance.BlockInteract(true);
        }
    }

    private bool DoLeftTopCornerAnimationCheck(bool isIn, System.Action onComplete, bool isForceNoAnim)
    {
        // A skipped part still marks itself complete and calls back, so Pass can count it.
        if (isForceNoAnim || (isIn && !IsPlayLeftTopCornerInAnimation) || (!isIn && !IsPlayLeftTopCornerOutAnimation))
        {
            _isLeftTopCornerAniComplete = true; 
            onComplete?.Invoke();
            return false;
        }

        // A missing target is logged and treated as a finished part, so the sequence is not
        // stalled.
        if (PlayLeftTopCornerAnimationObj == null)
        {
            LogUtil.LogError("播放左上角动画失败.左上角动画目标物体为null!!!");
            _isLeftTopCornerAniComplete = true;
            onComplete?.Invoke();
            return false;
        }

        // An Animator already on the target is reused. Otherwise one is added and given an
        // instantiated copy of the loaded "Common_Gold_Controller".
        if (_leftTopCornerAnim == null)
        {
            Animator anim = PlayLeftTopCornerAnimationObj.GetComponent<Animator>();
            if (anim == null)
            {
                anim = PlayLeftTopCornerAnimationObj.AddComponent<Animator>();
                RuntimeAnimatorController animatorController = Instantiate(SingletonBehaviour<ResourceManager>.instance.LoadAsset<RuntimeAnimatorController>("Common_Gold_Controller"));
                anim.runtimeAnimatorController = animatorController;
            }
            _leftTopCornerAnim = anim;
        }
        _leftTopCornerAnim.enabled = true;
        string name = isIn ? "Common_Gold_in_Anim" : "Common_Gold_out_Anim";
        Util.PlayAnimation(_leftTopCornerAnim, name, () =>
        {
            _isLeftTopCornerAniComplete = true;
            _leftTopCornerAnim.enabled = false;
            onComplete?.Invoke();
        });
        return true;
    }

    private bool DoCommonAnimationPlayCheck(bool isIn, System.Action onComplete, bool isForceNoAnim)
    {
        if (isForceNoAnim || (isIn && !IsPlayCommonInAnimation) || (!isIn && !IsPlayCommonOutAnimation))
        {
            _isCommonAniComplete = true; 
            onComplete?.Invoke();
            return false;
        }

        if (PlayCommonAnimationObj == null)
        {
            _isCommonAniComplete = true;
            onComplete?.Invoke();
            return false;
        }

        // On first use this adds a new Animator with a copy of "Commonpanel_Controller" and does
        // not look for one already on the object.
        if (_commonAnim == null)
        {
            RuntimeAnimatorController com = Instantiate(SingletonBehaviour<ResourceManager>.instance.LoadAsset<RuntimeAnimatorController>("Commonpanel_Controller"));
            Animator anim = PlayCommonAnimationObj.AddComponent<Animator>();
            anim.runtimeAnimatorController = com;

            _commonAnim = anim;
        }
        _commonAnim.enabled = true;
        string name = isIn ? "Commonpanel_in_Anim" : "Commonpanel_out_Anim";
        // The appear or disappear sound starts together with the clip.
        SingletonBehaviour<AudioManager>.instance.PlayAudio(isIn ? "sfx_CommonWindowAppear" : "sfx_CommonWindowDisappear");
        Util.PlayAnimation(_commonAnim, name, () =>
        {
            _isCommonAniComplete = true;
            _commonAnim.enabled = false;
            onComplete?.Invoke();
        });
        return true;
    }

    private bool DoShadeShowCheck(bool isIn, System.Action onComplete, bool isForceNoAnim)
    {
        // Without a shade this part counts as done at once, in either direction.
        if (!IsShowShade)
        {
            _isShadeAniComplete = true; 
            onComplete?.Invoke();
            return false;
        }

        // For an unanimated entry the shade is shown directly, repeating the Show that DoShowCheck
        // already made.
        if (isForceNoAnim || (isIn && !IsPlayShadeInAnimation))
        {
            SingletonWindow<Permanent_Shade>.instance.Show(SortingOrder - 25);
            _isShadeAniComplete = true;
            onComplete?.Invoke();
            return false;
        }
        if (isForceNoAnim || (!isIn && !IsPlayShadeOutAnimation))
        {
            SingletonWindow<Permanent_Shade>.instance.Close();
            _isShadeAniComplete = true;
            onComplete?.Invoke();
            return false;
        }

        if (isIn)
        {
            // The animated show receives ShadeAlpha (0.85 unless overridden) and reports
            // completion through its callback; the sorting order is applied right after the call.
            SingletonWindow<Permanent_Shade>.instance.Show(true, ShadeAlpha, () =>
            {
                _isShadeAniComplete = true;
                onComplete?.Invoke();
            });
            SingletonWindow<Permanent_Shade>.instance.SetSortingOrder(SortingOrder - 25);
        }
        else
        {
            SingletonWindow<Permanent_Shade>.instance.Close(true, ShadeAlpha, () =>
            {
                _isShadeAniComplete = true;
                onComplete?.Invoke();
            });
        }
        return true;
        
    }
    
    /// <summary>
    /// Called after every in-part has finished, from both DoAutoLoadUIObj and ReshowAndRefocus.
    /// </summary>
    protected virtual void OnAllComeInAnimationComplete()
    {
    }

    protected abstract void OnLoadedUIObj();

    protected virtual void OnAutoLoadedUIObj()
    {
    }

    public abstract void InitData(System.Object[] args);

    /// <summary>
    /// Only the hook runs here: no shared windows open and no animations play.
    /// </summary>
    public void Reshow()
    {
        LogUtil.Log($"Reshow--{name}");
        OnReshow();
    }

    protected virtual void OnReshow()
    {
    }

    /// <summary>
    /// Reopens the shared windows and replays the in-animations. OnReshowAndRefocus runs right
    /// after they start, so when any part animates, it runs before they finish.
    /// </summary>
    public void ReshowAndRefocus()
    {
        LogUtil.Log($"ReshowAndRefocus--{name}");
        DoShowCheck(true);
        DoAllAnimation(true, OnAllComeInAnimationComplete);
        OnReshowAndRefocus();
    }

    protected virtual void OnReshowAndRefocus()
    {
    }

    /// <summary>
    /// Reopens the shared windows without playing any animation.
    /// </summary>
    public void Refocus()
    {
        LogUtil.Log($"Refocus--{name}");
        DoShowCheck(true);
        OnRefocus();
    }

    protected virtual void OnRefocus()
    {
    }

    /// <summary>
    /// Closes the shared windows immediately, without out-animations.
    /// </summary>
    public void HideAndLoseFocus()
    {
        DoShowCheck(false);
        OnHideAndLoseFocus();
    }

    protected virtual void OnHideAndLoseFocus()
    {
    }

    /// <summary>
    /// Leaves the shared shade and gold windows as they are.
    /// </summary>
    public void LoseFocus()
    {
        OnLoseFocus();
    }

    protected virtual void OnLoseFocus()
    {
    }

    /// <summary>
    /// Leaves the shared windows and animations untouched and only calls the hook.
    /// </summary>
    public void Hide()
    {
        OnHide();
    }

    protected virtual void OnHide()
    {
    }

    /// <summary>
    /// The optional OnAutoRelease hook always runs before the required OnRelease.
    /// </summary>
    public void AutoRelease()
    {
        OnAutoRelease();
        OnRelease();
    }

    protected virtual void OnAutoRelease()
    {
    }
    
    protected abstract void OnRelease();

    /// <summary>
    /// The out-animations play first. When they finish, the shared windows close and UIController
    /// returns back by depth. With isForceNoAnim true, that step runs at once.
    /// </summary>
    public void ReturnBack(int depth = 1,System.Action onComplete = null,bool callLifeTimeMethod = true,bool isForceNoAnim = false,bool allowNoWindow = false)
    {
        DoAllGetOutAnim(()=>
        {
            DoShowCheck(false);
            SingletonBehaviour<UIController>.instance.ReturnBack(depth, onComplete, callLifeTimeMethod, allowNoWindow);
        },isForceNoAnim);
    }

    /// <summary>
    /// Works like the depth overload, but UIController returns back to the named window.
    /// </summary>
    public void ReturnBack(string windowName,System.Action onComplete = null,bool callLifeTimeMethod = true,bool isForceNoAnim = false,bool allowNoWindow = false)
    {
        DoAllGetOutAnim(()=>
        {
            DoShowCheck(false);
            SingletonBehaviour<UIController>.instance.ReturnBack(windowName, onComplete, callLifeTimeMethod, allowNoWindow);
        },isForceNoAnim);
    }

    /// <summary>
    /// Runs the out direction of DoAllAnimation and passes isForceNoAnim through, which skips every
    /// part when true.
    /// </summary>
    private void DoAllGetOutAnim(System.Action onComplete, bool isForceNoAnim)
    {
        DoAllAnimation(false, onComplete,isForceNoAnim);
    }
}
