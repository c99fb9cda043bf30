/// <summary>
/// 自动弹窗类型枚举
/// </summary>
public enum EAutoPopupWindow
{
    None, //无

    LoginResult, //登录
    ArchiveConflictWindow, //归档冲突
    AnnouncementWindow, //公告
    DailySign, //签到
    GradeWindow, //评级
    ActivityWindow, //活动
    OnSaleWindow, //付费
    AuthenticationTipsWindow, //实名认证提示
    RateUs, // 进入关卡过渡时，触发Rate Us弹窗
}
