/*
 * Bindings that tie a UI Text to its language key and format parameters through weak references,
 * so a binding does not keep its Text alive; TextLoadedLanguage writes a translated string, and
 * a font when one is given, into the Text if it still exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoKeyLoadedLanguage
{
    public System.WeakReference Target;

    public NoKeyLoadedLanguage(Text text)
    {
        Target = new System.WeakReference(text);
    }
}

public abstract class BaseLoadedLanguage
{
    public string Key;

    public object[] Params;

    public System.WeakReference Target;
    public abstract void LoadText(string value, Font font = null);
}

public class TextLoadedLanguage : BaseLoadedLanguage
{
    public override void LoadText(string value, Font font = null)
    {
        if (Target.Target != null)
        {
            Text textComponent = Target.Target as Text;
            if (textComponent != null)
            {
                textComponent.text = value;
                if (font != null)
                {
                    textComponent.font = font;
                }
            }
        }
    }
}
