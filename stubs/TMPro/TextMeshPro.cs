// Stands in for TextMeshPro (TMPro): TMP_Text, TextMeshPro and TextMeshProUGUI keep their text and look (no drawing).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = "";
        public float fontSize = 36f;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public bool richText = true;
        public void SetText(string sourceText) => text = sourceText;
    }

    // The world-space text; its sorting order is its renderer's, as in TextMeshPro.
    public class TextMeshPro : TMP_Text
    {
        int _sortingOrder;
        public int sortingOrder
        {
            get { var r = GetComponent<Renderer>(); return r != null ? r.sortingOrder : _sortingOrder; }
            set { _sortingOrder = value; var r = GetComponent<Renderer>(); if (r != null) r.sortingOrder = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
