/// <summary>
/// Handler signature taking one IMessage, named Message, and returning nothing.
/// </summary>
public delegate void MessageHandler(IMessage Message);
