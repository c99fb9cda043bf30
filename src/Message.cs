/// <summary>
/// MessageDispatcher发送的消息
/// </summary>
public class Message : IMessage
{
    //消息类型
    public string Type { get; set; }

    //发送者
    public object Sender { get; set; }

    //接收者，为null时发给所有监听者
    public object Recipient { get; set; }

    //数据
    public object Data { get; set; }

    /// <summary>
    /// Extra data slot; the dispatcher's send methods never set it.
    /// </summary>
    public object[] Datas { get; set; }

    //是否已发送
    public bool IsSent { get; set; }

    //是否有监听者处理过
    public bool IsHandled { get; set; }

    /// <summary>
    /// Clearing returns the message to the state of a new one, so it can be reused for another
    /// send.
    /// </summary>
    public void Clear()
    {
        Type = null;
        Sender = null;
        Recipient = null;
        Data = null;
        Datas = null;
        IsSent = false;
        IsHandled = false;
    }
}
