public enum TimeFormat
{
    SS, // .. 秒
    MM_SS, // .. 分 : 秒
    HH_MM_SS, // .. 时 : 分 : 秒
    DD_HH_MM_SS, // .. 天 : 时 : 分 : 秒
    DD_HH_MM, // .. 天 : 时 : 分
    DD_HH, // .. 天 : 时
    DD, // .. 天
    HH_MM, // .. 时 : 分
}
