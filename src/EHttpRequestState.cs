/// <summary>
/// http 请求状态
/// </summary>
public enum EHttpRequestState
{
    None,

    /// <summary>
    /// 请求中
    /// </summary>
    Requesting,

    /// <summary>
    /// 请求失败
    /// </summary>
    Failed,

    /// <summary>
    /// 请求成功
    /// </summary>
    Success,

    /// <summary>
    /// 请求超时
    /// </summary>
    TimeOut,

    /// <summary>
    /// 占位/尚未请求
    /// </summary>
    NoURL,
}
