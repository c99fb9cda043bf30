public enum EBattleStatus
{
    /// <summary> 战斗未开始 </summary>
    BattleStatus_None = 0,

    /// <summary> 可视方块检查(取消或消除后，都要进行) </summary>
    BattleStatus_Explosion1248 = 1,

    /// <summary> 游戏进行中（此状态，玩家可以移动方块） </summary>
    BattleStatus_Running = 2,

    /// <summary> 游戏暂停中 </summary>
    BattleStatus_Pause = 3,

    /// <summary> 游戏结束 </summary>
    BattleStatus_GameOver = 4,
}
