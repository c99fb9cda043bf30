// Stands in for UnityEngine.UI.Graphic, MaskableGraphic, Image and Text: values only (no drawing).
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        // No layout is kept: the native size of a placeholder sprite means nothing here.
        public void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
    }
}
