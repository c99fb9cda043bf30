/*
 * Times named code sections. StartStopwatch creates and starts a stopwatch under a name;
 * StopStopwatch stops it, logs the elapsed milliseconds, returns them and forgets the name.
 * Starting a name that is already running keeps its first start time, and stopping an unknown name
 * returns 0.
 */
using System.Collections.Generic;
using System.Diagnostics;

public static class StopwatchHelper
{
    // 计时器集合
    private static Dictionary<string, Stopwatch> _stopwatchDic = new Dictionary<string, Stopwatch>();

    public static void StartStopwatch(string stopwatchName)
    {
        // 创建Stopwatch实例并启动它
        Stopwatch stopwatch;
        if (!_stopwatchDic.TryGetValue(stopwatchName, out stopwatch))
        {
            stopwatch = Stopwatch.StartNew();
            _stopwatchDic[stopwatchName] = stopwatch;
        }
    }

    public static double StopStopwatch(string stopwatchName)
    {
        Stopwatch stopwatch;
        if (_stopwatchDic.TryGetValue(stopwatchName, out stopwatch))
        {
            // 停止 Stopwatch 计时
            stopwatch.Stop();

            // 获取经过的时间（毫秒）
            double milliseconds = stopwatch.Elapsed.TotalMilliseconds;

            LogUtil.LogWarning($"{stopwatchName}耗费时长:{milliseconds}毫秒");
            // Removing the entry lets the same name be timed again from zero.
            _stopwatchDic.Remove(stopwatchName);
        
            return milliseconds;
        }

        return 0;
    }
    
}
