/// <summary>
/// Result codes for HTTP calls; None is the default zero value.
/// </summary>
public enum EHttpResultCode
{
    None,

    Success,
    Failed,
    NoInternet,
}
