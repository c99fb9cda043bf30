/// <summary>
/// Message contract: string Type, Sender and Recipient, Data or Datas payload, sent/handled flags,
/// plus Clear.
/// </summary>
public interface IMessage
{
    string Type { get; set; }

    object Sender { get; set; }

    object Recipient { get; set; }

    object Data { get; set; }

    object[] Datas { get; set; }

    bool IsSent { get; set; }

    bool IsHandled { get; set; }

    void Clear();
}
