/*
 * Runs one falling-block merge session in three modes (Normal, Auto, Building). InitData picks the
 * mode's settings, sets the camera and walls for the screen shape and builds the object pool, so
 * it runs before StartGame. StartGame then resets state and either rebuilds a saved archive or
 * drops the first piece. Each frame, Update drives three timers: an archive save every unscaled
 * second, a delayed next turn, and a speed-up countdown. LateUpdate scans settled blocks for the
 * highest one and for blocks held over the dead line, which leads to a reborn prompt or GameOver.
 * Touch handlers steer, rotate or speed up the current piece, and pieces and blocks report back
 * through RemoveBlock and RemovePieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

public class BattleManager : BattleSingletonControlBase<BattleManager>
{
    /// <summary>
    /// Controls built by reflection in LoadControl; GameOver and QuitGame call each one's GameOver
    /// or Release in list order.
    /// </summary>
    private readonly List<IBattleControl> _battleControlList;
    private Camera _battleCamera;
    private GameObject _topWall;
    private GameObject _bottomWall;
    private GameObject _leftWall;
    private GameObject _rightWall;
    private GameObject _background;
    /// <summary>
    /// Captured in SetSceneAdaptInfo after positioning; ResetData returns the camera here, and
    /// Building camera moves never go below its y.
    /// </summary>
    private Vector3 _battleCameraOriginPos;
    /// <summary>
    /// SmoothDamp velocity carried between frames by DoFollowCheck; ResetData zeroes it so a new
    /// game starts with no leftover camera motion.
    /// </summary>
    private Vector3 _battleCameraVelocity;
    /// <summary>
    /// Last horizontal target sent to the current piece while dragging; only x changes, y stays at
    /// the piece's height.
    /// </summary>
    private Vector2 _touchMoveTargetPos;

    /// <summary>
    /// Every live block, whether inside a piece or single; DetectAllBlocks, SaveBlockDatas,
    /// GetMaxNumber and Explode1248 all read it, and RemoveBlock takes entries out.
    /// </summary>
    private readonly List<TetrisBlock> _blocks;
    /// <summary>
    /// Pieces made by CreateTetrisPieces, the preview included; entries leave through RemovePieces.
    /// </summary>
    private readonly List<TetrisPieces> _piecesList;
    /// <summary>
    /// Keyed by block Index; an entry means the block was over the dead line on an earlier scan,
    /// and its OverLineTime holds when it crossed.
    /// </summary>
    private readonly Dictionary<int, TetrisBlock> _overLineBlocks;
    /// <summary>
    /// The seven shapes RandomTetris draws from, minus the current piece's type once a current
    /// piece exists.
    /// </summary>
    private List<EBattleGameObjectType> TetrisPiecesType;

    #region 计分数据

    /// <summary>
    /// Last config by Id; GetScoreDuration returns it alone once Score reaches its Score.
    /// </summary>
    private ConfigScore _maxScoreConfig;
    /// <summary>
    /// Score configs in ascending Id order; GetScoreDuration's walk stops at the first config whose
    /// Score is above the current Score, so it gives a true bracket only when Score rises with Id.
    /// </summary>
    private List<ConfigScore> _sortedConfigs;

    #endregion
    /// <summary>
    /// Preview piece shown small with colliders off; StartTurnImmediately fills it only in Normal
    /// mode, and DoGameRecoveryCheck restores it from an archive.
    /// </summary>
    private TetrisPieces _nextTetrisPieces;

    /// <summary>
    /// Next Index handed out by RandomTetris; saved and restored with the archive so new pieces
    /// don't reuse an Index that restored blocks match on.
    /// </summary>
    private int _piecesIndex;//俄罗斯方块的累加值
    /// <summary>
    /// Next block Index from CreateBlock; it is the key of _overLineBlocks, so it stays unique
    /// within a game.
    /// </summary>
    private int _blockIndex;//小方块的累加值

    /// <summary>
    /// Cleared by any drag or by a touch held at least 0.15 s; OnScreenClick acts only while it is
    /// true, and OnTouchEnded and StartTurnImmediately set it again.
    /// </summary>
    private bool _canClick;//点击屏幕是否可以生成方块

    /// <summary>
    /// PlayMergeSound picks one of these with equal chance.
    /// </summary>
    private readonly string[] _mergeSounds;//合成音效

    #region 时间控制

    private bool _canSaveBlocksArchive;//是否可以存档
    /// <summary>
    /// Counts unscaled time, so saves stay one real second apart at timeScale 3.
    /// </summary>
    private float _saveBlocksArchiveTimer;//存档计时器
    private bool _canStartTurn;//是否可以出下一个俄罗斯方块
    /// <summary>
    /// Counts scaled time, so at timeScale 3 a 1-second StartTurnInterval passes in a third of a
    /// real second.
    /// </summary>
    private float _startTurnTimer;//出方块计时器

    private bool _canMultiply;//是否可以加速
    /// <summary>
    /// Unscaled; each real second it reaches 1 and MultiplyLeftTime drops by one.
    /// </summary>
    private float _multiplyTimer;//加速计时器
    /// <summary>
    /// Real time of the last touch-down; OnTouchMoved compares it against 0.15 s to tell a tap from
    /// a hold.
    /// </summary>
    private float _touchStartTime;//触摸开始时间
    #endregion

    /// <summary>
    /// Set from data[0] in InitData; it picks settings, archive slots, touch behaviour and
    /// dead-line rules.
    /// </summary>
    public EBattleType BattleType { get; private set; }

    //通关设置
    public BattleSettings Settings { get; private set; }

    /// <summary>
    /// Running, Pause, GameOver or Explosion1248; turns, timers, dead-line scans, camera follow and
    /// touch input act only while Running.
    /// </summary>
    public EBattleStatus BattleStatus { get; private set; }

    /// <summary>
    /// Holds StartDropPos, NextPiecesPos, DeadLinePos and SortingOrder; Normal and Auto read it
    /// during turns and scans, so it needs to be set before StartGame in those modes.
    /// </summary>
    public BattleUIData UIData { get; set; }

    /// <summary>
    /// Building's piece budget from data[1]; archive read, write and delete only handle 20, 50, 200
    /// and 1000, so any other count has no archive.
    /// </summary>
    public int MaxBuildingPiecesCount { get; private set; }

    /// <summary>
    /// Expects data[0] to be an EBattleType and, for Building, data[1] an int piece count. Controls
    /// load first, then settings, then scene layout; onComplete runs once the pool reports it is
    /// built.
    /// </summary>
    public void InitData(object[] data, Action onComplete)
    {
        LogUtil.Log("BattleManager--InitData!!!");
        LoadControl();
        BattleType = (EBattleType) data[0];
        if (BattleType == EBattleType.Auto)//自动模式
        {
            // Auto settings come from stored JSON rather than a fixed BattleHelper value.
            string autoSettings = MemoryHelper.GetAutoSettings();
            Settings = JsonHelper.DeserializeObject<BattleSettings>(autoSettings);
        }
        else if (BattleType == EBattleType.Normal)//持续模式
        {
            Settings = BattleHelper.NormalSettings;
        }
        else if (BattleType == EBattleType.Building)//建造模式
        {
            Settings = BattleHelper.BuildingSettings;
            MaxBuildingPiecesCount = (int) data[1];
        }

        SetSceneAdaptInfo();
        BattleSingletonControlBase<BattlePoolManager>.getInstance().CreateBattlePool(() => { onComplete?.Invoke(); });
    }

    private void SetSceneAdaptInfo()
    {
        // Objects are looked up by name, so each one has to exist and be active in the loaded
        // scene when this runs.
        _battleCamera = GameObject.Find("BattleCamera").GetComponent<Camera>();
        _topWall = GameObject.Find("Wall_Top");
        _bottomWall = GameObject.Find("Wall_Bottom");
        _leftWall = GameObject.Find("Wall_Left");
        _rightWall = GameObject.Find("Wall_Right");
        _background = GameObject.Find("Background");

        bool isBuilding = BattleType == EBattleType.Building;
        // Building has no top wall, which leaves the stack open above the view as DoFollowCheck
        // raises the camera.
        _topWall.SetActive(isBuilding == false);

        //适配计算
        float targetScale = 1920f / 1080f;
        // Height over width of the real screen, compared with 1920/1080 ≈ 1.7778.
        float scale = (float) Screen.height / Screen.width;
        LogUtil.Log($"SetSceneAdaptInfo!!!scale = {scale},targetScale = {targetScale}");
        // Scales 9.6 by how much taller the screen is than 1920x1080: at 1080x1920 height is 9.6;
        // at 1080x2340 scale ≈ 2.1667 and height ≈ 9.6 × 2.1667 / 1.7778 ≈ 11.7. Orthographic size
        // is half the visible height, so placing the camera at y = height puts the view's bottom
        // edge at y = 0, where the bottom wall sits.
        float height = 9.6f * scale / targetScale;
        _battleCamera.orthographicSize = height;
        _battleCamera.transform.position = new Vector3(0, height, -15f);
        float extraHeight = 2;
        // Top of view is at 2 × height, so the wall sits extraHeight above it: with height 11.7
        // that is y = 25.4.
        _topWall.transform.position = new Vector3(0, height * 2f + extraHeight, -15);
        _bottomWall.transform.position = new Vector3(0, 0, 0);
        _leftWall.transform.position = new Vector3(-5.4f, 0, 0);
        _rightWall.transform.position = new Vector3(5.4f, 0, 0);
        _background.transform.position = new Vector3(0f, 0f, 0);
        _battleCameraOriginPos = _battleCamera.transform.position;
    }

    /// <summary>
    /// Status is set to Running before recovery because StartTurnImmediately and DetectAllBlocks
    /// return early otherwise; the save timer starts after either path.
    /// </summary>
    public void StartGame()
    {
        LogUtil.Log("BattleManager--StartGame!!!");
        ResetData();
        BattleStatus = EBattleStatus.BattleStatus_Running;
        // True when an archive was restored; restoration starts its own turn when no falling
        // current piece was saved.
        bool recoveryDone = DoGameRecoveryCheck();
        if (!recoveryDone)
        {
            StartTurnImmediately();
        }

        StartSaveBlockDatas();
    }

    public void RestartGame()
    {
        LogUtil.Log("BattleManager--RestartGame!!!");
        // A game can end while paused (0) or sped up (3), so the scale goes back to 1 first.
        ChangeTimeScale(1);
        foreach (TetrisBlock item in _blocks)
        {
            BattleSingletonControlBase<BattlePoolManager>.getInstance().DespawnGameObject(item.transform);
        }

        _blocks.Clear();

        // This loop ends only once ManuallyDestroy takes the piece out of _piecesList, such as
        // through RemovePieces.
        while (_piecesList.Count > 0)
        {
            _piecesList[0].ManuallyDestroy();
        }

        StartGame();
        MessageDispatcher.SendMessage(DispatcherName.RESTART_GAME);
    }

    /// <summary>
    /// Puts per-game counters, lists, timers and the camera back to defaults; it doesn't touch
    /// scene objects, which RestartGame despawns first. It needs _battleCamera from
    /// SetSceneAdaptInfo.
    /// </summary>
    private void ResetData()
    {
        _touchMoveTargetPos = new Vector2();
        _canClick = true;
        Score = 0;
        BuildingPiecesIndex = 0;
        _piecesList.Clear();
        _blocks.Clear();
        _overLineBlocks.Clear();
        StopAllTimer();
        _nextTetrisPieces = null;
        CurrentTetrisPieces = null;
        HighestBlock = null;
        _piecesIndex = 0;
        _blockIndex = 0;
        _battleCamera.transform.position = _battleCameraOriginPos;
        _battleCameraVelocity = Vector3.zero;
        RebornTimes = 0;
        MultiplyLeftTime = 0;
        ArchieveData = null;
    }

    /// <summary>
    /// For each type Util.GetInterfaceList returns for IBattleControl, skips generic, abstract and
    /// base-less types, then builds an instance and appends it to whatever the list already holds.
    /// </summary>
    private void LoadControl()
    {
        LogUtil.Log("LoadControl!!!");
        foreach (var item  in _battleControlList)
        {
            LogUtil.Log($"LoadControl!!!{item}");
        }
        LogUtil.Log("LoadControl!!!-----1");
        foreach (var type in Util.GetInterfaceList(typeof(IBattleControl)))
        {
            if (type.IsGenericType) continue;
            if (type.BaseType == null) continue;
            if (type.IsAbstract) continue;
            object obj = null;
            if (typeof(IBattleSingletonControl).IsAssignableFrom(type))
            {
                // Singleton controls come from a public static CreateInstance on their base type;
                // reflection returns null for GetMethod when the base has no such method, and
                // Invoke on null would throw.
                obj = type.BaseType.GetMethod("CreateInstance", BindingFlags.Static | BindingFlags.Public)//初始化单例
                    .Invoke(null, null);
            }
            else
            {
                // Non-singleton controls need a public parameterless constructor.
                obj = Activator.CreateInstance(type);
            }

            // Only a null result from CreateInstance lands here; it is logged and skipped.
            if (obj == null)
            {
                LogUtil.Log($"错误的类型:{type}");
                continue;
            }
            var item = (IBattleControl) obj;
            _battleControlList.Add(item);
        }
        LogUtil.Log("LoadControl!!!--------2");
        foreach (var item  in _battleControlList)
        {
            LogUtil.Log($"LoadControl!!!{item}");
        }
    }

    /// <summary>
    /// Only a Running game pauses. timeScale 0 stops physics and scaled time, and DetectAllTimer's
    /// status check stops the unscaled timers as well.
    /// </summary>
    public void PauseGame()
    {
        LogUtil.Log("BattleManager--PauseGame!!!");
        if (BattleStatus != EBattleStatus.BattleStatus_Running) return; // an ended game stays ended behind a popup
        BattleStatus = EBattleStatus.BattleStatus_Pause;
        ChangeTimeScale(0);
    }

    /// <summary>
    /// Resumes only from Pause. If speed-up time remains, triple speed comes back with the
    /// countdown where it stopped; otherwise speed returns to 1.
    /// </summary>
    public void UnpauseGame()
    {
        LogUtil.Log("BattleManager--UnpauseGame!!!");
        if (BattleStatus != EBattleStatus.BattleStatus_Pause) return;
        BattleStatus = EBattleStatus.BattleStatus_Running;
        if (MultiplyLeftTime > 0)
        {
            ContinueMultiplicityState();
        }
        else
        {
            ChangeTimeScale(1);
        }
    }

    private void ChangeTimeScale(float value)
    {
        Time.timeScale = value;
    }

    /// <summary>
    /// The status guard makes repeat calls do nothing. Bests are recorded before the archive is
    /// deleted, so Auto's MaxGameTime still sees the last ArchieveData; then timers and all motion
    /// stop, controls are told, and GAME_OVER is broadcast last. Pass changeWindow false to keep
    /// the current page.
    /// </summary>
    public void GameOver(bool changeWindow = true)
    {
        LogUtil.Log($"GameOver!!! BattleType = {BattleType}");
        if (BattleStatus == EBattleStatus.BattleStatus_GameOver) return;
        BattleStatus = EBattleStatus.BattleStatus_GameOver;
        DoPatternMaxInfoChangeCheck();
        DeleteArchive();
        StopAllTimer();
        ForceStopAllBlock();
        foreach (var item  in _battleControlList)
        {
            item.GameOver();
        }
        if (changeWindow)
        {
            ChangeWindow2BattleEnd();
        }
        MessageDispatcher.SendMessage(DispatcherName.GAME_OVER);
    }
    
    private void ChangeWindow2BattleEnd()
    {
        // Restores normal speed before the end page appears over the game.
        ChangeTimeScale(1);
        SingletonBehaviour<UIController>.instance.ShowWindow("Page_BattleSuccess");
    }

    /// <summary>
    /// Removes the current mode's saved archive; Building picks its slot by piece count.
    /// </summary>
    private void DeleteArchive()
    {
        if (BattleType == EBattleType.Normal)
        {
            MemoryHelper.DeleteNormalArchieve();
        }
        else if (BattleType == EBattleType.Auto)
        {
            MemoryHelper.DeleteAutoArchieve();
        }
        else if (BattleType == EBattleType.Building)//建造模式
        {
            if (MaxBuildingPiecesCount == 20)
            {
                MemoryHelper.DeleteBuilding20Archieve();
            }
            else if (MaxBuildingPiecesCount == 50)
            {
                MemoryHelper.DeleteBuilding50Archieve();
            }
            else if (MaxBuildingPiecesCount == 200)
            {
                MemoryHelper.DeleteBuilding200Archieve();
            }
            else if (MaxBuildingPiecesCount == 1000)
            {
                MemoryHelper.DeleteBuilding1000Archieve();
            }
        }
    }

    /// <summary>
    /// Compares this game with the stored bests and writes only when a value improved or no record
    /// existed yet. Normal and Auto keep JSON records; Building keeps the highest block height per
    /// piece count in user data and marks it dirty. SaveBlockDatas also calls this, so bests update
    /// during play, not only at the end.
    /// </summary>
    private void DoPatternMaxInfoChangeCheck()
    {
        if (BattleType == EBattleType.Normal)
        {
            var maxData = JsonHelper.DeserializeObject<NormalMaxData>(MemoryHelper.GetNormalMaxInfo());
            bool changed = false;
            if (maxData == null)
            {
                maxData = new NormalMaxData();
                changed = true;
            }

            // Score has to beat the stored GetBiggerScore to become NewMaxScore.
            if (Score > maxData.GetBiggerScore())
            {
                maxData.NewMaxScore = Score;
                changed = true;
            }

            // GetMaxNumber gives int.MinValue when there are no blocks, which is never greater
            // than the stored value.
            int tempMaxNum = GetMaxNumber();
            if (tempMaxNum > maxData.MaxMergeNumber)
            {
                maxData.MaxMergeNumber = tempMaxNum;
                changed = true;
            }

            if (changed)
            {
                MemoryHelper.SetNormalMaxInfo(JsonHelper.SerializeObject(maxData));
            }
        }
        else if (BattleType == EBattleType.Auto)
        {
            var maxData = JsonHelper.DeserializeObject<AutoMaxData>(MemoryHelper.GetAutoMaxInfo());
            bool changed = false;
            if (maxData == null)
            {
                maxData = new AutoMaxData();
                changed = true;
            }

            if (Score > maxData.GetBiggerScore())
            {
                maxData.NewMaxScore = Score;
                changed = true;
            }

            int tempMaxNum = GetMaxNumber();
            if (tempMaxNum > maxData.MaxMergeNumber)
            {
                maxData.MaxMergeNumber = tempMaxNum;
                changed = true;
            }
            // GameTime counts archive saves, one per unscaled second while Running, so it reads as
            // seconds played.
            if (ArchieveData != null && ArchieveData.GameTime > maxData.MaxGameTime)
            {
                maxData.MaxGameTime = ArchieveData.GameTime;
                changed = true;
            }
            if (changed)
            {
                MemoryHelper.SetAutoMaxInfo(JsonHelper.SerializeObject(maxData));
            }
        }
        else if (BattleType == EBattleType.Building)//建造模式
        {
            // The first game for a piece count stores its height even when it is 0.
            int tempMaxHight = GetMaxHight();
            if (SingletonBehaviour<UserDataManager>.instance.UserData.BuildingDatas.TryGetValue(MaxBuildingPiecesCount, out int maxHight))
            {
                if (tempMaxHight > maxHight)
                {
                    SingletonBehaviour<UserDataManager>.instance.UserData.BuildingDatas[MaxBuildingPiecesCount] = tempMaxHight;
                    SingletonBehaviour<UserDataManager>.instance.SetUserDataDirty();
                }
            }
            else
            {
                SingletonBehaviour<UserDataManager>.instance.UserData.BuildingDatas[MaxBuildingPiecesCount] = tempMaxHight;
                SingletonBehaviour<UserDataManager>.instance.SetUserDataDirty();
            }
        }
    }

    /// <summary>
    /// Uses a reborn, forces speed 1 and enters Explosion1248, so Running-only code stays idle and
    /// UI input is blocked while the low blocks explode one by one. After the explosions the game
    /// goes back to Running. Because DetectAllBlocks offers a reborn only when RebornTimes is 0,
    /// the next dead-line hit after this ends the game.
    /// </summary>
    public void Reborn()
    {
        RebornTimes++;
        ChangeTimeScale(1);
        
        BattleStatus = EBattleStatus.BattleStatus_Explosion1248;
        SingletonBehaviour<UIController>.instance.BlockInteract(true);
        Explode1248(() =>
        {
            _overLineBlocks.Clear(); // blocks still above the dead line start their time again
            BattleStatus = EBattleStatus.BattleStatus_Running;
            SingletonBehaviour<UIController>.instance.BlockInteract(false);
            // The dead-line path stopped every timer, so saving restarts here.
            StartSaveBlockDatas();
            // Runs after status is back to Running; called any earlier, it would log an error and
            // return.
            StartTurnImmediately();
        }, true);
        MessageDispatcher.SendMessage(DispatcherName.GAME_REBORN);
    }

    /// <summary>
    /// Resets counters and lists, then releases each control in load order.
    /// </summary>
    public void QuitGame()
    {
        ChangeTimeScale(1);
        LogUtil.Log($"QuitGame--BattleManager,_battleControlList.count = {_battleControlList.Count}");
        ResetData();
        foreach (var item in _battleControlList)
        {
            LogUtil.Log($"item = {item}");
            item.Release();
        }
    }

    /// <summary>
    /// Reads the mode's archive and returns false when it is empty. Counters are restored first so
    /// new pieces and blocks keep numbering after the saved ones. Each saved block then joins a
    /// piece rebuilt by the first block that names its PiecesIndex, or becomes a single pooled
    /// block. A second pass finishes settled pieces and places the preview and current piece.
    /// </summary>
    private bool DoGameRecoveryCheck()
    {
        LogUtil.Log($"检测复盘!");
        string archive = "";
        if (BattleType == EBattleType.Normal)
        {
            archive = MemoryHelper.GetNormalArchieve();
        }
        else if (BattleType == EBattleType.Auto)
        {
            archive = MemoryHelper.GetAutoArchieve();
        }
        else if (BattleType == EBattleType.Building)//建造模式
        {
            if (MaxBuildingPiecesCount == 20)
            {
                archive = MemoryHelper.GetBuilding20Archieve();
            }
            else if (MaxBuildingPiecesCount == 50)
            {
                archive = MemoryHelper.GetBuilding50Archieve();
            }
            else if (MaxBuildingPiecesCount == 200)
            {
                archive = MemoryHelper.GetBuilding200Archieve();
            }
            else if (MaxBuildingPiecesCount == 1000)
            {
                archive = MemoryHelper.GetBuilding1000Archieve();
            }
        }

        if (string.IsNullOrEmpty(archive))
        {
            LogUtil.Log($"不需要复盘!");
            return false;
        }

        BattleArchieve archieve = JsonHelper.DeserializeObject<BattleArchieve>(archive);
        ArchieveData = archieve;
        // Score resumes from the archive's GetBiggerScore.
        Score = archieve.GetBiggerScore();
        _piecesIndex = archieve.PiecesIndex;
        _blockIndex = archieve.BlockIndex;
        BuildingPiecesIndex = archieve.BuildingPiecesIndex;
        RebornTimes = archieve.RebornTimes;
        bool hasCurrent = false;
        foreach (BlockData item in archieve.Datas)
        {
            var pieceData = item.Pieces;
            if (pieceData != null)
            {
                EBattleGameObjectType type = item.Pieces.TetrisType;
                // Blocks of one piece share PiecesIndex, so only the first one creates and places
                // the piece; later ones find it and only add themselves.
                var tempPiece = _piecesList.Find((temp) => { return temp.Index == item.Pieces.PiecesIndex; });
                if (tempPiece == null)
                {
                    tempPiece = CreateTetrisPieces(type);
                    tempPiece.InitData(type, pieceData.PiecesIndex);
                    tempPiece.transform.localPosition = pieceData.ParentLocalPosition;
                    tempPiece.transform.localScale = pieceData.ParentLocalScale;
                    tempPiece.transform.localEulerAngles = pieceData.ParentLocalEulerAngles;
                    tempPiece.IsNextPieces = pieceData.IsNext;
                    tempPiece.GetRigidbody().velocity = pieceData.Velocity;
                    // Falling pieces are picked out here as preview or current; settled ones are
                    // finished in the pass below.
                    if (pieceData.IsCollided)
                    {
                        tempPiece.SetCollided(false);
                    }
                    else
                    {
                        if (tempPiece.IsNextPieces)
                        {
                            _nextTetrisPieces = tempPiece;
                        }
                        else
                        {
                            CurrentTetrisPieces = tempPiece;
                            CurrentTetrisPieces.StartDrop();
                            hasCurrent = true;
                        }
                    }
                }

                // AddBlock receives the full saved entry, including the ChildIndex written by
                // SaveBlockDatas.
                tempPiece.AddBlock(item);
            }
            else
            {
                // A single block keeps its own saved transform and velocity, with no parent piece.
                var block = CreateBlock();
                block.transform.localPosition = item.LocalPosition;
                block.transform.localScale = item.LocalScale;
                block.transform.localEulerAngles = item.LocalEulerAngles;
                block.InitData(item.Number, null, -1);
                block.SetAsSingle();
                block.GetRigidbody().velocity = item.Velocity;
            }
        }

        // Runs only after every block has been added, so SetPos, DestroyEmptyChild and
        // SetPolygonPoints see each piece's full block set.
        foreach (var pieces in _piecesList)
        {
            if (pieces.IsCollided)
            {
                pieces.SetCollided(false);
                pieces.SetPos();
                pieces.DestroyEmptyChild();
                pieces.SetPolygonPoints();
                if (BattleType == EBattleType.Normal || BattleType == EBattleType.Auto)
                {
                    pieces.DrawLine();
                }
            }
            else
            {
                if (pieces.IsNextPieces)
                {
                    // The restored preview keeps its archived blocks instead of generating new
                    // ones.
                    SetNextPiecesInfo(pieces, false);
                }
                else
                {
                    // A restored current piece keeps its saved position rather than StartDropPos.
                    SetCurrentPiecesInfo(pieces, pieces.transform.position, false);
                    hasCurrent = true;
                }
            }
        }

        DetectAllBlocks(); // the restored tower's highest block is known before a turn can end the game
        // Without a falling current piece, a fresh turn starts; in Normal mode a restored preview
        // is promoted by that turn.
        if (!hasCurrent)
        {
            StartTurnImmediately();
        }

        LogUtil.Log($"已经复盘!");
        return true;
    }

    /// <summary>
    /// The piece that touch input steers; null between games.
    /// </summary>
    public TetrisPieces CurrentTetrisPieces { get; private set; }

    /// <summary>
    /// Raised by AddScore and saved as NewScore.
    /// </summary>
    public long Score { get; private set; }

    /// <summary>
    /// Found by name in the constructor; default parent for new pieces and blocks.
    /// </summary>
    public Transform TetrisParent { get; private set; }

    /// <summary>
    /// Set by DetectAllBlocks from settled blocks; it only moves to a higher block and is cleared
    /// by ResetData.
    /// </summary>
    public TetrisBlock HighestBlock { get; private set; }

    /// <summary>
    /// Reborns used: at 0 a dead-line hit offers Page_BattleFirstEnd, above 0 it ends the game.
    /// </summary>
    public int RebornTimes { get; private set; }

    /// <summary>
    /// Building pieces dropped so far; StartTurnImmediately ends the game once it reaches
    /// MaxBuildingPiecesCount.
    /// </summary>
    public int BuildingPiecesIndex { get; private set; }

    /// <summary>
    /// Longest time any block has stayed over the dead line, recomputed from 0 on each scan.
    /// </summary>
    public float MaxOverDeadLineDuration { get; private set; }
    /// <summary>
    /// The last archive written or restored; SaveBlockDatas adds 1 to its GameTime for the next
    /// snapshot.
    /// </summary>
    public BattleArchieve ArchieveData { get; private set; }
    /// <summary>
    /// Speed-up seconds left: 480 at start, one fewer per real second.
    /// </summary>
    public int MultiplyLeftTime { get; private set; }

    /// <summary>
    /// Builds the collections, shape list and sound names, finds Tran_Tetris, and hooks touch and
    /// frame events that DoRelease unhooks.
    /// </summary>
    public BattleManager()
    {
        _battleControlList = new List<IBattleControl>();
        _blocks = new List<TetrisBlock>();
        _piecesList = new List<TetrisPieces>();
        _overLineBlocks = new Dictionary<int, TetrisBlock>();
        var pieces = new List<EBattleGameObjectType>();
        pieces.Add(EBattleGameObjectType.Tetris_I);
        pieces.Add(EBattleGameObjectType.Tetris_O);
        pieces.Add(EBattleGameObjectType.Tetris_S);
        pieces.Add(EBattleGameObjectType.Tetris_Z);
        pieces.Add(EBattleGameObjectType.Tetris_L);
        pieces.Add(EBattleGameObjectType.Tetris_J);
        pieces.Add(EBattleGameObjectType.Tetris_T);
        TetrisPiecesType = pieces;
        _sortedConfigs = new List<ConfigScore>();
        _mergeSounds = new[]
                       {
                           "sfx_hecheng11",
                           "sfx_hecheng22",
                           "sfx_hecheng33"
                       };

        TetrisParent = GameObject.Find("Tran_Tetris").transform;
        TouchManager.GetInstance().OneTouchBeginHandler += OnTouchBegin;
        TouchManager.GetInstance().OneTouchMovedHandler += OnTouchMoved;
        TouchManager.GetInstance().OneTouchEndedHandler += OnTouchEnded;

        SingletonBehaviour<GameManager>.instance.HandleLatedUpdate += OnLateUpdate;
        SingletonBehaviour<GameManager>.instance.HandleUpdate += Update;

        // Replaces the empty list with all score configs ordered by Id.
        _sortedConfigs = ConfigUtil.ConfigScoreData.Values.OrderBy((item) => { return item.Id; }).ToList();
        _maxScoreConfig = _sortedConfigs.LastOrDefault();
        LogUtil.Log($"_maxScoreConfig = {_maxScoreConfig.Id}");
    }

    /// <summary>
    /// Unhooks the five handlers the constructor added, so a released manager gets no more frames
    /// or touches.
    /// </summary>
    protected override void DoRelease()
    {
        TouchManager.GetInstance().OneTouchBeginHandler -= OnTouchBegin;
        TouchManager.GetInstance().OneTouchMovedHandler -= OnTouchMoved;
        TouchManager.GetInstance().OneTouchEndedHandler -= OnTouchEnded;
        SingletonBehaviour<GameManager>.instance.HandleLatedUpdate -= OnLateUpdate;
        SingletonBehaviour<GameManager>.instance.HandleUpdate -= Update;
    }

    /// <summary>
    /// Delayed turn: DetectAllTimer calls StartTurnImmediately once Settings.StartTurnInterval of
    /// scaled time has passed. Ignored unless Running.
    /// </summary>
    public void StartTurn()
    {
        if (BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            LogUtil.LogError($"StartTurn失败!!!游戏不在正常运行状态!");
            return;
        }

        _startTurnTimer = 0;
        _canStartTurn = true;
    }

    private void StartTurnImmediately()
    {
        if (BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            LogUtil.LogError($"StartTurnImmediately失败!!!游戏不在正常运行状态!");
            return;
        }
        // Checked before the increment below, so with a budget of 20 the count goes 0 to 20 over
        // 20 drops and the 21st call ends the game: exactly MaxBuildingPiecesCount pieces fall.
        if (BattleType == EBattleType.Building)
        {
            if (BuildingPiecesIndex >= MaxBuildingPiecesCount)
            {
                GameOver();
                return;
            }
        }

        _canClick = true;
        if (BattleType == EBattleType.Normal)
        {
            // No preview yet (first turn or after ResetData), so one is made first, avoiding the
            // current type when there is a current piece.
            if (_nextTetrisPieces == null)
            {
                EBattleGameObjectType except = CurrentTetrisPieces == null
                    ? EBattleGameObjectType.None
                    : CurrentTetrisPieces.TetrisType;
                var tetris = RandomTetris(except);
                SetNextPiecesInfo(tetris, true);
            }

            CurrentTetrisPieces = _nextTetrisPieces;
            // The preview is promoted with its existing blocks, scaled back to 1 and placed at
            // StartDropPos.
            SetCurrentPiecesInfo(_nextTetrisPieces, this.UIData.StartDropPos, false);
            // The new preview always differs in type from the piece just promoted.
            var nextPieces = RandomTetris(CurrentTetrisPieces.TetrisType);
            SetNextPiecesInfo(nextPieces, true);
        }
        else
        {
            // Auto and Building use no preview; the new piece only avoids the previous current
            // type.
            EBattleGameObjectType except = CurrentTetrisPieces == null
                ? EBattleGameObjectType.None
                : CurrentTetrisPieces.TetrisType;
            var pieces = RandomTetris(except);
            Vector3 startdropPos = new Vector3();
            if (BattleType == EBattleType.Auto)
            {
                startdropPos = this.UIData.StartDropPos;
            }
            else if (BattleType == EBattleType.Building)
            {
                Vector3 cameraPos = _battleCamera.transform.position;
                // Building drops each piece 8 units above the camera centre at z 5, so spawns
                // climb with the camera.
                startdropPos = new Vector3(cameraPos.x, cameraPos.y + 8, 5);
                BuildingPiecesIndex++;
            }
            SetCurrentPiecesInfo(pieces, startdropPos, true);
        }
    }

    /// <summary>
    /// 设置下一轮方块的信息
    /// </summary>
    private void SetNextPiecesInfo(TetrisPieces pieces, bool generateNewBlocks)
    {
        // Preview setup: scale 0.37 at NextPiecesPos, Default layer and colliders off so it
        // collides with nothing, drawn one order above UIData.SortingOrder.
        LogUtil.Log($"SetNextPiecesInfo!!! {pieces.name}");
        _nextTetrisPieces = pieces;
        pieces.transform.position = this.UIData.NextPiecesPos;
        pieces.transform.localScale = Vector3.one * 0.37f;
        pieces.IsNextPieces = true;
        pieces.SetPos();
        if (generateNewBlocks)
        {
            pieces.GenerateBlocks();
        }

        foreach (var item in pieces.transform.GetComponentsInChildren<Transform>(true))
        {
            item.gameObject.layer = LayerMask.NameToLayer("Default");
        }

        foreach (Collider2D item in pieces.transform.GetComponentsInChildren<Collider2D>(true))
        {
            item.enabled = false;
        }

        Util.SetRendererSortingOrder(pieces.gameObject, this.UIData.SortingOrder + 1, true);
    }

    /// <summary>
    /// 设置当前投放方块的信息
    /// </summary>
    private void SetCurrentPiecesInfo(TetrisPieces pieces, Vector3 startDorpPos, bool generateNewBlocks)
    {
        // Opposite of the preview: scale 1, Tetris layer, colliders on, sorting order 1. Polygon
        // points are set after any new blocks exist, and StartDrop comes last, once position,
        // layer and colliders are ready.
        LogUtil.Log($"SetCurrentPiecesInfo!!! {pieces.name}");
        CurrentTetrisPieces = pieces;
        pieces.transform.position = startDorpPos;
        pieces.transform.localScale = Vector3.one;
        pieces.IsNextPieces = false;
        pieces.SetPos();
        if (generateNewBlocks)
        {
            pieces.GenerateBlocks();
        }

        pieces.SetPolygonPoints();
        foreach (var item in pieces.transform.GetComponentsInChildren<Transform>(true))
        {
            item.gameObject.layer = LayerMask.NameToLayer("Tetris");
        }

        foreach (Collider2D item in pieces.transform.GetComponentsInChildren<Collider2D>(true))
        {
            item.enabled = true;
        }
        if (BattleType == EBattleType.Normal || BattleType == EBattleType.Auto)
        {
            pieces.DrawLine();
        }

        Util.SetRendererSortingOrder(pieces.gameObject, 1, true);
        pieces.StartDrop();
    }

    /// <summary>
    /// 随机新的俄罗斯方块类型
    /// </summary>
    private TetrisPieces RandomTetris(EBattleGameObjectType except)
    {
        // The type is excluded only when a current piece exists, so the first piece of a game is
        // drawn from all seven. Random.Range with ints excludes the upper bound, giving each of
        // the 6 or 7 types equal odds; the first piece gets Index 0.
        LogUtil.Log($"RandomTetris! except = {except}");
        List<EBattleGameObjectType> tempTetrisList = TetrisPiecesType;
        if (CurrentTetrisPieces != null)
        {
            tempTetrisList = TetrisPiecesType.FindAll((item) => { return item != except; });
        }
        var totalCount = tempTetrisList.Count;
        var rIndex = UnityEngine.Random.Range(0, totalCount);
        EBattleGameObjectType randomType = tempTetrisList[rIndex];
        var pieces = CreateTetrisPieces(randomType);
        pieces.InitData(randomType, _piecesIndex++);
        pieces.name = $"{pieces.name}--{pieces.Index}";
        return pieces;
    }

    /// <summary>
    /// Loads the prefab named after the enum value under TetrisParent, adds a fresh TetrisPieces
    /// component and registers it; pieces aren't pooled, unlike blocks.
    /// </summary>
    private TetrisPieces CreateTetrisPieces(EBattleGameObjectType tetrisType)
    {
        TetrisPieces piecess = Util
                                  .LoadGameObject(tetrisType.ToString(), TetrisParent)
                                  .AddComponent<TetrisPieces>();
        _piecesList.Add(piecess);
        return piecess;
    }

    /// <summary>
    /// Takes a block from the pool, parents it (default TetrisParent), scales it to
    /// Settings.BlockSize and adds TetrisBlock when the pooled object lacks it. Each block gets a
    /// new Index within the game and is registered in _blocks.
    /// </summary>
    public TetrisBlock CreateBlock(Transform parent = null)
    {
        //创建方块
        GameObject blockObj = BattleSingletonControlBase<BattlePoolManager>.getInstance().SpawnGameObject(PoolEnum.Block);
        if (parent == null)
        {
            parent = TetrisParent;
        }

        blockObj.transform.SetParent(parent);
        blockObj.transform.localScale = Vector3.one * Settings.BlockSize;
        var block = blockObj.GetComponent<TetrisBlock>();
        if (block == null)
        {
            block = blockObj.AddComponent<TetrisBlock>();
        }

        block.Index = _blockIndex++;
        blockObj.name = $"block_{block.Index}";
        _blocks.Add(block);
        return block;
    }

    #region Touch Event Handle

    private void OnTouchBegin(Vector2 touchedPos, Vector2 deltaPos)
    {
        _touchStartTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Outside Running, a drag only pans the camera: in Building after game over while Page_Battle
    /// is the current page. A 250-pixel upward move lowers the camera by 2.5 units, held between
    /// the origin y and the highest block's y.
    /// </summary>
    private void OnTouchMoved(Vector2 touchedPos, Vector2 deltaPos)
    {
        if (BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            if (BattleType == EBattleType.Building)
            {
                if (BattleStatus == EBattleStatus.BattleStatus_GameOver)
                {
                    if (SingletonBehaviour<UIController>.instance.GetCurrentUIManager() is Page_Battle battle)
                    {
                        //battleEnd上滑 查看方块崩解
                        Vector3 cameraPos = _battleCamera.transform.position;
                        float tempY = cameraPos.y - deltaPos.y / 100;
                        if (tempY < _battleCameraOriginPos.y)
                        {
                            tempY = _battleCameraOriginPos.y;
                        }
                        else if (tempY > HighestBlock.transform.position.y)
                        {
                            tempY = HighestBlock.transform.position.y;
                        }
                        _battleCamera.transform.position = new Vector3(cameraPos.x, tempY, cameraPos.z);
                    }
                }
            }
            return;
        }

        if (CurrentTetrisPieces == null)
        {
            return;
        }
        if (!CurrentTetrisPieces.CanHandle())
        {
            return;
        }

        if (CurrentTetrisPieces.GetRigidbody() == null)
        {
            return;
        }

        // A touch held 0.15 s or longer counts as a hold, so lifting it won't rotate or speed up.
        if (Time.realtimeSinceStartup - _touchStartTime >= 0.15f)
        {
            _canClick = false;
        }

        if (!Util.CheckFloatEquals(deltaPos.x, 0) || !Util.CheckFloatEquals(deltaPos.y, 0))
        {
            // Normal and Building steer sideways at one unit per 100 pixels: a 50-pixel move
            // targets 0.5 units to the right. Auto pieces aren't steered.
            if (BattleType == EBattleType.Normal || BattleType == EBattleType.Building)
            {
                Vector2 startPos = CurrentTetrisPieces.transform.position;
                var endPos = new Vector2(startPos.x + deltaPos.x / 100f, startPos.y);
                _touchMoveTargetPos = endPos;
                CurrentTetrisPieces.Move2ThePosition(_touchMoveTargetPos);
                // In Normal, a single move event of 100 pixels or more vertically also speeds the
                // piece up.
                if (BattleType == EBattleType.Normal && Mathf.Abs(deltaPos.y) >= 100)
                {
                    CurrentTetrisPieces.SpeedUp();
                }
            }
            
            // Any real movement turns the gesture into a drag, so the later tap won't act.
            if (Mathf.Abs(deltaPos.y) >= 0.0001f || Mathf.Abs(deltaPos.x) >= 0.0001f)
            {
                _canClick = false;
            }
        }
    }

    private void OnTouchEnded(Vector2 touchedPos, Vector2 deltaPos)
    {
        // Re-armed before the checks, so the next tap can act even when this touch is ignored.
        _canClick = true;
        if (BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            return;
        }
        if (CurrentTetrisPieces == null)
        {
            return;
        }
        if (!CurrentTetrisPieces.CanHandle())
        {
            return;
        }

        if (CurrentTetrisPieces.GetRigidbody() == null)
        {
            return;
        }

        CurrentTetrisPieces.MoveEnd();
    }

    /// <summary>
    /// A tap rotates the piece in Normal and Building and speeds it up in Auto; it's ignored after
    /// a drag or hold.
    /// </summary>
    public void OnScreenClick()
    {
        if (BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            return;
        }

        if (CurrentTetrisPieces != null)
        {
            if (_canClick)
            {
                if (BattleType == EBattleType.Normal ||
                    BattleType == EBattleType.Building)
                {
                    CurrentTetrisPieces.Rotate();
                }
                else if (BattleType == EBattleType.Auto)
                {
                    CurrentTetrisPieces.SpeedUp();
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Runs every LateUpdate and once after restoring. Blocks in a piece that hasn't collided are
    /// skipped, so only settled or single blocks count toward height and the dead line.
    /// </summary>
    private void DetectAllBlocks()
    {
        if (_blocks == null || _blocks.Count <= 0)
        {
            return;
        }

        if (BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            return;
        }

        MaxOverDeadLineDuration = 0;

        foreach (var item in _blocks)
        {
            if (item.ParentPieces != null)
            {
                if (!item.ParentPieces.IsCollided)
                {
                    continue;
                }
            }

            if (HighestBlock == null || item.transform.position.y > HighestBlock.transform.position.y)
            {
                HighestBlock = item;
            }

            if (BattleType == EBattleType.Normal || BattleType == EBattleType.Auto)
            {
                // Dead-line clock for Normal and Auto: with DeadTime 3, a block that crosses at t
                // = 10 triggers on the first scan at t ≥ 13. Dropping back below removes its
                // entry, so a later crossing starts from zero.
                if (item.transform.position.y >= this.UIData.DeadLinePos.y)
                {
                    bool hasValue = _overLineBlocks.TryGetValue(item.Index, out TetrisBlock tempBlock);
                    if (!hasValue)
                    {
                        _overLineBlocks.Add(item.Index, item);
                        item.OverLineTime = Time.time;
                    }
                    else
                    {
                        float dur = Time.time - item.OverLineTime;
                        if (dur >= Settings.DeadTime)
                        {
                            LogUtil.Log($"达到死亡时间,block = {item.name},pos = {item.transform.position},deadPos = {this.UIData.DeadLinePos},duration = {dur},deadTime = {Settings.DeadTime},RebornTimes = {RebornTimes}");
                            // Speed-up ends before the pause or game over, so the end page isn't
                            // shown at triple speed.
                            if (MultiplyLeftTime > 0)
                            {
                                StopMultiplicityState();
                            }

                            // First death: timers stop and the game pauses behind
                            // Page_BattleFirstEnd; Reborn restarts saving and turns.
                            if (RebornTimes <= 0)
                            {
                                StopAllTimer();
                                PauseGame();
                                SingletonBehaviour<UIController>.instance.ShowWindow("Page_BattleFirstEnd");
                            }
                            else
                            {
                                GameOver();
                            }

                            // Returns after the first trigger, so at most one end event happens
                            // per scan.
                            return;
                        }

                        if (dur > MaxOverDeadLineDuration)
                        {
                            MaxOverDeadLineDuration = dur;
                        }
                    }
                }
                else
                {
                    _overLineBlocks.Remove(item.Index);
                }
            }
        }
    }

    /// <summary>
    /// Runs after Update, so the dead-line scan and camera see this frame's positions.
    /// </summary>
    private void OnLateUpdate()
    {
        DetectAllBlocks();
        DoFollowCheck();
    }

    private void DoFollowCheck()
    {
        if (BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            return;
        }

        // Only Building's camera follows the stack.
        if (BattleType != EBattleType.Building)
        {
            return;
        }
        if (HighestBlock == null) return;
        if (_battleCamera == null) return;


        // The target is the highest block's y, never below the origin, at x 0 and z -10;
        // SmoothDamp with 0.05 s eases toward it.
        float tempY = HighestBlock.transform.position.y;
        if (tempY < _battleCameraOriginPos.y)
        {
            tempY = _battleCameraOriginPos.y;
        }
        Vector3 destCameraPos = new Vector3(0,tempY,-10);
        float smoothTime = 0.05f;
        _battleCamera.transform.position = Vector3.SmoothDamp(_battleCamera.transform.position, destCameraPos, ref _battleCameraVelocity, smoothTime);
    }

    public void AddScore(int value)
    {
        Score += value;
        MessageDispatcher.SendMessage(DispatcherName.SCORE_ADD);
    }

    /// <summary>
    /// Also drops the block's dead-line entry, so a removed block can't end the game.
    /// </summary>
    public void RemoveBlock(TetrisBlock item)
    {
        _blocks.Remove(item);
        if (_overLineBlocks.ContainsKey(item.Index))
        {
            _overLineBlocks.Remove(item.Index);
        }
    }

    public void RemovePieces(TetrisPieces item)
    {
        LogUtil.Log($"RemovePieces!!! {item.name}");
        _piecesList.Remove(item);
    }

    /// <summary>
    /// Returns the configs around Score as (reached, next). With configs scoring 100, 500 and 1000:
    /// Score 600 gives (500, 1000), Score 50 gives (null, 100), and Score 1000 or more gives (1000,
    /// null).
    /// </summary>
    public Tuple<ConfigScore, ConfigScore> GetScoreDuration()
    {
        int count = _sortedConfigs.Count;
        if (Score >= _maxScoreConfig.Score)
        {
            return new Tuple<ConfigScore, ConfigScore>(_maxScoreConfig, null);
        }

        ConfigScore minConfig = null;
        ConfigScore maxConfig = null;
        for (int i = 0; i < count; i++)
        {
            var item = _sortedConfigs[i];
            if (Score >= item.Score)
            {
                minConfig = item;
            }
            else
            {
                maxConfig = item;
                break;
            }
        }

        return new Tuple<ConfigScore, ConfigScore>(minConfig, maxConfig);
    }

    /// <summary>
    /// Arms the save timer; the first save comes one second later.
    /// </summary>
    private void StartSaveBlockDatas()
    {
        _canSaveBlocksArchive = true;
        _saveBlocksArchiveTimer = 0;
    }

    /// <summary>
    /// Snapshots every block. A piece's block stores its parent's transform, type, velocity and
    /// flags, repeated per block, plus its ChildIndex; a single block stores its own transform and
    /// velocity. Written to the mode's slot only while Running.
    /// </summary>
    private void SaveBlockDatas()
    {
        if (BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            return;
        }

        BattleArchieve data = new BattleArchieve();
        data.NewScore = Score;
        data.PiecesIndex = _piecesIndex;
        data.BlockIndex = _blockIndex;
        data.BuildingPiecesIndex = BuildingPiecesIndex;
        List<BlockData> list = new List<BlockData>();
        foreach (var item in _blocks)
        {
            var blockData = new BlockData();
            var parentPieces = item.ParentPieces;
            if (parentPieces != null)
            {
                blockData.Pieces = new PiecesData();
                blockData.Pieces.PiecesIndex = parentPieces.Index;
                blockData.Pieces.TetrisType = parentPieces.TetrisType;
                blockData.Pieces.ParentLocalPosition = parentPieces.transform.localPosition;
                blockData.Pieces.ParentLocalEulerAngles = parentPieces.transform.localEulerAngles;
                blockData.Pieces.ParentLocalScale = parentPieces.transform.localScale;
                blockData.Pieces.IsCollided = parentPieces.IsCollided;
                blockData.Pieces.Velocity = parentPieces.GetRigidbody().velocity;
                blockData.Pieces.IsNext = parentPieces.IsNextPieces;
                blockData.ChildIndex = item.ChildIndex;
            }
            else
            {
                blockData.LocalPosition = item.transform.localPosition;
                blockData.LocalEulerAngles = item.transform.localEulerAngles;
                blockData.LocalScale = item.transform.localScale;
                blockData.Velocity = item.GetRigidbody().velocity;
            }

            blockData.Number = item.Number;
            list.Add(blockData);
        }

        data.Datas = list;
        // The first save gives 1, and each later one adds 1, continuing from a restored archive.
        data.GameTime = ArchieveData == null ? 1 : ArchieveData.GameTime + 1;
        data.RebornTimes = RebornTimes;
        ArchieveData = data;
        DoPatternMaxInfoChangeCheck();
        string jsonData = JsonHelper.SerializeObject(data);
        if (BattleType == EBattleType.Normal)
        {
            MemoryHelper.SetNormalArchieve(jsonData);
        }
        else if (BattleType == EBattleType.Auto)
        {
            MemoryHelper.SetAutoArchieve(jsonData);
        }
        else if (BattleType == EBattleType.Building)//建造模式
        {
            if (MaxBuildingPiecesCount == 20)
            {
                MemoryHelper.SetBuilding20Archieve(jsonData);
            }
            else if (MaxBuildingPiecesCount == 50)
            {
                MemoryHelper.SetBuilding50Archieve(jsonData);
            }
            else if (MaxBuildingPiecesCount == 200)
            {
                MemoryHelper.SetBuilding200Archieve(jsonData);
            }
            else if (MaxBuildingPiecesCount == 1000)
            {
                MemoryHelper.SetBuilding1000Archieve(jsonData);
            }
        }
    }

    /// <summary>
    /// Each call explodes the lowest block numbered 8 or less that isn't in the preview, then calls
    /// itself 0.2 s later, until no block matches and onComplete runs; five matching blocks take
    /// about a second. The recursion ends only when ExplodeSelf takes the block out of _blocks or
    /// changes it so it no longer matches.
    /// </summary>
    public void Explode1248(Action onComplete, bool destroyPieces)
    {
        // The preview is held out so the loop leaves it alone, then put back. The loop ends only
        // once ManuallyDestroy removes each piece, and its blocks become single blocks.
        if (destroyPieces)
        {
            //最后一轮俄罗斯方块需要先移除，不然会导致方块生成跑不出来的问题
            if (_nextTetrisPieces != null)
            {
                _piecesList.Remove(_nextTetrisPieces);
            }

            while (_piecesList.Count > 0)
            {
                var piece = _piecesList[0];
                piece.ManuallyDestroy();
                foreach (var block in piece.TetrisBlocks)
                {
                    block.SetAsSingle();
                }
            }

            if (_nextTetrisPieces != null)
            {
                _piecesList.Add(_nextTetrisPieces);
            }
        }

        // Lowest first, by local y under the parent.
        var tempBlock = _blocks.FindAll((item) => { return item.Number <= 8 && (item.ParentPieces == null || (item.ParentPieces != null && !item.ParentPieces.IsNextPieces)); })
                               .OrderBy(item => item.transform.localPosition.y)
                               .FirstOrDefault();
        if (tempBlock != null)
        {
            tempBlock.ExplodeSelf();
            DOVirtual.DelayedCall(0.2f, () => { Explode1248(onComplete, false); });
        }
        else
        {
            LogUtil.Log($"完全爆炸结束!!!");
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// Called by GameOver to halt every piece and block.
    /// </summary>
    public void ForceStopAllBlock()
    {
        foreach (var item  in _piecesList)
        {
            item.ForceStop();
        }
        foreach (var item in _blocks)
        {
            item.ForceStop();
        }
    }

    /// <summary>
    /// Returns int.MinValue when no blocks exist.
    /// </summary>
    public int GetMaxNumber()
    {
        int maxNum = Int32.MinValue;
        foreach (var item in _blocks)
        {
            if (item.Number > maxNum)
            {
                maxNum = item.Number;
            }
        }

        return maxNum;
    }

    /// <summary>
    /// Truncates toward zero: y 12.9 gives 12, y -0.5 gives 0; no highest block gives 0.
    /// </summary>
    public int GetMaxHight()
    {
        if (HighestBlock == null) return 0;
        float hight = HighestBlock.transform.position.y;
        return (int)hight;
    }

    public void PlayMergeSound()
    {
        int count = _mergeSounds.Length;
        int rIndex = UnityEngine.Random.Range(0, count);
        string soundName = _mergeSounds[rIndex];
        SingletonBehaviour<AudioManager>.instance.PlayAudio(soundName, -1f, false);
    }

    /// <summary>
    /// Triple speed for 480 countdown steps; the countdown uses unscaled time, so that is 480 real
    /// seconds.
    /// </summary>
    public void StartMultiplicityState()
    {
        ChangeTimeScale(3);
        _canMultiply = true;
        _multiplyTimer = 0;
        MultiplyLeftTime = 480;
    }

    /// <summary>
    /// Keeps MultiplyLeftTime and the partial second, unlike StartMultiplicityState.
    /// </summary>
    private void ContinueMultiplicityState()
    {
        ChangeTimeScale(3);
        _canMultiply = true;
    }

    public void StopMultiplicityState()
    {
        ChangeTimeScale(1);
        _canMultiply = false;
        _multiplyTimer = 0;
        MultiplyLeftTime = 0;
    }

    private void Update()
    {
        DetectAllTimer();
    }

    /// <summary>
    /// Only while Running, so pause, explosions and game over freeze all three timers.
    /// </summary>
    private void DetectAllTimer()
    {
        if (BattleStatus != EBattleStatus.BattleStatus_Running)
        {
            return;
        }

        if (_canSaveBlocksArchive)
        {
            _saveBlocksArchiveTimer += Time.unscaledDeltaTime;
            if (_saveBlocksArchiveTimer >= 1)
            {
                _saveBlocksArchiveTimer = 0;
                SaveBlockDatas();
            }
        }

        if (_canStartTurn)
        {
            _startTurnTimer += Time.deltaTime;
            if (_startTurnTimer >= Settings.StartTurnInterval)
            {
                _startTurnTimer = 0;
                _canStartTurn = false;
                StartTurnImmediately();
            }
        }

        if (_canMultiply)
        {
            _multiplyTimer += Time.unscaledDeltaTime;
            if (_multiplyTimer >= 1)
            {
                _multiplyTimer = 0;
                //触发计时结束
                MultiplyLeftTime--;
                if (MultiplyLeftTime <= 0)
                {
                    StopMultiplicityState();
                }
            }
        }
    }

    /// <summary>
    /// Disarms all timers but leaves MultiplyLeftTime alone, so UnpauseGame can resume the
    /// remaining speed-up.
    /// </summary>
    private void StopAllTimer()
    {
        _canSaveBlocksArchive = false;
        _saveBlocksArchiveTimer = 0;
        _canStartTurn = false;
        _startTurnTimer = 0;
        _canMultiply = false;
        _multiplyTimer = 0;
    }
}
