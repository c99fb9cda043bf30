/// <summary>
/// Implements IBattleControl explicitly, forwarding GameOver and Release to empty protected virtual
/// hooks for subclasses to override.
/// </summary>
public abstract class BattleControlBase : IBattleControl
{

    void IBattleControl.GameOver()
    {
        this.OnGameOver();
    }

    protected virtual void OnGameOver()
    {

    }

    void IBattleControl.Release()
    {
        this.OnRelease();
    }

    protected virtual void OnRelease()
    {

    }
}
