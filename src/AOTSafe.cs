/*
 * Iterates any collection through its non-generic IEnumerator, casting each element to T before
 * handing it to the callback.
 */
using System;
using System.Collections;

/// <summary>
/// AOT(IL2CPP)下安全的遍历，不用泛型结构体枚举器
/// </summary>
public static class AOTSafe
{
    public static void Foreach<T>(IEnumerable enumerable, Action<T> action)
    {
        IEnumerator enumerator = enumerable.GetEnumerator();
        while (enumerator.MoveNext())
        {
            action((T) enumerator.Current);
        }
    }
}
