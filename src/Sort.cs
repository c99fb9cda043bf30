/*
 * Builds one IComparer from a list of comparison delegates, so a sort can break ties with the next
 * delegate in the order given.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 多条件排序：先按第一个比较方法排，相等时再按下一个
/// </summary>
public class Sort<T> : IComparer<T>
{
    private readonly Func<T, T, int>[] _comparisons;

    public Sort(params Func<T, T, int>[] comparisons)
    {
        _comparisons = comparisons;
    }

    public int Compare(T x, T y)
    {
        foreach (var comparison in _comparisons)
        {
            int result = comparison(x, y);
            if (result != 0)
            {
                return result;
            }
        }

        // Every comparison tied, or none was given, so x and y rank equal.
        return 0;
    }
}
