/// <summary>
/// http请求的返回，HttpRequestCallback的参数
/// </summary>
public class HttpResponseMsg
{
    //请求状态
    public EHttpRequestState State;

    //结果
    public EHttpResultCode ResultCode;

    //返回的文本
    public string Text;
}
