using System;

/// <summary>
/// ResourceManager初始化完成后由GameManager自动创建的类
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class AutoCreateAfterResourcesInitAttribute : Attribute
{
}
