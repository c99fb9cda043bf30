/*
 * Converts between local DateTime values and whole-second timestamps, compares times by calendar
 * day, and formats second counts as padded, colon-separated strings. Timestamps count from the
 * 1970 epoch converted into the local zone, and they pair with DateTime.Now. ConvertTimeToString
 * splits a count into units with CaculateTime according to the TimeFormat and renders each unit
 * with GenerateTimeWords. It can blank leading zero units, then joins the pieces the format
 * selects.
 */
using System;

public static class TimeHelper
{
    public static DateTime Now => DateTime.Now;
    /// <summary>
    /// 当前时间戳
    /// </summary>
    public static long NowTimestamp
    {
        get
        {
            return ConvertDateTimeToTimestamp(Now);
        }
    }

    #region 时间处理

    /// <summary>
    /// 时间转换为时间戳
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static long ConvertDateTimeToTimestamp(DateTime time)
    {
        // The epoch is built without a kind and converted as UTC into local time, so subtracting
        // it from a local time gives seconds since the epoch. Ticks are 100 ns, so dividing by
        // 10,000,000 truncates to whole seconds.
        DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1, 0, 0, 0, 0));
        return (time.Ticks - start.Ticks) / 10000000;    //除10000000调整为10位      
    }

    /// <summary>
    /// 时间戳转换为时间
    /// </summary>
    /// <param name="timeStamp"></param>
    /// <returns></returns>
    public static DateTime ConvertStringToDateTime(string timeStamp)
    {
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending seven zeros multiplies the seconds by 10,000,000 as text, which gives ticks. A
        // non-numeric string makes long.Parse throw FormatException.
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);

        return dateTimeStart.Add(toNow);
    }
    /// <summary>
    /// 时间戳转换为时间
    /// </summary>
    /// <param name="timeStamp"></param>
    /// <returns></returns>
    public static DateTime ConvertTimestampToDateTime(long timeStamp)
    {
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Converts seconds to ticks, the inverse of ConvertDateTimeToTimestamp for the same local
        // zone.
        timeStamp *= 10000000;
        TimeSpan toNow = new TimeSpan(timeStamp);

        return dateTimeStart.Add(toNow);
    }

    public static DateTime GetIncreaseDateTime(long timeStamp)
    {
        DateTime now = Now;
        // timeStamp here is a duration in seconds, not a point in time: 60 gives one minute after
        // now.
        timeStamp *= 10000000;
        TimeSpan span = new TimeSpan(timeStamp);

        return now.Add(span);
    }

    public static DateTime GetDecreaseDateTime(long timeStamp)
    {
        DateTime now = Now;
        // Uses the same seconds-to-ticks conversion as GetIncreaseDateTime, but subtracts the span
        // instead of adding it.
        timeStamp *= 10000000;
        TimeSpan span = new TimeSpan(timeStamp);

        return now - span;
    }

    /// <summary>
    /// 判断2个时间戳是否为同一天
    /// </summary>
    /// <param name="timeStamp1"></param>
    /// <param name="timeStamp2"></param>
    /// <returns></returns>
    public static bool CheckIsTheSameDay(long timeStamp1, long timeStamp2)
    {
        // Both timestamps are turned back into local DateTimes, so the day boundary is local
        // midnight.
        DateTime time1 = ConvertTimestampToDateTime(timeStamp1);
        DateTime time2 = ConvertTimestampToDateTime(timeStamp2);

        return CheckIsTheSameDay(time1, time2);
    }

    public static bool CheckIsTheSameDay(DateTime dateTime1, DateTime dateTime2)
    {
        return dateTime1.Date == dateTime2.Date;
    }

    public static bool CheckIsToday(long timeStamp)
    {
        // NowTimestamp uses the same local epoch as the stored timestamp, so both sides are
        // comparable.
        return CheckIsTheSameDay(NowTimestamp, timeStamp);
    }

    public static long GetTodayTimeRemaining()
    {
        // Returns the seconds until the next local midnight, truncated: at 23:59:30.5 the span is
        // 29.5 s and 29 is returned.
        TimeSpan span = DateTime.Today.AddDays(1) - Now; 
        return (long)span.TotalSeconds;
    }

    private const string WORD_DAY = "天";
    private const string WORD_HOUR = "时";
    private const string WORD_MINUTE = "分";
    private const string WORD_SECOND = "秒";

    /// <summary>
    /// 秒数转换为时间字符串 (15秒 00:00:15)
    /// </summary>
    /// <param name="time">时间</param>
    /// <param name="format">显示的格式: SS:00开始 MM_SS:00:00开始 HH_MM_SS:00:00:00 DD_HH_MM_SS:00:00:00:00 </param>
    /// <returns></returns>
    public static string ConvertTimeToString(long time, TimeFormat timeFormat, bool isShowTimeWords = false, bool isShowZeroWhenSingle = true,bool isShowZeroWhenZero = true)
    {
        long days = 0;
        long hours = 0;
        long minutes = 0;
        long seconds = 0;
        // The unit values are computed and then discarded; use the ref overload to read them.
        return ConvertTimeToString(time, timeFormat, isShowTimeWords, isShowZeroWhenSingle,isShowZeroWhenZero,ref days, ref hours, ref minutes, ref seconds);
    }

    /// <summary>
    /// 生成时间字符串
    /// </summary>
    /// <param name="time">时间</param>
    /// <param name="timeFormat">时间格式</param>
    /// <param name="isShowTimeWords">是否显示时间单位</param>
    /// <param name="isShowZeroWhenSingle">是否在单位数前补0</param>
    /// <param name="isShowZeroWhenZero">为0时是否仍显示天、时、分</param>
    /// <param name="days">返回天数</param>
    /// <param name="hours">返回小时数</param>
    /// <param name="minutes">返回分钟数</param>
    /// <param name="seconds">返回秒数</param>
    /// <returns></returns>
    public static string ConvertTimeToString(long time, TimeFormat timeFormat, bool isShowTimeWords, bool isShowZeroWhenSingle,bool isShowZeroWhenZero, ref long days, ref long hours, ref long minutes, ref long seconds)
    {
        // CaculateTime leaves untouched any ref unit its format doesn't use. The zero check below
        // reads days and hours as passed in, so callers pass zeros, as the short overload does.
        CaculateTime(timeFormat, time, ref days, ref hours, ref minutes, ref seconds);

        string day_str = GenerateTimeWords(days, WORD_DAY, isShowTimeWords, isShowZeroWhenSingle);
        string hour_str = GenerateTimeWords(hours, WORD_HOUR, isShowTimeWords, isShowZeroWhenSingle);
        string minute_str = GenerateTimeWords(minutes, WORD_MINUTE, isShowTimeWords, isShowZeroWhenSingle);
        string second_str = GenerateTimeWords(seconds, WORD_SECOND, isShowTimeWords, isShowZeroWhenSingle,true);

        // When isShowZeroWhenZero is false, leading zero units are dropped in a cascade from days
        // down, and if every unit is zero the seconds piece becomes a bare "0". For MM_SS with
        // time 15, days, hours and minutes are all 0, so only "15:" remains, and it is shown as
        // "15".
        if (days <= 0 && !isShowZeroWhenZero)
        {
            day_str = "";

            if (hours <= 0)
            {
                hour_str = "";
                if (minutes <= 0)
                {
                    minute_str = "";
                    if(seconds <= 0)
                    {
                        second_str = "0";
                    }
                }
            }
        }

        string result = "";
        switch (timeFormat)
        {
            case TimeFormat.SS:
                result = second_str ?? "";
                break;
            case TimeFormat.MM_SS:
                result = minute_str + second_str;
                break;
            case TimeFormat.HH_MM_SS:
                result = hour_str + minute_str + second_str;
                break;
            case TimeFormat.DD_HH_MM_SS:
                result = day_str + hour_str + minute_str + second_str;
                break;
            case TimeFormat.DD_HH_MM:
                result = day_str + hour_str + minute_str;
                break;
            case TimeFormat.DD_HH:
                result = day_str + hour_str;
                break;
            case TimeFormat.DD:
                result = day_str ?? "";
                break;
            case TimeFormat.HH_MM:
                result = hour_str + minute_str;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        // Every piece ends with ':', so this strips the trailing separator. For example, time 75
        // with MM_SS gives "01:" + "15:" -> "01:15", and with unit words it gives "01分:15秒".
        result = result.TrimEnd(':');
        return result;
    }

    /// <summary>
    /// 生成时间前缀
    /// </summary>
    /// <param name="time"></param>
    /// <param name="word"></param>
    /// <param name="isShowZeroWhenSingle">单独数是否显示0</param>
    /// <returns></returns>
    private static string GenerateTimeWords(long time, string word, bool isShowTimeWords, bool isShowZeroWhenSingle,bool isSeconds = false)
    {
        string result = "";
        // Without padding the number is printed as is. With padding, values below 10 get a leading
        // 0 (7 -> "07"). The unit word, if requested, follows the digits.
        if (!isShowZeroWhenSingle)
        {
            result = isShowTimeWords ? string.Format("{0}{1}", time, word) : string.Format("{0}", time);
        }
        else if(time >= 10)
        {
            result = isShowTimeWords ? string.Format("{0}{1}", time, word) : string.Format("{0}", time);
        }
        else
        {
            result = isShowTimeWords ? string.Format("0{0}{1}", time, word) : string.Format("0{0}", time);
        }         
        // The ':' separates the pieces once they are joined, and the caller trims the last one.
        result += ":";
        return result;
    }

    /// <summary>
    /// 计算时间
    /// </summary>
    /// <param name="timeFormat"></param>
    /// <param name="time"></param>
    /// <param name="days"></param>
    /// <param name="hours"></param>
    /// <param name="minutes"></param>
    /// <param name="seconds"></param>
    private static void CaculateTime(TimeFormat timeFormat, long time, ref long days, ref long hours, ref long minutes, ref long seconds)
    {
        // Converts the seconds to ticks for TimeSpan.
        var ts = new TimeSpan(time * 10000000);

        switch (timeFormat)
        {
            case TimeFormat.SS:
                seconds = (long) ts.TotalSeconds;
                break;

            // The largest unit in each format takes the uncapped total. 3700 seconds with MM_SS
            // gives 61 minutes and 40 seconds, and with HH_MM_SS it gives 1:01:40.
            case TimeFormat.MM_SS:
                minutes = (long) ts.TotalMinutes;
                seconds = ts.Seconds;
                break;

            case TimeFormat.HH_MM_SS:
                hours = (long) ts.TotalHours;
                minutes = ts.Minutes;
                seconds = ts.Seconds;
                break;
            // Seconds are left unset and are not shown, with no rounding, so 3599 seconds displays
            // as 00:59.
            case TimeFormat.HH_MM:
                hours = (long)ts.TotalHours;
                minutes = ts.Minutes;
                break;
            // Day formats fill every unit, and the switch in ConvertTimeToString then chooses
            // which ones appear.
            case TimeFormat.DD_HH_MM_SS:
            case TimeFormat.DD_HH_MM:
            case TimeFormat.DD_HH:
            case TimeFormat.DD:
                days = ts.Days;
                hours = ts.Hours;
                minutes = ts.Minutes;
                seconds = ts.Seconds;
                break;

            default:
                // An unknown format throws here, before any string is built.
                throw new ArgumentOutOfRangeException(nameof(timeFormat), timeFormat, null);
        }
    }

    #endregion
}
