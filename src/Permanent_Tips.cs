/*
 * Confirmation dialog with either a left and right button pair or a single center button, plus an
 * optional title. Each Show overload hides all three groups, enables the one it needs, fills the
 * message and stores the callbacks, so SetTitle has to be called after Show to take effect. A
 * button click runs its stored callback and then closes the dialog. Every close clears all
 * callbacks, so none carries over to the next use, and the close button shuts the dialog without
 * running any callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Permanent_Tips : SingletonWindow<Permanent_Tips>, ISingletonWindow
{
    #region 组件
    public Transform Tran_Title;
    public Text Txt_Title;
    public Text Txt_TipsContent;
    public Transform Tran_TwoBtn;
    public MyButton Btn_Left;
    public Text Txt_LeftBtn;
    public MyButton Btn_Right;
    public Text Txt_RightBtn;
    public Transform Tran_OneBtn;
    public MyButton Btn_Center;
    public Text Txt_Center;
    public MyButton Btn_Close;
    #endregion

    #region 字段

    /// <summary>
    /// Callbacks for the two-button form; set by the first Show overload and cleared on close.
    /// </summary>
    private Action _handleLeft;

    private Action _handleRight;

    private Action _handleCnter;

    #endregion

    #region 方法

    #region public

    public void OnLoadedUIObj()
    {
        //逻辑写在下面
        Btn_Left.onClick.AddListener(OnLeftBtnClick);
        Btn_Right.onClick.AddListener(OnRightBtnClick);
        Btn_Center.onClick.AddListener(OnCenterBtnClick);
        Btn_Close.onClick.AddListener(OnCloseBtnClick);

    }

    /// <summary>
    /// Button labels default to the confirm and cancel texts when not given.
    /// </summary>
    public void Show(string tips, Action handleLeft, Action handleRight, string left = "确定", string right = "取消")
    {
        Show();
        DeactiveElements();
        ShowTwoBtn(true);
        Txt_TipsContent.text = tips;
        _handleLeft = handleLeft;
        _handleRight = handleRight;
        Txt_LeftBtn.text = left;
        Txt_RightBtn.text = right;
    }

    /// <summary>
    /// The center label is not set here and keeps whatever text it already shows.
    /// </summary>
    public void Show(string tips, Action handleCenter)
    {
        Show();
        DeactiveElements();
        ShowOneBtn(true);
        Txt_TipsContent.text = tips;
        _handleCnter = handleCenter;
    }

    public void SetTitle(string title)
    {
        // A null or empty title leaves the title group hidden.
        if (string.IsNullOrEmpty(title))
            return;

        ShowTitle(true);
        Txt_Title.text = title;
    }

    #endregion

    #region private
    private void DeactiveElements()
    {
        ShowOneBtn(false);
        ShowTwoBtn(false);
        ShowTitle(false);
    }

    private void ShowOneBtn(bool isTrue)
    {
        Tran_OneBtn.gameObject.SetActive(isTrue);
    }

    private void ShowTwoBtn(bool isTrue)
    {
        Tran_TwoBtn.gameObject.SetActive(isTrue);
    }

    private void ShowTitle(bool isTrue)
    {
        Tran_Title.gameObject.SetActive(isTrue);
    }

    /// <summary>
    /// The callback runs while the dialog is still open; Close then triggers OnClose, which nulls
    /// every handler.
    /// </summary>
    private void OnLeftBtnClick()
    {
        _handleLeft?.Invoke();
        Close();
    }

    private void OnRightBtnClick()
    {
        _handleRight?.Invoke();
        Close();
    }

    private void OnCenterBtnClick()
    {
        _handleCnter?.Invoke();
        Close();
    }

    private void OnCloseBtnClick()
    {
        Close();
    }

    #endregion

    #region 消息处理

    #endregion

    #region 虚方法

    protected override void OnClose()
    {
        _handleLeft = null;
        _handleRight = null;
        _handleCnter = null;
    }

    public void OnRelease()
    {
        //逻辑写在下面
    }

    /// <summary>
    /// All lookups finish before OnLoadedUIObj wires the buttons; a missing child makes
    /// GetComponent throw on Find's null result.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Tran_Title = transform.Find("Tran_Title").GetComponent<Transform>();
        Txt_Title = transform.Find("Tran_Title/Image_Frame/Txt_Title").GetComponent<Text>();
        Txt_TipsContent = transform.Find("Txt_TipsContent").GetComponent<Text>();
        Tran_TwoBtn = transform.Find("Tran_TwoBtn").GetComponent<Transform>();
        Btn_Left = transform.Find("Tran_TwoBtn/Btn_Left").GetComponent<MyButton>();
        Txt_LeftBtn = transform.Find("Tran_TwoBtn/Btn_Left/Txt_LeftBtn").GetComponent<Text>();
        Btn_Right = transform.Find("Tran_TwoBtn/Btn_Right").GetComponent<MyButton>();
        Txt_RightBtn = transform.Find("Tran_TwoBtn/Btn_Right/Txt_RightBtn").GetComponent<Text>();
        Tran_OneBtn = transform.Find("Tran_OneBtn").GetComponent<Transform>();
        Btn_Center = transform.Find("Tran_OneBtn/Btn_Center").GetComponent<MyButton>();
        Txt_Center = transform.Find("Tran_OneBtn/Btn_Center/Txt_Center").GetComponent<Text>();
        Btn_Close = transform.Find("Btn_Close").GetComponent<MyButton>();

        OnLoadedUIObj();
    }

    void OnDestroy()
    {
        OnRelease();

        Tran_Title = null;
        Txt_Title = null;
        Txt_TipsContent = null;
        Tran_TwoBtn = null;
        Btn_Left = null;
        Txt_LeftBtn = null;
        Btn_Right = null;
        Txt_RightBtn = null;
        Tran_OneBtn = null;
        Btn_Center = null;
        Txt_Center = null;
        Btn_Close = null;
    }
    #endregion
    #endregion
}
