/*
 * Main menu that shows the audio toggles, the stored best normal-mode score and the auto-mode
 * label, and sends each button to a battle scene or another window. LoadData refreshes all four
 * displays. It runs on init, on reshow and when a CREATE_NEW_USER_DATA message arrives, so the
 * menu follows changes made elsewhere. The audio buttons flip AudioManager flags and then redraw
 * their own sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Page_City : UIBase
{
    #region 自动生成

    //Auto Generate Code Start By UIMemberGen
    // 音效按钮
    public MyButton Btn_Music;
    public MyButton Btn_EffectMusic;

    // 模式界面按钮
    public MyButton Btn_StartGame;
    public Transform Tran_Max;
    public Text Txt_MaxScore;
    public MyButton Btn_Building;
    public MyButton Btn_Auto;
    public Text Txt_Auto;
    public MyButton Btn_FunnyBtns;
    //Auto Generate Code End By UIMemberGen

    #endregion

    #region 初始化
    
    protected override void OnLoadedUIObj()
    {
        // bind btn click evt
        Btn_StartGame.onClick.AddListener(OnStartGameBtnClick);
        Btn_Music.onClick.AddListener(OnMusicBtnClick);
        Btn_EffectMusic.onClick.AddListener(OnEffectMusicBtnClick);
        Btn_FunnyBtns.onClick.AddListener(OnFunnyBtnsBtnClick);
        Btn_Building.onClick.AddListener(OnBuildingBtnClick);
        Btn_Auto.onClick.AddListener(OnAutoBtnClick);
        
        // 监听消息
        MessageDispatcher.AddListener(DispatcherName.CREATE_NEW_USER_DATA, OnReceivedCreateNewUserDataMsg);
    }

    public override void InitData(params object[] args)
    {
        LoadData();
        // Background audio starts after the displays are loaded.
        SingletonBehaviour<AudioManager>.instance.PlayBg();
    }
    
    private void LoadData()
    {
        LoadMusicInfo();
        LoadEffectMusicInfo();
        LoadMaxScoreInfo();
        LoadAutoText();
    }

    private void LoadMusicInfo()
    {
        // The sprite name follows CanPlayBgAudio, so the icon matches the current flag.
        // LoadEffectMusicInfo does the same for CanPlayEffectAudio.
        string imageName = SingletonBehaviour<AudioManager>.instance.CanPlayBgAudio ?
            "btn_music_open" : "btn_music_close";
        SingletonBehaviour<SpriteLoader>.instance.LoadSprite(
            Btn_Music.GetComponent<Image>(),
            imageName);
    }
    
    private void LoadEffectMusicInfo()
    {
        string imageName = SingletonBehaviour<AudioManager>.instance.CanPlayEffectAudio ?
            "btn_effectmusic_open" : "btn_effectmusic_close";
        SingletonBehaviour<SpriteLoader>.instance.LoadSprite(
            Btn_EffectMusic.GetComponent<Image>(),
            imageName);
    }

    private void LoadMaxScoreInfo()
    {
        // The best-score record is stored as JSON; a null result leaves the score at 0.
        var data =
            JsonHelper.DeserializeObject<NormalMaxData>(MemoryHelper.GetNormalMaxInfo());
        var score = 0L;
        if (data != null)
        {
            score = data.GetBiggerScore();
        }

        // Scores of zero or below show the placeholder text instead of a number.
        Txt_MaxScore.text = (score <= 0 ? "暂无最高分" : score.ToString());
    }

    private void LoadAutoText()
    {
        // The label depends on whether an auto archive exists, so a saved run shows the continue
        // text.
        bool exist = MemoryHelper.ExistAutoArchieve();
        Txt_Auto.text = exist ? "继续挂机" : "挂机模式";
    }
    #endregion

    #region 按钮回调

    private void OnStartGameBtnClick()
    {
        // The battle type goes in as the first scene argument; Sol_BuildingItems adds a block
        // count as a second.
        SingletonBehaviour<SceneLoader>.instance.ChangeScene2Battle(
            new object[]{ EBattleType.Normal });
    }
    
    private void OnMusicBtnClick()
    {
        // Flip first, then redraw, so the button image tracks the new state.
        SingletonBehaviour<AudioManager>.instance.CanPlayBgAudio = !SingletonBehaviour<AudioManager>.instance.CanPlayBgAudio;
        LoadMusicInfo();
    }
    
    
    private void OnEffectMusicBtnClick()
    {
        SingletonBehaviour<AudioManager>.instance.CanPlayEffectAudio = !SingletonBehaviour<AudioManager>.instance.CanPlayEffectAudio;
        LoadEffectMusicInfo();
    }
    
    private void OnFunnyBtnsBtnClick()
    {
        SingletonBehaviour<UIController>.instance.ShowWindow("Page_FunnyBtns");
    }

    private void OnBuildingBtnClick()
    {
        SingletonBehaviour<UIController>.instance.ShowWindow("Page_Building");
    }
    
    private void OnAutoBtnClick()
    {
        // Without stored auto settings, the player is sent to Page_Auto first. Once settings
        // exist, the button goes straight into an Auto battle.
        if (!MemoryHelper.ExistAutoSettings())
        {
            SingletonBehaviour<UIController>.instance.ShowWindow("Page_Auto");
        }
        else
        {
            SingletonBehaviour<SceneLoader>.instance.ChangeScene2Battle(
                new object[]{EBattleType.Auto});
        } 
    }
    #endregion

    #region 监听方法
    
    private void OnReceivedCreateNewUserDataMsg(IMessage msg)
    {
        // New user data can change every shown value, so the whole menu is reloaded.
        LoadData();
    }

    #endregion
    
    #region 固定方法，代码自动生成代码写在这个中间

    protected override void OnReshowAndRefocus()
    {
        // Both reshow hooks reload, so values changed in other windows appear when this one is
        // shown again.
        LoadData();
    }

    protected override void OnReshow()
    {
        LoadData();
    }

    protected override void OnRefocus()
    {
    }

    protected override void OnLoseFocus()
    {
    }

    protected override void OnHide()
    {
    }

    protected override void OnRelease()
    {
        // Matches the single AddListener in OnLoadedUIObj.
        MessageDispatcher.RemoveListener(DispatcherName.CREATE_NEW_USER_DATA, 
            OnReceivedCreateNewUserDataMsg);
    }
    #endregion
    
    #region 动态创建节点方法
    // 动态加载节点必须调用方法
    protected override void OnAutoLoadedUIObj()
    {
        // Paths must match the prefab hierarchy under this window; a missing node makes the
        // GetComponent call throw.
        Btn_Music = transform.Find("SafePanel/Btn_Music").GetComponent<MyButton>();
        Btn_EffectMusic = transform.Find("SafePanel/Btn_EffectMusic").GetComponent<MyButton>();
        Btn_StartGame = transform.Find("SafePanel/Btn_StartGame").GetComponent<MyButton>();
        Tran_Max = transform.Find("SafePanel/Tran_Max").GetComponent<Transform>();
        Txt_MaxScore = transform.Find("SafePanel/Tran_Max/Txt_MaxScore").GetComponent<Text>();
        Btn_Building = transform.Find("SafePanel/Btn_Building").GetComponent<MyButton>();
        Btn_Auto = transform.Find("SafePanel/Btn_Auto").GetComponent<MyButton>();
        Txt_Auto = transform.Find("SafePanel/Btn_Auto/Txt_Auto").GetComponent<Text>();
        Btn_FunnyBtns = transform.Find("SafePanel/Btn_FunnyBtns").GetComponent<MyButton>();
        OnLoadedUIObj();
    }
    protected override void OnAutoRelease()
    {
        // Listener removal happens before the references are cleared.
        OnRelease();
        Btn_Music = null;
        Btn_EffectMusic = null;
        Btn_StartGame = null;
        Tran_Max = null;
        Txt_MaxScore = null;
        Btn_Building = null;
        Btn_Auto = null;
        Txt_Auto = null;
        Btn_FunnyBtns = null;
    }
    #endregion
}
