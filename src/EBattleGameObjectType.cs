public enum EBattleGameObjectType
{
    None = 0,

    /// <summary> 长条 </summary>
    Tetris_I = 1,

    /// <summary> 正方形 </summary>
    Tetris_O = 2,

    /// <summary> s </summary>
    Tetris_S = 3,

    /// <summary> z </summary>
    Tetris_Z = 4,

    /// <summary> 7形 </summary>
    Tetris_L = 5,

    /// <summary> 7形 镜像 </summary>
    Tetris_J = 6,

    /// <summary> T形 </summary>
    Tetris_T = 7,

    /// <summary> 一个点 </summary>
    Tetris_Block = 8,
}
