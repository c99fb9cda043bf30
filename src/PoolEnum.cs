/// <summary>
/// 战斗对象池的资源id，对应BattlePoolManager中的预设
/// </summary>
public static class PoolEnum
{
    //方块 Tetris_Block
    public const int Block = 8;
}
