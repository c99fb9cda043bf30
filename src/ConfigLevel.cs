/// <summary>
/// 关卡配置表(ConfigLevel)的一行，键为关卡Id
/// </summary>
public class ConfigLevel
{
    public string Id;
}
