/*
 * Per-type singleton base: CreateInstance builds T through its parameterless constructor on the
 * first call and returns that same object afterwards, while getInstance returns null until then.
 * OnRelease is sealed here; it runs the subclass DoRelease and then clears the instance, so the
 * next CreateInstance starts fresh.
 */
using System;

public interface IBattleSingletonControl
{

}

public abstract class BattleSingletonControlBase<T> : BattleControlBase, IBattleSingletonControl where T : BattleSingletonControlBase<T>
{
    private static T _instance;

    public static T getInstance()
    {
        return _instance;
    }

    public static T CreateInstance()
    {
        if (_instance == null)
        {
            _instance = Activator.CreateInstance(typeof(T)) as T;
            LogUtil.Log(string.Format("CreateInstance_1!!!{0}", _instance));
        }

        LogUtil.Log(string.Format("CreateInstance_2!!!{0}", _instance));

        return _instance;
    }

    protected sealed override void OnRelease()
    {
        this.DoRelease();
        LogUtil.Log(string.Format("OnRelease!!!{0}", _instance));
        //释放单例资源
        _instance = null;
    }

    protected virtual void DoRelease()
    {

    }

    protected BattleSingletonControlBase()
    {
    }
}
