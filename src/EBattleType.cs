/// <summary>
/// 战斗类型
/// </summary>
public enum EBattleType
{
    /// <summary> 普通 </summary>
    Normal,

    /// <summary> 自动 </summary>
    Auto,

    /// <summary> 建筑 </summary>
    Building,
}
