/*
 * Anchors a RectTransform to a screen region. Awake marks tall screens, trims the full-screen rect
 * from SafeAreaUtils and turns it into normalized anchors. Start then clears the offsets so the
 * rect fills those anchors.
 */
using UnityEngine;

public class SafeAreaPanel : MonoBehaviour
{
    private RectTransform target;

    [SerializeField]
    private bool xScreenLike;

    [SerializeField]
    private const float xScreenRate = 2;

    void Awake()
    {
        target = GetComponent<RectTransform>();

        // 竖屏
        xScreenLike = Screen.height / Screen.width >= xScreenRate;

        ApplySafeArea();
    }

    private void ApplySafeArea()
    {
        var safeArea = SafeAreaUtils.Get();

        if (xScreenLike)
        {
            float phoneHeight = 1125;
            float rate = 132;

            // The inset scales with screen width: a width of 1125 gives 132 pixels, which the next
            // lines trim from both the bottom and the top.
            float height = safeArea.width * rate / phoneHeight;

            Vector2 offsetPos = new Vector2(0, height);
            Vector2 offsetSize = new Vector2(0, height * 2);
            safeArea.position += offsetPos;
            safeArea.size -= offsetSize;
        }

        var moveViewPortHorizontal = safeArea.position - Vector2.zero;

        var moveViewPortVertical = Vector2.zero;
        if (xScreenLike)
        {
            moveViewPortVertical.y = 20;
        }

        // The position saved in moveViewPortHorizontal is added back to anchorMax only; at
        // 1125x2436 the anchors span y from 20 to 2324 pixels.
        safeArea.position = Vector2.zero;

        var anchorMin = safeArea.position + moveViewPortVertical;
        var anchorMax = safeArea.position + safeArea.size + moveViewPortHorizontal + moveViewPortVertical;

        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        target.anchorMin = anchorMin;
        target.anchorMax = anchorMax;
    }

    void Start()
    {
        // Start runs after Awake, so the anchors are already set when the offsets are zeroed.
        target.offsetMax = Vector2.zero;
        target.offsetMin = Vector2.zero;
    }
}

public class SafeAreaUtils
{
    public static Rect Get()
    {
        // Covers the whole screen from the origin.
        var safeArea = new Rect();
        safeArea.x = 0;
        safeArea.y = 0;
        safeArea.width = Screen.width;
        safeArea.height = Screen.height;
        return safeArea;
    }
}
