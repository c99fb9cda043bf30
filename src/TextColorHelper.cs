/*
 * Maps integer codes and equipment quality levels to fixed Color32 values, and wraps text in
 * rich-text color tags. GetColorByIndex reads two palettes: codes 0–99 index colorList directly,
 * codes 100–199 pick from buttonColorList in pairs, and anything unmatched falls back to
 * colorList[0]. The two quality lookups hold the same seven colors, once as Color32 and once as
 * hex text.
 */
using UnityEngine;

public static class TextColorHelper
{
    static Color32 Color0 = new Color32(255, 255, 255, 255);
    static Color32 Color1 = new Color32(255, 255, 255, 255);
    static Color32 Color2 = new Color32(150, 150, 150, 255);
    static Color32 Color3 = new Color32(255, 243, 203, 255);
    static Color32 Color4 = new Color32(251, 214, 155, 255);
    static Color32 Color5 = new Color32(255, 185, 107, 255);
    static Color32 Color6 = new Color32(198, 214, 249, 255);
    static Color32 Color7 = new Color32(106, 213, 248, 255);
    static Color32 Color8 = new Color32(59, 174, 255, 255);
    static Color32 Color9 = new Color32(69, 255, 248, 255);
    static Color32 Color10 = new Color32(156, 243, 63, 255);
    static Color32 Color11 = new Color32(254, 47, 47, 255);
    static Color32 Color12 = new Color32(242, 64, 244, 255);
    static Color32 Color13 = new Color32(65, 34, 2, 255);
    static Color32 Color14 = new Color32(0, 0, 0, 255);
    static Color32 Color15 = new Color32(19, 55, 23, 255);
    static Color32 Color16 = new Color32(2, 36, 65, 255);
    static Color32 Color17 = new Color32(107, 107, 107, 255);
    static Color32 Color18 = new Color32(134, 139, 182, 255);
    static Color32 Color19 = new Color32(48, 38, 58, 255);
    static Color32 Color20 = new Color32(224, 179, 99, 255);
    static Color32 Color21 = new Color32(98, 81, 50, 255);
    static Color32 Color22 = new Color32(255, 215, 0, 255);
    /// <summary>
    /// Positions 0–22 here are the only type-0 codes that GetColorByIndex resolves.
    /// </summary>
    static Color32[] colorList = {
    Color0,Color1,Color2,Color3,Color4,Color5,Color6,Color7,Color8,Color9,
    Color10,Color11,Color12,Color13,Color14,Color15,Color16,Color17,Color18,Color19,
    Color20,Color21,Color22,
    };

//按钮的颜色
static Color32 Color100 = new Color32(255, 255, 255, 255);
static Color32 Color110 = new Color32(255, 255, 255, 255);
static Color32 Color111 = new Color32(136, 135, 137, 255);
static Color32 Color120 = new Color32(255, 255, 255, 255);
static Color32 Color121 = new Color32(134, 139, 182, 255);
static Color32 Color130 = new Color32(255, 234, 193, 255);
static Color32 Color131 = new Color32(158, 161, 197, 255);
static Color32 Color140 = new Color32(65, 34, 2, 255);
static Color32 Color141 = new Color32(65, 34, 2, 255);
static Color32 Color150 = new Color32(255, 251, 238, 255);
static Color32 Color151 = new Color32(233, 210, 158, 255);
static Color32 Color160 = new Color32(65, 34, 2, 255);
static Color32 Color161 = new Color32(65, 34, 2, 255);
/// <summary>
/// After a lone first entry the colors come in pairs. Position 0 is code 100, and each tens digit n
/// from 1 to 6 owns positions 2n-1 and 2n.
/// </summary>
static Color32[] buttonColorList = {
    Color100,Color110,Color111,Color120,Color121,Color130,Color131,Color140,Color141,Color150,
    Color151,Color160,Color161
    };


    public static Color32 GetColorByIndex(int index)
    {
        // Integer division splits the code by hundreds: 15 gives type 0, 121 gives type 1, and 250
        // gives type 2, which falls through to the default.
        int type = index / 100;

        if (type == 0)
        {
            //明文字
            if(index < colorList.Length)
            {
                // Codes 23 to 99 fail this check and return colorList[0].
                return colorList[index];
            }
        }
        else if (type == 1)
        {
            //暗文字
            int length = (index - 100) / 10 * 2;
            // The tens digit is doubled to a slot, and an even code steps back one. So 120 -> 4 ->
            // 3 (Color120), 121 -> 4 (Color121), and 110 -> 2 -> 1 (Color110). Only the parity of
            // the units digit matters, so 112 also gives Color110, and codes 100–109 all give slot
            // 0.
            if ((index % 2 == 0) && length > 0)
            {
                length--;
            }
            // Tens digits 7–9 give slot 13 or higher, past the 13 entries, and fall back to
            // colorList[0].
            if (length < buttonColorList.Length)
            {
                return buttonColorList[length];
            }
        }

        return colorList[0];
    }

    static Color32 q0 = new Color32(255, 255, 255, 255);
    static Color32 q1 = new Color32(255, 255, 255, 255);
    static Color32 q2 = new Color32(156, 243, 63, 255);
    static Color32 q3 = new Color32(59, 174, 255, 255);
    static Color32 q4 = new Color32(242, 64, 244, 255);
    static Color32 q5 = new Color32(255, 243, 203, 255);
    static Color32 q6 = new Color32(254, 47, 47, 255);
    static Color32[] qualityColorList = { q0, q1, q2, q3, q4, q5, q6 };

    /// <summary>
    /// 0 - 属性 1 - 星级 2 - 白装 3 - 蓝装 4 - 紫装 5 - 橙装 6 - 红装
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public static Color32 GetColorByQuality(int quality)
    {
        // There is no range check: only qualities 0–6 are valid, and others throw
        // IndexOutOfRangeException.
        return qualityColorList[quality];
    }

    /// <summary>
    /// 0 - 属性 1 - 星级 2 - 白装 3 - 蓝装 4 - 紫装 5 - 橙装 6 - 红装
    /// </summary>
    /// <param name="quality"></param>
    /// <returns></returns>
    public static string GetColorStringByQuality(int quality)
    {
        // Holds the same colors as qualityColorList, written as RRGGBBAA hex without '#' for use
        // in a color tag. The array is rebuilt on each call, and the same 0–6 range applies.
        return new string[] { "ffffffFF", "ffffffFF", "9cf33fFF", "3baeffFF", "f240f4FF", "fff3cbFF", "fe2f2fFF", }[quality];
    }

    public static string GetHtmlColorStringByIndex(int index, string targetStr)
    {
        // Null or empty text returns an empty string rather than an empty color tag.
        if(string.IsNullOrEmpty(targetStr))
        {
            return string.Empty;
        }

        // ToHtmlStringRGBA yields eight hex digits without '#', and the format string adds the
        // '#'.
        string hex = ColorUtility.ToHtmlStringRGBA(GetColorByIndex(index));
        return string.Format("<color=#{0}>{1}</color>", hex, targetStr);
    }

    public static string GetColorRichText(string str, Color color)
    {
        string hex = ColorUtility.ToHtmlStringRGBA(color);
        return "<color=#" + hex + ">" + str + "</color>";
    }

    public static string GetColorRichText(string str, string color16)
    {
        // color16 is inserted verbatim after '#', so it must be hex without its own '#'.
        return "<color=#" + color16 + ">" + str + "</color>";
    }

    public static string GetHtmlColorString(Color32 color32)
    {
        // Unlike the rich-text helpers, this returns bare hex with no '#'.
        return UnityEngine.ColorUtility.ToHtmlStringRGBA(color32);
    }
}
