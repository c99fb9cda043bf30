/// <summary>
/// Game 相关声音.
/// </summary>
public static class GameSounds
{
    // AudioName前缀都规定为bgm、sfx、ui之一
    // bgm以bgm开始，bgm、sfx、ui之外的AudioName都需要bgm_loop_体现循环相关信息，sfx loop例外
    /// <summary> AudioName为bgm_loop时，认为是循环播放。</summary>
    public const string BGM_GAME = "bgm_game";

    /// <summary>此为示例用声音.</summary>
    public const string SFX_CLICK = "sfx_click";
    public const string SFX_DEFEAT = "sfx_defeat";
    public const string SFX_VICTORY = "sfx_victory";
}
