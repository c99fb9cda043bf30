/// <summary>
/// Three scene kinds, Launch, City and Battle; Launch is default.
/// </summary>
public enum ESceneType
{
    Launch,
    City,
    Battle,
}
