/*
 * Sets the orthographic size so the 1080x1920 design stays fully visible at 100 pixels per world
 * unit, widening or lengthening the design to the screen's aspect.
 */
using UnityEngine;

public sealed class ScreenAdapterCamera : MonoBehaviour
{
    void Start()
    {

        float screenW = Screen.width;
        float screenH = Screen.height;
        Vector2 designSize = new Vector2(1080, 1920);
        float scale = designSize.y / designSize.x;

        bool isLonger = true;
        // Screens taller than 16:9 keep the design width and grow the height; 1080x2340 gives
        // height 2340 and size 11.7, while wider screens keep size 9.6.
        if ((screenH / screenW) > scale)
        {
            isLonger = false;
        }

        if (isLonger)
        {
            float ratio = screenH / designSize.y;
            designSize.x = screenW / ratio;
        }
        else
        {
            float ratio = screenW / designSize.x;
            designSize.y = screenH / ratio;
        }

        this.GetComponent<Camera>().orthographicSize = designSize.y / 100 / 2f;
    }
}
