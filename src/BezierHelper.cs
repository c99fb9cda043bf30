/*
 * Moves a Transform from a start point to an end point along a Bézier curve whose inner control
 * points are jittered at random. RandomBezier spaces control points evenly on the straight segment
 * and offsets each one. It then tweens a float t from 0 to 1 with DOTween, and each update places
 * the target at the curve point for t, computed recursively by GetBezierPoint. It returns the
 * random control points.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

public static class BezierHelper
{
    /// <summary>
    /// 贝塞尔曲线生成器
    /// </summary>
    /// <param name="target">目标物体</param>
    /// <param name="pointStart">起点</param>
    /// <param name="pointEnd">终点</param>
    /// <param name="time">曲线耗时</param>
    /// <param name="randomCount">中间随机点个数，越多曲线越曲折</param>
    /// <param name="easeType">运动曲线类型</param>
    /// <param name="onComplete">动画执行完毕后回调</param>
    /// <param name="rangeFactor">随机点幅度，越大曲线越曲折</param>
    /// <returns>随机点列表</returns>
    public static List<Vector3> RandomBezier(Transform target, Vector3 pointStart, Vector3 pointEnd, float time = 1f, int randomCount = 2, Ease easeType = Ease.InOutQuart, Action onComplete = null, float rangeFactor = 300f)
    {
        // The control polygon is the start point, randomCount random points and the end point, so
        // the curve has degree randomCount+1.
        List<Vector3> targetPosList = new List<Vector3>() { pointStart };
        List<Vector3> randPointList = new List<Vector3>();
        Vector3 deltaPos = pointEnd - pointStart;
        // Only the axis with the smaller travel is jittered, and z always is. Example: (0,0,0) to
        // (900,100,0) with randomCount 2 gives base points (300,33.3,0) and (600,66.7,0); x is
        // kept, while y and z are drawn within ±rangeFactor.
        bool xIsMax = Mathf.Abs(deltaPos.x) > Mathf.Abs(deltaPos.y);
        Vector3 avgDeltaPos = deltaPos / (randomCount + 1);
        for (int i = 1; i <= randomCount; i++)
        {
            Vector3 singlePos = pointStart + (i * avgDeltaPos);
            float x = xIsMax ? singlePos.x : UnityEngine.Random.Range(singlePos.x - rangeFactor ,singlePos.x + rangeFactor);
			float y = !xIsMax ? singlePos.y : UnityEngine.Random.Range(singlePos.y - rangeFactor ,singlePos.y + rangeFactor);
			float z = UnityEngine.Random.Range(singlePos.z - rangeFactor,singlePos.z + rangeFactor);
            Debug.Log(string.Format("({0},{1},{2})",x,y,z));
            targetPosList.Add(new Vector3(x, y, z)) ;
            randPointList.Add (new Vector3(x, y, z));
        }
        targetPosList.Add(pointEnd);
        //二阶bezier曲线
        float t = 0;
        // The easing shapes how fast t advances, not the path itself; time is the tween duration.
        Tween tween = DOTween.To(()=> t,x=>t = x,1f,time).SetEase(easeType);
        tween.onUpdate = delegate() {
            target.transform.position = GetBezierPoint(t, targetPosList);
        };
        tween.onComplete = delegate {
            if (onComplete != null) {
                onComplete();
            }
        };
        return randPointList;
    }

    //二维及更多维度bezier公式
    public static Vector3 GetBezierPoint(float t, List<Vector3> p)
    {
        // One point is its own curve point; an empty list throws at p[0].
        if (p.Count < 2) {
            return p[0];
        }
        List<Vector3> newList = new List<Vector3>();
        //根据传入的点找到比该点少一个维度的新点
        for (int i = 0; i < p.Count - 1; i++)
        {
            // Each pass interpolates neighbouring points and removes one point. Example at t=0.5:
            // (0,0),(10,0),(10,10) becomes (5,0),(10,5), then (7.5,2.5).
            Vector3 newV3 = (1 - t) * p[i] + t * p[i + 1];
            newList.Add(newV3);
        }
        //再对新点和更新后的点数组递归求值
        return GetBezierPoint(t, newList);
    }

    //二维及更多维度bezier公式(参数Transform)
    public static Vector3 GetBezierPoint(float t, List<Transform> p)
    {
        if (p.Count < 2) {
            return p[0].position;
        }
        // Takes a snapshot of the transforms' current positions, so later moves don't affect this
        // evaluation.
        List<Vector3> targetPosList = new List<Vector3>() ;
        for (int i = 0; i < p.Count; i++)
        {
            targetPosList.Add(p[i].position) ;
            }

        return GetBezierPoint(t, targetPosList);
        }

    }
