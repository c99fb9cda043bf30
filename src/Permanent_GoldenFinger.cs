/*
 * Developer panel that looks up its controls by hierarchy path in Awake, wires handlers to some of
 * them and starts fully hidden. Btn_Close toggles the Tran_Content list open or shut and relabels
 * itself to match. OnQuadraClick shows or hides Btn_Close itself and takes the content down with
 * it. The wired actions store a temporary device id typed into a field, or wipe the player's saved
 * data and stored values. The wipe then uses the Permanent_Tips dialog to ask for a restart, and
 * confirming quits the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class Permanent_GoldenFinger : SingletonWindow<Permanent_GoldenFinger>, ISingletonWindow
{
    #region 组件
    public MyButton Btn_Close;
    public Text Txt_Close;
    public Transform Tran_Content;
    public MyButton Btn_InfiniteEnergy;
    public MyButton Btn_DecreaseEnergy;
    public MyButton Btn_IncreaseEnergy;
    public InputField Ipt_GoldCount;
    public MyButton Btn_DeleteArchive;
    public InputField Ipt_PropId;
    public InputField Ipt_PropCount;
    public MyButton Btn_ConfirmChangeProp;
    public InputField Ipt_ChangeTempDeviceId;
    public MyButton Btn_SubscribeVip;
    public MyButton Btn_UnsubscribeVip;
    public MyButton Btn_DeletePropGuide;
    public MyButton Btn_DeleteMatchGuide;
    public InputField Ipt_MaxPassedLevel;
    public MyButton Btn_RandomPassedLevelStar;
    public MyButton Btn_PassedLevelStarMax;
    public InputField Ipt_BattleBgm;
    public MyButton Btn_AllOnece;
    public MyButton Btn_QuadraClick;

    #endregion

    #region 字段
    private int _clickCount;
    private float _lastClickTime;
    #endregion

    #region 方法

    #region public
    #endregion

    #region private
    /// <summary>
    /// Runs from Awake after every field is assigned, since each listener needs its control.
    /// </summary>
    private void OnLoadedUIObj()
    {
        //逻辑写在下面
        Btn_IncreaseEnergy.onClick.AddListener(OnIncreaseEnergyBtnClick);
        Btn_DecreaseEnergy.onClick.AddListener(OnDecreaseEnergyBtnClick);
        Btn_InfiniteEnergy.onClick.AddListener(OnInfiniteEnergyBtnClick);
        Btn_DeleteArchive.onClick.AddListener(OnDeleteArchiveBtnClick);
        // Inverts the content's current state and only then refreshes the label, so the label
        // describes the state just set.
        Btn_Close.onClick.AddListener(() => { ShowContent(!Tran_Content.gameObject.activeSelf); LoadCloseText(); });

        Ipt_GoldCount.onEndEdit.AddListener(value =>
        {
        });

        Ipt_ChangeTempDeviceId.onEndEdit.AddListener(value =>
        {
            // Only null is rejected; an empty string still reaches SetTempDeviceId.
            if (value == null)
                return;

            MemoryHelper.SetTempDeviceId(value);
        });

        Ipt_BattleBgm.onEndEdit.AddListener(value =>
        {
        });

        // Four clicks, each within 0.5 s of the one before, make the quadruple click.
        Btn_QuadraClick.onClick.AddListener(() =>
        {
            _clickCount = Time.unscaledTime - _lastClickTime < 0.5f ? _clickCount + 1 : 1;
            _lastClickTime = Time.unscaledTime;
            if (_clickCount % 4 == 0) OnQuadraClick();
        });


        // Both the toggle and the content start hidden, so nothing of the panel shows until
        // Btn_Close is activated.
        ShowContent(false);
        Btn_Close.gameObject.SetActive(false);
        Tran_Content.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles Btn_Close; when it becomes hidden the content is hidden too, so the list is never
    /// left open without its toggle.
    /// </summary>
    private void OnQuadraClick()
    {
        Btn_Close.gameObject.SetActive(!Btn_Close.gameObject.activeSelf);
        if (!Btn_Close.gameObject.activeSelf)
        {
            Tran_Content.gameObject.SetActive(false);
        }
        LoadCloseText();
    }

    /// <summary>
    /// Shows the close label while the content is active and the open label otherwise.
    /// </summary>
    private void LoadCloseText()
    {
        Txt_Close.text = Tran_Content.gameObject.activeSelf ? "关闭" : "打开";
    }

    /// <summary>
    /// Sets the content visibility only; callers that change it must also call LoadCloseText to
    /// keep the label in step.
    /// </summary>
    public void ShowContent(bool isTrue)
    {
        Tran_Content.gameObject.SetActive(isTrue);
    }

    private void OnIncreaseEnergyBtnClick()
    {
    }

    private void OnDecreaseEnergyBtnClick()
    {
    }

    private void OnInfiniteEnergyBtnClick()
    {
    }

    /// <summary>
    /// The archive is deleted and recreated first, then every value kept by MemoryHelper is
    /// cleared, and only then does the one-button Tips dialog appear; its center button quits the
    /// game.
    /// </summary>
    private void OnDeleteArchiveBtnClick()
    {
        SingletonBehaviour<UserDataManager>.instance.DeleteArchiveAndCreateNew();
        MemoryHelper.DeleteAll();
        SingletonWindow<Permanent_Tips>.instance.Show("重新初始化玩家数据后，需要重新进入游戏！", () =>
        {
            SingletonBehaviour<GameManager>.instance.QuitGame();
        });
    }
    #endregion

    #region 消息处理
    #endregion

    #region 虚方法
    private void OnRelease()
    {
        //逻辑写在下面
    }

    protected override void Awake()
    {
        base.Awake();
        // Paths are relative to this window's root; if a child is renamed or moved, Find returns
        // null and the GetComponent call throws, stopping Awake before OnLoadedUIObj runs.
        Btn_Close = transform.Find("Btn_Close").GetComponent<MyButton>();
        Txt_Close = transform.Find("Btn_Close/Txt_Close").GetComponent<Text>();
        Tran_Content = transform.Find("Tran_Content").GetComponent<Transform>();
        Btn_InfiniteEnergy = transform.Find("Tran_Content/Items/Grid/Btn_InfiniteEnergy").GetComponent<MyButton>();
        Btn_DecreaseEnergy = transform.Find("Tran_Content/Items/Grid/Btn_DecreaseEnergy").GetComponent<MyButton>();
        Btn_IncreaseEnergy = transform.Find("Tran_Content/Items/Grid/Btn_IncreaseEnergy").GetComponent<MyButton>();
        Ipt_GoldCount = transform.Find("Tran_Content/Items/Grid/param/Ipt_GoldCount").GetComponent<InputField>();
        Btn_DeleteArchive = transform.Find("Tran_Content/Items/Grid/Btn_DeleteArchive").GetComponent<MyButton>();
        Ipt_PropId = transform.Find("Tran_Content/Items/Grid/param/Ipt_PropId").GetComponent<InputField>();
        Ipt_PropCount = transform.Find("Tran_Content/Items/Grid/param/Ipt_PropCount").GetComponent<InputField>();
        Btn_ConfirmChangeProp = transform.Find("Tran_Content/Items/Grid/param/Btn_ConfirmChangeProp").GetComponent<MyButton>();
        Ipt_ChangeTempDeviceId = transform.Find("Tran_Content/Items/Grid/param/Ipt_ChangeTempDeviceId").GetComponent<InputField>();
        Btn_SubscribeVip = transform.Find("Tran_Content/Items/Grid/Btn_SubscribeVip").GetComponent<MyButton>();
        Btn_UnsubscribeVip = transform.Find("Tran_Content/Items/Grid/Btn_UnsubscribeVip").GetComponent<MyButton>();
        Btn_DeletePropGuide = transform.Find("Tran_Content/Items/Grid/Btn_DeletePropGuide").GetComponent<MyButton>();
        Btn_DeleteMatchGuide = transform.Find("Tran_Content/Items/Grid/Btn_DeleteMatchGuide").GetComponent<MyButton>();
        Ipt_MaxPassedLevel = transform.Find("Tran_Content/Items/Grid/param/Ipt_MaxPassedLevel").GetComponent<InputField>();
        Btn_RandomPassedLevelStar = transform.Find("Tran_Content/Items/Grid/Btn_RandomPassedLevelStar").GetComponent<MyButton>();
        Btn_PassedLevelStarMax = transform.Find("Tran_Content/Items/Grid/Btn_PassedLevelStarMax").GetComponent<MyButton>();
        Ipt_BattleBgm = transform.Find("Tran_Content/Items/Grid/param/Ipt_BattleBgm").GetComponent<InputField>();
        Btn_AllOnece = transform.Find("Tran_Content/Items/Grid/Btn_AllOnece").GetComponent<MyButton>();
        Btn_QuadraClick = transform.Find("Btn_QuadraClick").GetComponent<MyButton>();

        OnLoadedUIObj();
    }

    void OnDestroy()
    {
        OnRelease();

        Btn_Close = null;
        Txt_Close = null;
        Tran_Content = null;
        Btn_InfiniteEnergy = null;
        Btn_DecreaseEnergy = null;
        Btn_IncreaseEnergy = null;
        Ipt_GoldCount = null;
        Btn_DeleteArchive = null;
        Ipt_PropId = null;
        Ipt_PropCount = null;
        Btn_ConfirmChangeProp = null;
        Ipt_ChangeTempDeviceId = null;
        Btn_SubscribeVip = null;
        Btn_UnsubscribeVip = null;
        Btn_DeletePropGuide = null;
        Btn_DeleteMatchGuide = null;
        Ipt_MaxPassedLevel = null;
        Btn_RandomPassedLevelStar = null;
        Btn_PassedLevelStarMax = null;
        Ipt_BattleBgm = null;
        Btn_AllOnece = null;
        Btn_QuadraClick = null;
    }
    #endregion
    #endregion
}
