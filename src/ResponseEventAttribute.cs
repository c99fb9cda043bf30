/*
 * Tags a class with the integer proto id it handles; AllowMultiple is false, so a class can carry
 * only one such tag.
 */
using System;

/// <summary>
/// 接收的消息处理程序类
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
public class ResponseEventAttribute : Attribute
{
    //本模块proto基础标记，所有应答proto协议必须拥有此标记
    public int ProtoId;

    /// <summary>
    /// 接收的消息处理程序类
    /// </summary>
    /// <param name="protoId">该消息处理程序处理的proto的标记ID</param>
    public ResponseEventAttribute(int protoId)
    {
        this.ProtoId = protoId;
    }
}
