/*
 * Sets the attached CanvasScaler's reference resolution to the 1080x1920 design stretched along
 * one axis to the screen's aspect. It uses the same fit rule as the camera adapter and matches on
 * whichever side stays fixed.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class ScreenAdapterCanvas : MonoBehaviour
{
    void Start()
    {
        float screenW = Screen.width;
        float screenH = Screen.height;
        Vector2 designSize = new Vector2(1080, 1920);
        float scale = designSize.y / designSize.x;

        // 比较竖向比例
        bool isLonger = true;
        if ((screenH / screenW) > scale)
        {
            // 屏幕宽度设置成与设计稿一样，高度做相反处理
            isLonger = false;
        }

        // Screens at or wider than 9:16 keep height 1920; 2160x3840 gives ratio 2 and reference
        // 1080x1920.
        if (isLonger)
        {
            float ratio = screenH / designSize.y;
            designSize.x = screenW / ratio;
            CanvasScaler cs = GetComponent<CanvasScaler>();
            cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            cs.referenceResolution = designSize;
            cs.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            // A match value of 1 scales by height, the fixed side.
            cs.matchWidthOrHeight = 1;
        }
        else
        {
            float ratio = screenW / designSize.x;
            // For example, 1080x2340 gives reference 1080x2340.
            designSize.y = screenH / ratio;
            CanvasScaler cs = GetComponent<CanvasScaler>();
            cs.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            cs.referenceResolution = designSize;
            cs.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            // A match value of 0 scales by width, the side kept at 1080.
            cs.matchWidthOrHeight = 0;
        }
    }
}
