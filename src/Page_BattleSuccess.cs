/*
 * Victory popup: on InitData it plays the victory sound, pops its buttons in sequence, spawns a
 * fireworks particle effect and fills the panel for the current battle type from BattleManager.
 * Normal and Auto show the max merge number and the score, Auto also shows elapsed time, and
 * Building shows the piece-count mode and max height. Each navigation button destroys the
 * fireworks first and then goes home, retries or returns to the battle page. The ad button counts
 * a rewarded view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Page_BattleSuccess : UIBase
{
    /// <summary>
    /// Created by LoadFireworksEffect outside the pool, so each exit button destroys it explicitly.
    /// </summary>
    private GameObject _fireworksEffectObj;

    public MyButton Btn_Home;
    public MyButton Btn_Retry;
    public MyButton Btn_Hide;
    public Transform Tran_Fireworks;

    public Transform Tran_Normal;
    public Text Txt_MaxMerge_Normal;
    public Text Txt_Score_Normal;

    public Transform Tran_Auto;
    public Text Txt_MaxMerge_Auto;
    public Text Txt_Score_Auto;
    public Text Txt_Time;

    public Transform Tran_Building;
    public Text Txt_BuildingPattern;
    public Text Txt_Height;

    public MyButton Btn_PlayAds;

    public override EWindowType WindowType { get { return EWindowType.Popup; } }
    protected override bool IsShowShade { get { return true; } }

    /// <summary>
    /// All three result panels start hidden; InitData shows only the one matching the battle type,
    /// and any other type leaves all of them hidden.
    /// </summary>
    protected override void OnLoadedUIObj()
    {
        Btn_Home.onClick.AddListener(OnHomeBtnClick);
        Btn_Retry.onClick.AddListener(OnRetryBtnClick);
        Btn_Hide.onClick.AddListener(OnHideBtnClick);
        Btn_PlayAds.onClick.AddListener(OnPlayAdsBtnClick);

        Tran_Normal.gameObject.SetActive(false);
        Tran_Building.gameObject.SetActive(false);
        Tran_Auto.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sound, button animation and fireworks start before any panel data is read.
    /// </summary>
    public override void InitData(object[] args)
    {
        SingletonBehaviour<AudioManager>.instance.PlayAudio(GameSounds.SFX_VICTORY);

        DoAnim();
        LoadFireworksEffect();

        EBattleType battleType = BattleManager.getInstance().BattleType;
        if (battleType == EBattleType.Normal)
        {
            LoadNormalInfo();
        }
        else if (battleType == EBattleType.Auto)
        {
            LoadAutoInfo();
        }
        else if (battleType == EBattleType.Building)
        {
            LoadBuildingInfo();
        }
    }
    
    /// <summary>
    /// Reads GetMaxNumber and Score from BattleManager at the moment the popup opens.
    /// </summary>
    private void LoadNormalInfo()
    {
        Tran_Normal.gameObject.SetActive(true);

        int maxNumber = BattleManager.getInstance().GetMaxNumber();
        Txt_MaxMerge_Normal.text = maxNumber.ToString();

        long score = BattleManager.getInstance().Score;
        Txt_Score_Normal.text = score.ToString();
    }

    private void LoadAutoInfo()
    {
        Tran_Auto.gameObject.SetActive(true);

        int maxNumber = BattleManager.getInstance().GetMaxNumber();
        Txt_MaxMerge_Auto.text = maxNumber.ToString();

        long score = BattleManager.getInstance().Score;
        Txt_Score_Auto.text = score.ToString();

        //时间
        int gameTime = 0;
        // Without an archive the time shows as 0; otherwise the archived GameTime is formatted as
        // hours, minutes and seconds.
        if (BattleManager.getInstance().ArchieveData != null)
        {
            gameTime = BattleManager.getInstance().ArchieveData.GameTime;
        }
        string stringTime = TimeHelper.ConvertTimeToString(gameTime, TimeFormat.HH_MM_SS);
        Txt_Time.text = stringTime;
    }

    private void LoadBuildingInfo()
    {
        Tran_Building.gameObject.SetActive(true);

        int buildingPattern = BattleManager.getInstance().MaxBuildingPiecesCount;
        // A piece count of 4 prints "4块模式".
        Txt_BuildingPattern.text = string.Format("{0}块模式", buildingPattern);

        int maxHight = BattleManager.getInstance().GetMaxHight();
        Txt_Height.text = string.Format("{0}", maxHight);
    }

    /// <summary>
    /// Loads the prefab and instantiates a fresh copy at world position (1.5, -3), scaled 1.5 times
    /// and given a sorting order one below this page's, then starts it.
    /// </summary>
    private void LoadFireworksEffect()
    {
        GameObject effectObj = SingletonBehaviour<ResourceManager>.instance.LoadAsset<GameObject>("particle_ui_fireworks");
        effectObj = GameObject.Instantiate(effectObj);
        effectObj.transform.position = new Vector3(1.5f, -3f);
        Util.SetParticleLocalScale(effectObj, Vector3.one*1.5f);
        Util.SetParticleSortingOrder(effectObj, SortingOrder-1);
        Util.PlayParticleSystem(effectObj);
        _fireworksEffectObj = effectObj;
    }

    private void OnHomeBtnClick()
    {
        // Quits the battle through BattleManager before switching to the city scene.
        Util.DestroyGameObject(_fireworksEffectObj);
        BattleManager.getInstance().QuitGame();
        SingletonBehaviour<SceneLoader>.instance.ChangeScene2City();
    }

    /// <summary>
    /// RestartGame runs in the ReturnBack callback, after returning to Page_Battle.
    /// </summary>
    private void OnRetryBtnClick()
    {
        Util.DestroyGameObject(_fireworksEffectObj);

        this.ReturnBack("Page_Battle", () =>
        {
            BattleManager.getInstance().RestartGame();
        });
    }

    /// <summary>
    /// Returns to Page_Battle without calling RestartGame or QuitGame.
    /// </summary>
    private void OnHideBtnClick()
    {
        Util.DestroyGameObject(_fireworksEffectObj);
        ReturnBack("Page_Battle", null);
    }

    private void OnPlayAdsBtnClick()
    {
        // The first two arguments are null; the third callback counts an ad view only when
        // couldReward is true.
        SingletonBehaviour<AdsSDKManager>.instance.PlayAds(null, null, (couldReward) =>
        {
            LogUtil.Log(string.Format("接收到观看广告回调-友情支持!couldReward = {0}", couldReward));

            if (couldReward)
            {
                SingletonBehaviour<UserDataManager>.instance.AddAdsCount();
            }
        });
    }

    /// <summary>
    /// Timeline: Hide pops at 0.1s, Home at 0.4s and Retry at 0.7s; the ad button is not scaled
    /// here.
    /// </summary>
    void DoAnim()
    {
        Btn_Home.transform.localScale = Vector3.zero;
        Btn_Hide.transform.localScale = Vector3.zero;
        Btn_Retry.transform.localScale = Vector3.zero;
      
        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.1f);
        //第一个按钮只出现弹动的效果
        sequence.AppendCallback(() =>
        {
            //让按钮变大再缩小 ,让他动起来
            AnimeBtnScale(Btn_Hide.transform);
        });
        sequence.AppendInterval(0.3f);
        sequence.AppendCallback(() =>
        {
            AnimeBtnScale(Btn_Home.transform);
        });

        sequence.AppendInterval(0.3f);
        sequence.AppendCallback(() =>
        {
            AnimeBtnScale(Btn_Retry.transform);
        });
    }

    private static void AnimeBtnScale(Transform btnTrans)
    {
        // Same pop as on the defeat page: up to 1.3 over 0.3s, then back to 1 in 0.1s.
        btnTrans.DOScale(1.3f, 0.3f).SetEase(Ease.InOutBack).onComplete = () =>
        {
            btnTrans.DOScale(1, 0.1f);
        };
    }

    protected override void OnRelease()
    {
       
    }

    /// <summary>
    /// Binds widgets by hierarchy path, including Tran_Fireworks, then wires the listeners through
    /// OnLoadedUIObj.
    /// </summary>
    protected override void OnAutoLoadedUIObj()
    {
        Btn_Home = transform.Find("SafePanel/Btn_Home").GetComponent<MyButton>();
        Btn_Retry = transform.Find("SafePanel/Btn_Retry").GetComponent<MyButton>();
        Btn_Hide = transform.Find("SafePanel/Btn_Hide").GetComponent<MyButton>();
        Tran_Fireworks = transform.Find("SafePanel/Tran_Fireworks").GetComponent<Transform>();
        Tran_Normal = transform.Find("SafePanel/Tran_Normal").GetComponent<Transform>();
        Txt_MaxMerge_Normal = transform.Find("SafePanel/Tran_Normal/Txt_MaxMerge_Normal").GetComponent<Text>();
        Txt_Score_Normal = transform.Find("SafePanel/Tran_Normal/Txt_Score_Normal").GetComponent<Text>();
        Tran_Auto = transform.Find("SafePanel/Tran_Auto").GetComponent<Transform>();
        Txt_MaxMerge_Auto = transform.Find("SafePanel/Tran_Auto/Txt_MaxMerge_Auto").GetComponent<Text>();
        Txt_Score_Auto = transform.Find("SafePanel/Tran_Auto/Txt_Score_Auto").GetComponent<Text>();
        Txt_Time = transform.Find("SafePanel/Tran_Auto/Txt_Time").GetComponent<Text>();
        Tran_Building = transform.Find("SafePanel/Tran_Building").GetComponent<Transform>();
        Txt_BuildingPattern = transform.Find("SafePanel/Tran_Building/Txt_BuildingPattern").GetComponent<Text>();
        Txt_Height = transform.Find("SafePanel/Tran_Building/Txt_Height").GetComponent<Text>();
        Btn_PlayAds = transform.Find("SafePanel/Btn_PlayAds").GetComponent<MyButton>();
        OnLoadedUIObj();
    }

    /// <summary>
    /// Calls OnRelease, then clears every widget reference; _fireworksEffectObj is not cleared
    /// here.
    /// </summary>
    protected override void OnAutoRelease()
    {
        OnRelease();
        Btn_Home = null;
        Btn_Retry = null;
        Btn_Hide = null;
        Tran_Fireworks = null;
        Tran_Normal = null;
        Txt_MaxMerge_Normal = null;
        Txt_Score_Normal = null;
        Tran_Auto = null;
        Txt_MaxMerge_Auto = null;
        Txt_Score_Auto = null;
        Txt_Time = null;
        Tran_Building = null;
        Txt_BuildingPattern = null;
        Txt_Height = null;
        Btn_PlayAds = null;
    }
}
