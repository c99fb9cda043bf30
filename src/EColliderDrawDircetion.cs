/// <summary>
/// 描绘碰撞体的方向
/// </summary>
public enum EColliderDrawDircetion : sbyte
{
    Left,
    Down,
    Right,
    Up,
}
