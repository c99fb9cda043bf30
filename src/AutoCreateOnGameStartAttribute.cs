using System;

/// <summary>
/// 游戏启动时由GameManager自动创建的类
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class AutoCreateOnGameStartAttribute : Attribute
{
}
