/// <summary>
/// 全局配置表(ConfigGlobal)的一行：键和字符串值
/// </summary>
public class ConfigGlobal
{
    public string Key;

    public string Value;
}
