/// <summary>
/// Callback signature that takes one HttpResponseMsg and returns nothing.
/// </summary>
public delegate void HttpRequestCallback(HttpResponseMsg msg);
