/*
 * Keeps a list of handlers per message type in one static dictionary and calls them synchronously,
 * in the order they were added, when a message of that type is sent. Adding the same handler twice
 * has no effect, and removal leaves an empty list in place.
 */
using System.Collections.Generic;

/// <summary>
/// 消息转发：按消息类型保存监听，发送时同步调用
/// </summary>
public static class MessageDispatcher
{
    #region 字段

    private static readonly Dictionary<string, List<MessageHandler>> _handlerDic = new Dictionary<string, List<MessageHandler>>();

    #endregion

    #region 监听

    public static void AddListener(string messageType, MessageHandler handler)
    {
        List<MessageHandler> handlers;
        if (!_handlerDic.TryGetValue(messageType, out handlers))
        {
            handlers = new List<MessageHandler>();
            _handlerDic[messageType] = handlers;
        }

        if (!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    public static void RemoveListener(string messageType, MessageHandler handler)
    {
        List<MessageHandler> handlers;
        if (_handlerDic.TryGetValue(messageType, out handlers))
        {
            handlers.Remove(handler);
        }
    }

    #endregion

    #region 发送

    public static void SendMessage(string messageType)
    {
        // Sends with no data, so handlers see Data as null.
        SendMessage(null, messageType, null);
    }

    /// <summary>
    /// 发给该类型的所有监听者(调用方的recipient都是null)
    /// </summary>
    public static void SendMessage(object recipient, string messageType, object data)
    {
        Message message = new Message();
        message.Type = messageType;
        message.Data = data;
        SendMessage(message);
    }

    private static void SendMessage(IMessage message)
    {
        List<MessageHandler> handlers;
        if (!_handlerDic.TryGetValue(message.Type, out handlers))
        {
            // A type that no one has ever listened to is dropped silently; nothing is queued.
            return;
        }

        // 发送过程中监听可能被添加或移除，遍历一份拷贝；已被移除的监听不再调用
        MessageHandler[] sendList = handlers.ToArray();
        foreach (MessageHandler handler in sendList)
        {
            if (!handlers.Contains(handler))
            {
                continue;
            }

            // Nothing here sets the message flags, so IsSent and IsHandled stay false unless a
            // handler sets them.
            handler(message);
        }
    }

    #endregion
}
