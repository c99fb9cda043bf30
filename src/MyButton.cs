using UnityEngine.UI;

/// <summary>
/// 项目统一使用的按钮，点击事件为onClick
/// </summary>
public class MyButton : Button
{
}
