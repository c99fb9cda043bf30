/// <summary>
/// Contract for battle control objects with two members, GameOver and Release.
/// </summary>
public interface IBattleControl
{
    void GameOver();
    void Release();
}
