/*
 * Small helpers for Unity objects: removing all children, changing only the alpha of a UI graphic
 * or sprite, and running an action over any sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 扩展方法
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// 删除所有子物体（立即脱离父物体，帧末销毁）
    /// </summary>
    public static void DestroyAllChild(this Transform trans)
    {
        // Children are collected first, so destroying them doesn't change childCount while the
        // loop reads it.
        List<GameObject> children = new List<GameObject>();
        for (int i = 0; i < trans.childCount; i++)
        {
            children.Add(trans.GetChild(i).gameObject);
        }

        Util.DestroyGameObject(children);
    }

    /// <summary>
    /// 设置UI透明度
    /// </summary>
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        // Color is a struct, so the copy is edited and written back; setting the alpha on
        // graphic.color directly wouldn't compile.
        color.a = alpha;
        graphic.color = color;
    }

    /// <summary>
    /// 设置2D图片透明度
    /// </summary>
    public static void SetAlpha(this SpriteRenderer spriteRenderer, float alpha)
    {
        Color color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (T item in source)
        {
            action(item);
        }
    }
}
