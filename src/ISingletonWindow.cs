/// <summary>
/// 常驻界面标记，UIController在启动时创建所有实现此接口的界面并隐藏
/// </summary>
public interface ISingletonWindow
{
}
