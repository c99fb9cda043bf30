/*
 * Drives the in-battle HUD by reading state from the BattleManager singleton. It shows score
 * progress, building height, auto-mode timers and the dead line, and the battle type decides which
 * panels are visible. InitData sets up the panels, hands UI world positions to the manager and
 * starts the game. After that, dispatcher messages for score, game over, reborn and restart update
 * the page, while Update polls the manager every frame for height, dead line and auto figures.
 * Buttons either pass input to the manager or pause it before opening another window.
 * OnAutoLoadedUIObj must run first, because it fills the fields that OnLoadedUIObj and every later
 * method use.
 */
using UnityEngine;
using UnityEngine.UI;

public class Page_Battle : UIBase
{
    // 监听得分变化，累加分数
    private long _score;

    #region 自动生成

    //Auto Generate Code Start By UIMemberGen
    public MyButton Btn_Mask;
    /// <summary>
    /// Its world position is handed to the manager as UIData.StartDropPos in LoadBattleUIData.
    /// </summary>
    public Transform Tran_StartPos;
    public Transform Tran_Score;
    public Slider Sld_Progress;
    public Text Txt_Progress_1;
    public Text Txt_Progress_2;
    public Text Txt_Score;
    public Transform Tran_BuildingHeight;
    public Text Txt_Height;
    public Text Txt_LeftBlocks;
    public Transform Tran_Auto;
    public Text Txt_Time;
    public Text Txt_Score_Auto;
    public MyButton Btn_AutoMax;
    public MyButton Btn_Multiply;
    /// <summary>
    /// Shown only while BattleManager.MultiplyLeftTime is above zero; LoadAutoInfo toggles it every
    /// frame in Auto mode.
    /// </summary>
    public Transform Tran_MultiplyTime;
    public Text Txt_MultiplyTime;
    /// <summary>
    /// Active only in Normal mode; its world position becomes UIData.NextPiecesPos.
    /// </summary>
    public Transform Tran_NextPieces;
    public MyButton Btn_Pause;
    public MyButton Btn_OpenEndPanel;
    /// <summary>
    /// Hidden at load and toggled each frame by LoadDeadLineInfo. Its world position is both
    /// UIData.DeadLinePos and the height at which the over-line bar appears.
    /// </summary>
    public Image Img_DeadLine;
    /// <summary>
    /// Lower threshold for the red line: once the highest block's y reaches this transform's y,
    /// Img_DeadLine becomes visible.
    /// </summary>
    public Transform Tran_StartShowDeadLinePos;
    public Slider Sld_OverLine; //超过死亡线进度条
    //Auto Generate Code End By UIMemberGen

    #endregion

    #region 初始化
    
    protected override void OnLoadedUIObj()
    {
        // bind btn click evt
        Btn_Pause.onClick.AddListener(OnPauseBtnClick);
        Btn_OpenEndPanel.onClick.AddListener(OnOpenEndPanelBtnClick);
        Btn_Mask.onClick.AddListener(OnMaskBtnClick);
        Btn_AutoMax.onClick.AddListener(OnOpenAutoMaxBtnClick);
        Btn_Multiply.onClick.AddListener(OnMultiplyBtnClick);
        
        //  行进条
        Sld_Progress.value = 0;
        // The labels start at 1 and 2 with an empty slider until LoadScoreInfo replaces them with
        // real bracket ids.
        Txt_Progress_1.text = "1";
        Txt_Progress_2.text = "2";
        
        // add msg listener
        MessageDispatcher.AddListener(DispatcherName.SCORE_ADD, OnReceiveScoreAddMsg);
        MessageDispatcher.AddListener(DispatcherName.RESTART_GAME, OnReceiveRestartGameMsg);
        MessageDispatcher.AddListener(DispatcherName.GAME_OVER, OnReceiveGameOverMsg);
        MessageDispatcher.AddListener(DispatcherName.GAME_REBORN, OnReceiveGameRebornMsg);

        // Starting state for a running game: end-panel button hidden, pause shown, dead line and
        // over-line bar hidden until LoadDeadLineInfo decides otherwise. RestartGame restores the
        // same state.
        Btn_OpenEndPanel.gameObject.SetActive(false);
        Btn_Pause.gameObject.SetActive(true);
        Img_DeadLine.gameObject.SetActive(false);
        Sld_OverLine.gameObject.SetActive(false);
        
        // Gives the end-panel button's canvas an order two above the page's SortingOrder, so it
        // draws over content at the page's own order.
        Util.SetCanvasSortingOrder(Btn_OpenEndPanel.gameObject, SortingOrder + 2);
    }

    public override void InitData(params object[] args)
    {
        // Order matters here. Panels are chosen first, then UI positions are stored in the manager
        // before StartGame, so the manager already holds UIData when the game is started.
        LoadWindowInfo();
        LoadBattleUIData();
        StartGame();
    }

    private void StartGame()
    {
        // 获取分数信息
        BattleSingletonControlBase<BattleManager>.getInstance().StartGame();
        // The score is read only after the manager has started, so the bar shows the score the
        // manager begins with.
        LoadScoreInfo();
    }

    /// <summary>
    /// Resets the HUD when RESTART_GAME arrives. It refreshes the score bar and the button and
    /// dead-line visibility, and makes no call into the manager.
    /// </summary>
    private void RestartGame()
    {
        // 获取分数信息
        LoadScoreInfo();
        
        Btn_OpenEndPanel.gameObject.SetActive(false);
        Btn_Pause.gameObject.SetActive(true);
        Sld_OverLine.gameObject.SetActive(false);
        Img_DeadLine.gameObject.SetActive(false);
    }

    private void LoadBattleUIData()
    {
        // Bundles the positions into a fresh BattleUIData. They are world-space values taken at
        // the moment InitData runs.
        BattleUIData data = new BattleUIData();
        data.StartDropPos = Tran_StartPos.position;
        data.SortingOrder = SortingOrder;
        data.NextPiecesPos = Tran_NextPieces.position;
        data.DeadLinePos = Img_DeadLine.transform.position;
        BattleSingletonControlBase<BattleManager>.getInstance().UIData = data;
    }
    
    /// <summary>
    /// Each panel is active only for its matching type: Building shows the height panel, Normal
    /// shows next pieces and score, Auto shows the auto panel. Any other type leaves all four
    /// hidden.
    /// </summary>
    private void LoadWindowInfo()
    {
        var battleType = BattleSingletonControlBase<BattleManager>.getInstance().BattleType;
        Tran_BuildingHeight.gameObject.SetActive(battleType == EBattleType.Building);
        Tran_NextPieces.gameObject.SetActive(battleType == EBattleType.Normal);
        Tran_Score.gameObject.SetActive(battleType == EBattleType.Normal);
        Tran_Auto.gameObject.SetActive(battleType == EBattleType.Auto);
    }

    private void LoadScoreInfo()
    {
        _score = BattleSingletonControlBase<BattleManager>.getInstance().Score;
        LoadScoreInfo(_score);
    }

    /// <summary>
    /// Draws the score text and a progress bar between the two score brackets returned by
    /// GetScoreDuration. The left and right labels show the bracket ids.
    /// </summary>
    private void LoadScoreInfo(long score)
    {
        // 加载分数
        var battleType = BattleSingletonControlBase<BattleManager>.getInstance().BattleType;
        
        // 当前分数展示
        Txt_Score.text = score.ToString();
        
        // 当前分数所处区间
        var tuple = BattleSingletonControlBase<BattleManager>.getInstance().GetScoreDuration();
        ConfigScore score1 = tuple.Item1;
        ConfigScore score2 = tuple.Item2;
        // A null upper bracket means the score is past the last configured bracket. The labels
        // then read score1.Id - 1 and score1.Id, for example 4 and 5 when Id is 5. If both
        // brackets are null, only the bar is filled.
        if (score2 == null)
        {
            // 说明分数已经超过最高分，直接进度条拉满
            Sld_Progress.value = 1;
            if (score1 != null)
            {
                Txt_Progress_1.text = string.Format("{0}", score1.Id - 1);
                Txt_Progress_2.text = string.Format("{0}", score1.Id);
            }
        }
        else
        {
            // 当前区间
            var duration = score2.Score - score1.Score;
            // 百分比计算
            var percent = (score - score1.Score) * 1.0f / duration;
            // The 1.0f factor makes the division floating point. For example, score1.Score 100,
            // score2.Score 300 and score 150 give 50 / 200 = 0.25.
            Sld_Progress.value = percent;
            Txt_Progress_1.text = string.Format("{0}", score1.Id);
            Txt_Progress_2.text = string.Format("{0}", score2.Id);
        }
    }
    #endregion

    #region 点击回调

    private void OnMaskBtnClick()
    {
        // 转发点击屏幕事件
        BattleSingletonControlBase<BattleManager>.getInstance().OnScreenClick();
    }

    /// <summary>
    /// The manager is paused before the pause window opens, so play is stopped while that window is
    /// on top.
    /// </summary>
    private void OnPauseBtnClick()
    {
        BattleSingletonControlBase<BattleManager>.getInstance().PauseGame();
        // 弹出暂停界面
        SingletonBehaviour<UIController>.instance.ShowWindow("Page_BattlePause");
    }

    /// <summary>
    /// Same pattern as pause: the manager is paused, then the auto info window is shown.
    /// </summary>
    private void OnOpenAutoMaxBtnClick()
    {
        BattleSingletonControlBase<BattleManager>.getInstance().PauseGame();
        // 弹出最高分挂机界面
        SingletonBehaviour<UIController>.instance.ShowWindow("Page_BattleAutoInfo");
    }
    
    /// <summary>
    /// Opens the multiply confirm window only when all three guards pass: the game is running, the
    /// mode is Auto, and MultiplyLeftTime is zero or less. Otherwise the tap does nothing.
    /// </summary>
    private void OnMultiplyBtnClick()
    {
        if (BattleSingletonControlBase<BattleManager>.getInstance().BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            return;
        }
        
        if (BattleSingletonControlBase<BattleManager>.getInstance().BattleType != EBattleType.Auto)
            return;
        
        if (BattleSingletonControlBase<BattleManager>.getInstance().MultiplyLeftTime > 0)
            return;

        // Pausing first keeps the battle stopped while the confirm window is open.
        BattleSingletonControlBase<BattleManager>.getInstance().PauseGame();
        SingletonBehaviour<UIController>.instance.ShowWindow("Page_MultiplyConfirm");
    }
    
    /// <summary>
    /// Btn_OpenEndPanel becomes visible only after GAME_OVER, so this window is reached once the
    /// game has ended.
    /// </summary>
    private void OnOpenEndPanelBtnClick()
    {
        SingletonBehaviour<UIController>.instance.ShowWindow("Page_BattleSuccess");
    }
    #endregion

    #region 接收事件

    private void OnReceiveScoreAddMsg(IMessage msg)
    {
        _score = BattleSingletonControlBase<BattleManager>.getInstance().Score;
        LoadScoreInfo(_score);
    }

    /// <summary>
    /// Game over swaps the pause button for the end-panel button. The dead-line visuals are not
    /// changed here.
    /// </summary>
    private void OnReceiveGameOverMsg(IMessage msg)
    {
        Btn_OpenEndPanel.gameObject.SetActive(true);
        Btn_Pause.gameObject.SetActive(false);
    }
    
    private void OnReceiveGameRebornMsg(IMessage msg)
    {
        // Hides both dead-line visuals and shows pause again. LoadDeadLineInfo shows them again on
        // later frames if the battle is running and the highest block is still over the
        // thresholds.
        Sld_OverLine.gameObject.SetActive(false);
        Img_DeadLine.gameObject.SetActive(false);
        Btn_Pause.gameObject.SetActive(true);
    }

    
    private void OnReceiveRestartGameMsg(IMessage msg)
    {
        RestartGame();
    }
    
    #endregion

    #region 刷新

    // 刷新最新信息
    private void Update()
    {
        // Each loader returns early unless the manager exists, the battle is running and the
        // battle type matches, so only the relevant panel is touched each frame.
        LoadBuildingInfo();
        LoadDeadLineInfo();
        LoadAutoInfo();
        LoadMultiplyInfo();
    }

    private void LoadBuildingInfo()
    {
        var manager = BattleSingletonControlBase<BattleManager>.getInstance();
        // A missing manager or any status other than running leaves the building texts at their
        // last values.
        if (manager == null || manager.BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            return;
        }

        if (manager.BattleType != EBattleType.Building)
        {
            return;
        }
        
        // 高度
        Txt_Height.text = BattleSingletonControlBase<BattleManager>.getInstance().GetMaxHight().ToString();
        // Remaining blocks are the cap minus the index reached. For example,
        // MaxBuildingPiecesCount 20 and BuildingPiecesIndex 7 show 13.
        Txt_LeftBlocks.text = (manager.MaxBuildingPiecesCount - manager.BuildingPiecesIndex).ToString();
    }

    private void LoadAutoInfo()
    {
        var manager = BattleSingletonControlBase<BattleManager>.getInstance();
        if (manager == null || manager.BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            return;
        }

        if (manager.BattleType != EBattleType.Auto)
        {
            return;
        }
        Txt_Score_Auto.text = BattleSingletonControlBase<BattleManager>.getInstance().Score.ToString();

        // Falls back to 0 when there is no archive data, so the clock shows zero.
        int time = 0;
        if (manager.ArchieveData != null)
        {
            time = manager.ArchieveData.GameTime;
        }
        var timeStr = TimeHelper.ConvertTimeToString(time, TimeFormat.HH_MM_SS);
        Txt_Time.text = timeStr;

        // The countdown appears only while MultiplyLeftTime is above zero; at zero or below, the
        // whole Tran_MultiplyTime block is hidden.
        var multiplyCounter = BattleSingletonControlBase<BattleManager>.getInstance().MultiplyLeftTime;
        if (multiplyCounter > 0)
        {
            Tran_MultiplyTime.gameObject.SetActive(true);
            var multiplyStr = TimeHelper.ConvertTimeToString(multiplyCounter, TimeFormat.SS, false, false, false);
            Txt_MultiplyTime.text = multiplyStr;
        }
        else
        {
            Tran_MultiplyTime.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新死亡线红色部分、超量时红色死亡线进度条
    /// </summary>
    private void LoadDeadLineInfo()
    {
        var manager = BattleSingletonControlBase<BattleManager>.getInstance();
        // Nothing changes while HighestBlock is null, so both visuals keep their last state.
        if (manager == null || manager.BattleStatus != EBattleStatus.BattleStatus_Running || manager.HighestBlock == null)
        {
            return;
        }
        
        if ((manager.BattleType == EBattleType.Normal || manager.BattleType == EBattleType.Auto)
            )
        {
            // 上半级模式下，积木方块高于死亡钱后开始展示
            var deadLine = manager.HighestBlock;
            // Two thresholds in world y apply. The red line shows once the highest block reaches
            // Tran_StartShowDeadLinePos, and the over-line bar shows once it reaches the line
            // image itself.
            var active = deadLine.transform.position.y >= Tran_StartShowDeadLinePos.transform.position.y;
            Img_DeadLine.gameObject.SetActive(active);
            
            // 上半屏模式下，进度条
            bool isOver = deadLine.transform.position.y >= Img_DeadLine.transform.position.y;
            Sld_OverLine.gameObject.SetActive(isOver);
            if (isOver)
            {
                // The bar value is MaxOverDeadLineDuration divided by Settings.DeadTime. It is
                // written only while the block is over the line.
                var percent = manager.MaxOverDeadLineDuration / manager.Settings.DeadTime;
                Sld_OverLine.value = percent;
            }
        }
    }
    
    /// <summary>
    /// Writes the auto score and game-time texts under the same guards as LoadAutoInfo: the manager
    /// must exist, the battle must be running and the mode must be Auto.
    /// </summary>
    private void LoadMultiplyInfo()
    {
        var manager = BattleSingletonControlBase<BattleManager>.getInstance();
        if (manager == null || manager.BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            return;
        }
        
        if (manager.BattleType != EBattleType.Auto)
        {
            return;
        }
        Txt_Score_Auto.text = BattleSingletonControlBase<BattleManager>.getInstance().Score.ToString();
        
        int time = 0;
        if (manager.ArchieveData != null)
        {
            time = manager.ArchieveData.GameTime;
        }
        var timeStr = TimeHelper.ConvertTimeToString(time, TimeFormat.HH_MM_SS);
        Txt_Time.text = timeStr;
    }
    #endregion
    
    #region 固定方法，代码自动生成代码写在这个中间
    protected override void OnRelease()
    {
        // Removes the four dispatcher listeners added in OnLoadedUIObj.
        MessageDispatcher.RemoveListener(DispatcherName.SCORE_ADD,
            OnReceiveScoreAddMsg);
        MessageDispatcher.RemoveListener(DispatcherName.RESTART_GAME, OnReceiveRestartGameMsg);
        MessageDispatcher.RemoveListener(DispatcherName.GAME_OVER, OnReceiveGameOverMsg);
        MessageDispatcher.RemoveListener(DispatcherName.GAME_REBORN, OnReceiveGameRebornMsg);
    }
    #endregion
    
    #region 动态创建节点方法
    // 动态加载节点必须调用方法
    protected override void OnAutoLoadedUIObj()
    {
        // Paths are relative to this window's root and must match the prefab hierarchy. A missing
        // node makes Find return null, and the GetComponent call then throws.
        Btn_Mask = transform.Find("Btn_Mask").GetComponent<MyButton>();
        Tran_StartPos = transform.Find("SafePanel/Tran_StartPos").GetComponent<Transform>();
        Tran_Score = transform.Find("SafePanel/Tran_Score").GetComponent<Transform>();
        Sld_Progress = transform.Find("SafePanel/Tran_Score/Sld_Progress").GetComponent<Slider>();
        Txt_Progress_1 = transform.Find("SafePanel/Tran_Score/Image/Txt_Progress_1").GetComponent<Text>();
        Txt_Progress_2 = transform.Find("SafePanel/Tran_Score/Image (1)/Txt_Progress_2").GetComponent<Text>();
        Txt_Score = transform.Find("SafePanel/Tran_Score/Txt_Score").GetComponent<Text>();
        Tran_BuildingHeight = transform.Find("SafePanel/Tran_BuildingHeight").GetComponent<Transform>();
        Txt_Height = transform.Find("SafePanel/Tran_BuildingHeight/Txt_Height").GetComponent<Text>();
        Txt_LeftBlocks = transform.Find("SafePanel/Tran_BuildingHeight/Txt_LeftBlocks").GetComponent<Text>();
        Tran_Auto = transform.Find("SafePanel/Tran_Auto").GetComponent<Transform>();
        Txt_Time = transform.Find("SafePanel/Tran_Auto/Image/Txt_Time").GetComponent<Text>();
        Txt_Score_Auto = transform.Find("SafePanel/Tran_Auto/Txt_Score_Auto").GetComponent<Text>();
        Btn_AutoMax = transform.Find("SafePanel/Tran_Auto/Btn_AutoMax").GetComponent<MyButton>();
        Btn_Multiply = transform.Find("SafePanel/Tran_Auto/Btn_Multiply").GetComponent<MyButton>();
        Tran_MultiplyTime = transform.Find("SafePanel/Tran_Auto/Btn_Multiply/Tran_MultiplyTime").GetComponent<Transform>();
        Txt_MultiplyTime = transform.Find("SafePanel/Tran_Auto/Btn_Multiply/Tran_MultiplyTime/Txt_MultiplyTime").GetComponent<Text>();
        Tran_NextPieces = transform.Find("SafePanel/TopRight/Tran_NextPieces").GetComponent<Transform>();
        Btn_Pause = transform.Find("SafePanel/TopRight/Btn_Pause").GetComponent<MyButton>();
        Btn_OpenEndPanel = transform.Find("SafePanel/TopRight/Btn_OpenEndPanel").GetComponent<MyButton>();
        Img_DeadLine = transform.Find("SafePanel/Img_DeadLine").GetComponent<Image>();
        Tran_StartShowDeadLinePos = transform.Find("SafePanel/Tran_StartShowDeadLinePos").GetComponent<Transform>();
        Sld_OverLine = transform.Find("SafePanel/Sld_OverLine").GetComponent<Slider>();
        // Called last so the button and message bindings run on fields that are already assigned.
        OnLoadedUIObj();
    }
    protected override void OnAutoRelease()
    {
        // Listeners are removed before any field is cleared, then every reference is set to null.
        OnRelease();
        Btn_Mask = null;
        Tran_StartPos = null;
        Tran_Score = null;
        Sld_Progress = null;
        Txt_Progress_1 = null;
        Txt_Progress_2 = null;
        Txt_Score = null;
        Tran_BuildingHeight = null;
        Txt_Height = null;
        Txt_LeftBlocks = null;
        Tran_Auto = null;
        Txt_Time = null;
        Txt_Score_Auto = null;
        Btn_AutoMax = null;
        Btn_Multiply = null;
        Tran_MultiplyTime = null;
        Txt_MultiplyTime = null;
        Tran_NextPieces = null;
        Btn_Pause = null;
        Btn_OpenEndPanel = null;
        Img_DeadLine = null;
        Tran_StartShowDeadLinePos = null;
        Sld_OverLine = null;
    }
    #endregion
}
