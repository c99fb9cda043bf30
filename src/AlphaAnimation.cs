/*
 * Makes the Graphic or SpriteRenderer on its own GameObject pulse forever between full and zero
 * alpha. The pulse restarts on every enable and whenever the type is changed through
 * SetAlphaComponentType, and the tween is killed on disable. Both components are fetched lazily
 * and cached.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AlphaAnimation : MonoBehaviour
{
    #region 组件
    #endregion

    #region 字段
    public EAlphaComponentType AlphaComponentType;
    /// <summary>
    /// Seconds for one fade from 1 to 0; with the yoyo loop a full fade-out and back takes twice
    /// this, 2 s at the default.
    /// </summary>
    public float Time = 1.0f;
    #endregion

    #region 方法

    #region public
    public void SetAlphaComponentType(EAlphaComponentType alphaComponentType)
    {
        AlphaComponentType = alphaComponentType;
        DoAnimation();
    }
    #endregion

    #region private


    private Graphic ImageSource
    {
        get
        {
            // Unity's == treats a destroyed component as null, so it is fetched again after
            // destruction.
            if (_imageSource == null)
                _imageSource = GetComponent<Graphic>();

            return _imageSource;
        }
    }

    private Graphic _imageSource;

    private SpriteRenderer SpriteRendererSource
    {
        get
        {
            if (_spriteRendererSource == null)
                _spriteRendererSource = GetComponent<SpriteRenderer>();

            return _spriteRendererSource;
        }
    }

    private SpriteRenderer _spriteRendererSource;

    private void OnEnable()
    {
        DoAnimation();
    }

    private void DoAnimation()
    {
        switch (AlphaComponentType)
        {
            case EAlphaComponentType.Graphic:
                if (ImageSource)
                {
                    // Killing first keeps a restart from stacking a second endless tween, and
                    // alpha is reset so each run starts opaque; -1 loops means it never ends.
                    ImageSource.DOKill();
                    ImageSource.SetAlpha(1.0f);
                    ImageSource.DOFade(0.0f, Time).SetLoops(-1, LoopType.Yoyo);
                }
                break;
            case EAlphaComponentType.SpriteRenderer:
                if (SpriteRendererSource)
                {
                    SpriteRendererSource.DOKill();
                    SpriteRendererSource.SetAlpha(1.0f);
                    SpriteRendererSource.DOFade(0.0f, Time).SetLoops(-1, LoopType.Yoyo);
                }
                break;
        }
    }

    private void OnDisable()
    {
        // Kills the loop so it does not run while disabled; the alpha stays where the tween left
        // it.
        switch (AlphaComponentType)
        {
            case EAlphaComponentType.Graphic:
                if (ImageSource)
                {
                    ImageSource.DOKill();
                }
                break;
            case EAlphaComponentType.SpriteRenderer:
                if (SpriteRendererSource)
                {
                    SpriteRendererSource.DOKill();
                }
                break;
        }
    }

    #endregion

    #region 消息处理
    #endregion

    #region 虚方法
    #endregion
    #endregion
}
