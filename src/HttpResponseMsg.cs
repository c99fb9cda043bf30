/// <summary>
/// http请求的返回，HttpRequestCallback的参数（没有调用方读取它的内容）
/// </summary>
public class HttpResponseMsg
{
}
