/*
 * Plain data: the drop start, next-piece and dead-line positions, plus a sorting order.
 */
using UnityEngine;

public class BattleUIData
{
    public Vector3 StartDropPos;
    public Vector3 NextPiecesPos;
    public Vector3 DeadLinePos;
    public int SortingOrder;
}
