/// <summary>
/// Two audio kinds, Bg and Effect; Bg is the default value.
/// </summary>
public enum EAudioType
{
    Bg,
    Effect,
}
