/// <summary>
/// Two resource load sources; Resources is the default zero value.
/// </summary>
public enum EResourceLoadType
{
    Resources,
    AssetBundle,
}
