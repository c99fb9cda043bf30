/// <summary>
/// Window load states in order None, Loading, Loaded; None is default.
/// </summary>
public enum EWindowLoadState
{
    None,
    Loading,
    Loaded,
}
