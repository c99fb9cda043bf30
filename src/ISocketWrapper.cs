/// <summary>
/// Contract with one method that blocks or unblocks message receiving.
/// </summary>
public interface ISocketWrapper
{
    void BlockReceiveMsg(bool isTrue);
}
