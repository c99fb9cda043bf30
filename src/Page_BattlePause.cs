/*
 * Pause popup. It toggles background music and effect sound on AudioManager and repaints each
 * toggle's sprite from the current flag. It also offers resume, home and retry. InitData runs
 * after the widgets are found, so the icons match the stored flags when the popup opens. Retry
 * does not restart directly; it opens Page_RetryConfirm on top, which makes the final choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class Page_BattlePause : UIBase
{
    #region 控件

    public MyButton Btn_Close;
    
    public MyButton Btn_EffectMusic;
    
    public MyButton Btn_Music;
    
    public MyButton Btn_Home;
    
    public MyButton Btn_Retry;

    #endregion

    public override EWindowType WindowType => EWindowType.Popup;
    
    protected override bool IsShowShade => true;

    protected override void OnLoadedUIObj()
    {
        Btn_Music.onClick.AddListener(OnMusicBtnClick);
        Btn_EffectMusic.onClick.AddListener(OnEffectMusicBtnClick);
        Btn_Close.onClick.AddListener(OnCloseBtnClick);
        Btn_Home.onClick.AddListener(OnHomeBtnClick);
        Btn_Retry.onClick.AddListener(OnRetryBtnClick);
    }

    public override void InitData(params object[] args)
    {
        LoadMusicInfo();
        LoadEffectMusicInfo();
    }

    private void LoadMusicInfo()
    {
        // The sprite name follows the flag: CanPlayBgAudio true loads "btn_music_open", and false
        // loads "btn_music_close".
        string spriteName = AudioManager.instance.CanPlayBgAudio ? "btn_music_open" : "btn_music_close";
        SpriteLoader.instance.LoadSprite(Btn_Music.GetComponent<Image>(), spriteName, false);
    }
    
    private void LoadEffectMusicInfo()
    {
        string spriteName = AudioManager.instance.CanPlayEffectAudio ? "btn_effectmusic_open" : "btn_effectmusic_close";
        SpriteLoader.instance.LoadSprite(Btn_EffectMusic.GetComponent<Image>(), spriteName, false);
    }

    private void OnMusicBtnClick()
    {
        // The flag is flipped before the sprite reloads, so the icon reads the new value; in the
        // other order it would show the previous state.
        AudioManager.instance.CanPlayBgAudio = !AudioManager.instance.CanPlayBgAudio;
        LoadMusicInfo();
    }
    
    private void OnEffectMusicBtnClick()
    {
        AudioManager.instance.CanPlayEffectAudio = !AudioManager.instance.CanPlayEffectAudio;
        LoadEffectMusicInfo();
    }

    private void OnCloseBtnClick()
    {
        BattleManager.getInstance().UnpauseGame();
        this.ReturnBack(1);
    }

    private void OnHomeBtnClick()
    {
        // The battle is quit before the city scene change starts; this popup does not call
        // ReturnBack itself.
        BattleManager.getInstance().QuitGame();
        SceneLoader.instance.ChangeScene2City();
    }
    
    private void OnRetryBtnClick()
    {
        // Nothing here unpauses the game, so the battle stays paused while the confirm popup
        // decides between restart and cancel.
        UIController.instance.ShowWindow(nameof(Page_RetryConfirm));
    }
    
    protected override void OnRelease()
    {
    }

    protected override void OnAutoLoadedUIObj()
    {
        // These paths sit directly under the popup root, unlike the other popups, which use an
        // Image or SafePanel parent.
        Btn_Close = transform.Find("Btn_Close").GetComponent<MyButton>();
        Btn_EffectMusic = transform.Find("Btn_EffectMusic").GetComponent<MyButton>();
        Btn_Music = transform.Find("Btn_Music").GetComponent<MyButton>();
        Btn_Home = transform.Find("Btn_Home").GetComponent<MyButton>();
        Btn_Retry = transform.Find("Btn_Retry").GetComponent<MyButton>();
        OnLoadedUIObj();
    }

    protected override void OnAutoRelease()
    {
        OnRelease();
        Btn_Close = null;
        Btn_EffectMusic = null;
        Btn_Music = null;
        Btn_Home = null;
        Btn_Retry = null;
    }
}
