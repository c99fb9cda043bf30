public enum EWindowType
{
    //基础窗口
    Normal = 1000,

    //弹出窗口
    Popup = 2000,

    //预警窗口
    Tips = 3000,

    //加载窗口
    Loading = 4000,

    //断网窗口
    Internet = 5000,

    // 金手指
    GoldenFinger = 6000,
}
