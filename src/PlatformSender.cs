/// <summary>
/// 调用平台(SDK)方法的基类
/// </summary>
public abstract class PlatformSender
{
    //调用当前Activity的方法
    public abstract T DefaultCallMethod<T>(string methodName, params object[] args);

    /// <summary>
    /// Overload for calls whose result is not needed; the generic version above returns it as T.
    /// </summary>
    public abstract void DefaultCallMethod(string methodName, params object[] args);

    //调用指定类的方法
    public abstract T CallMethod<T>(string classPath, string methodName, params object[] args);

    /// <summary>
    /// Same call on the given class, without a result.
    /// </summary>
    public abstract void CallMethod(string classPath, string methodName, params object[] args);

    //调用指定类的静态方法
    public abstract void CallStaticMethod(string classPath, string methodName, params object[] args);

    /// <summary>
    /// Generic form of the static call, which returns the static method's result as T.
    /// </summary>
    public abstract T CallStaticMethod<T>(string classPath, string methodName, params object[] args);

    //系统版本
    public abstract string GetSystemVersion();
}
