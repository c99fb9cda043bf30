/// <summary>
/// 分数配置表(ConfigScore)的一行：等级Id和达到该等级需要的分数
/// </summary>
public class ConfigScore
{
    public int Id;

    public long Score;
}
