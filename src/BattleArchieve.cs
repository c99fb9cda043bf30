/*
 * Snapshot of a battle in progress: score, the current, next and stacked piece indices, revive
 * count, elapsed time and one BlockData per block. Each BlockData ties a block's transform, number
 * and velocity to its piece's parent transform and flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleArchieve
{
    //当前分数
    public int Score;
    //防止服务器的验证数据报错，本地玩家的数据和服务器不一样,用NewScore来存储列表获取的时候最高的分数
    public long NewScore;
    //当前的方块ID
    public int PiecesIndex;
    //下一个方块
    public int BlockIndex;
    //建筑模式堆叠的方块Index
    public int BuildingPiecesIndex;
    //复活次数
    public int RebornTimes;
    //游戏时间,客户端禁用
    public int GameTime = -1;

    public List<BlockData> Datas;

    public BattleArchieve()
    {
        // Datas starts as an empty list, so callers can add blocks without a null check.
        Datas = new List<BlockData>();
    }
    /// <summary>
    /// This mutates NewScore: with Score 300 and NewScore 250 it sets and returns 300.
    /// </summary>
    public long GetBiggerScore()
    {
        if (NewScore < Score)
        {
            NewScore = Score;
        }
        return NewScore;
    }
}

public class BlockData
{
    //方块块数据
    public PiecesData Pieces;
    public Vector3 LocalPosition;
    public Vector3 LocalEulerAngles;
    public Vector3 LocalScale;

    public int Number;
    public int ChildIndex;
    public Vector2 Velocity;
}

public class PiecesData
{
    public EBattleGameObjectType TetrisType;
    public int PiecesIndex;
    public Vector3 ParentLocalPosition;
    public Vector3 ParentLocalEulerAngles;
    public Vector3 ParentLocalScale;
    public bool IsNext;
    public bool IsCollided;

    public Vector2 Velocity;
}
