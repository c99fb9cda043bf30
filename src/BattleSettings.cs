/// <summary>
/// Plain tuning data with no logic: four weights, block size and its change, gravity, explosion
/// force and radius for drops and merges, a stabilising gravity, an optional constant speed, the
/// start turn interval and the dead time.
/// </summary>
public class BattleSettings
{
    public float Weight_1;
    public float Weight_2;
    public float Weight_4;
    public float Weight_8;

    public float BlockSize;
    public float BlockSizeChange;
    public float Gravity_Drop;

    /// <summary>
    /// 下落时的爆炸力
    /// </summary>
    public float Explosion_Drop;
    public float ExplosionRadius_Drop;
    /// <summary>
    /// 合体时的爆炸力
    /// </summary>
    public float Explosion_Merge;
    public float ExplosionRadius_Merge;
    /// <summary>
    /// 周围内的都合起来时的重力（放制溜走）
    /// </summary>
    public float Gravity_Stable;

    public bool IsConstantSpeed;
    public float ConstantSpeed;

    public float StartTurnInterval;

    public float DeadTime;
}
