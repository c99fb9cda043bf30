/*
 * When enabled, scales its object uniformly by GameManager's background scale. If
 * GameManager.instance is not ready yet, a coroutine checks once per frame until it is, then
 * applies the same scale.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 全屏背景
/// </summary>
public class FullScreen : MonoBehaviour
{
    void OnEnable()
    {
        if (GameManager.instance)
        {
            SetFullScreen();
        }
        else
        {
            StartCoroutine(SetFullScreenAsync());
        }
    }

    void SetFullScreen()
    {
        this.transform.localScale = Vector3.one * GameManager.instance.GetBgScale();
    }

    IEnumerator SetFullScreenAsync()
    {
        while (!GameManager.instance)
        {
            yield return null;
        }
        this.transform.localScale = Vector3.one * GameManager.instance.GetBgScale();
    }
}
