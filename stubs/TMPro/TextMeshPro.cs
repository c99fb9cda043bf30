// Stands in for TextMeshPro (TMPro): TMP_Text and TextMeshPro keep their text and look (no drawing).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    // The world-space text; its sorting order is its renderer's, as in TextMeshPro.
    public class TextMeshPro : TMP_Text
    {
    }
}
