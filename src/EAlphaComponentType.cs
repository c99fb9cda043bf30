/// <summary>
/// Two component kinds for alpha: Graphic and SpriteRenderer; Graphic is default.
/// </summary>
public enum EAlphaComponentType
{
    Graphic,
    SpriteRenderer,
}
