/*
 * Full-screen dimming image whose clicks are forwarded to the HandleOnShadeClick event. Show and
 * Close either set the alpha at once or fade it over 0.3 s with DOTween, killing any running fade
 * first. The animated Close hides the window only after its fade ends, and every close resets the
 * image to full opacity.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Permanent_Shade : SingletonWindow<Permanent_Shade>, ISingletonWindow
{
    #region 组件
    public Image Img_Shade;
    public event Action HandleOnShadeClick;
    #endregion

    #region 字段

    #endregion

    #region 方法

    #region public
    #endregion

    #region private

    private void OnLoadedUIObj()
    {
        //逻辑写在下面
        Img_Shade.GetComponent<MyButton>().onClick.AddListener(OnShadeClick);
    }

    public void SetShadeImageAlpha(float alpha)
    {
        Img_Shade.SetAlpha(alpha);
    }

    public void Show(bool playAnim, float alpha, Action onComplete)
    {
        Show();

        // Stops a half-finished fade so two tweens never drive the alpha at once, and a fade-out
        // never closes the shade just shown; the fade-in always starts from zero.
        Img_Shade.DOKill();
        if (!playAnim)
        {
            Img_Shade.SetAlpha(alpha);
            onComplete?.Invoke();
            return;
        }

        Img_Shade.SetAlpha(0.0f);
        Img_Shade.DOFade(alpha, 0.3f).onComplete = () =>
        {
            onComplete?.Invoke();
        };
    }

    public void Close(bool playAnim, float alpha, Action onComplete)
    {
        Img_Shade.DOKill();
        if (!playAnim)
        {
            Close();
            onComplete?.Invoke();
            return;
        }

        // The fade-out starts from the passed alpha, not from the image's current value.
        Img_Shade.SetAlpha(alpha);
        Img_Shade.DOFade(0.0f, 0.3f).onComplete = () =>
        {
            Close();
            onComplete?.Invoke();
        };
    }

    #endregion

    #region 消息处理

    #endregion

    #region 虚方法

    protected override void OnClose()
    {
        // A later plain Show() that sets no alpha therefore shows the shade opaque.
        SetShadeImageAlpha(1.0f);
    }

    private void OnShadeClick()
    {
        HandleOnShadeClick?.Invoke();
    }
    private void OnRelease()
    {
        //逻辑写在下面
    }

    protected override void Awake()
    {
        base.Awake();
        Img_Shade = transform.Find("Img_Shade").GetComponent<Image>();

        OnLoadedUIObj();
    }


    void OnDestroy()
    {
        OnRelease();

        Img_Shade = null;
    }
    #endregion
    #endregion
}
