public enum ELanguageType
{
    Zh_cn,  // .. 表示简体中文
    Zh_tw,  // .. 表示繁体中文
    English,  // .. 表示英文
}
