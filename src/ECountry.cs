/// <summary>
/// Two region values, China and Foreign; China is the default value.
/// </summary>
public enum ECountry
{
    China,
    Foreign,
}
