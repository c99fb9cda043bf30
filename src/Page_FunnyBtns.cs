/*
 * Support page that shows how many ads the user has watched and plays an ad on request. The ad is
 * counted only when its callback reports a reward. A second button opens an external page whose
 * address is read from the game config.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Page_FunnyBtns : UIBase
{
    #region 自动生成

    //Auto Generate Code Start By UIMemberGen
    public MyButton Btn_Back;
    public Text Txt_AdsCount;
    public MyButton Btn_Support;
    public MyButton Btn_MoreGames;
    //Auto Generate Code End By UIMemberGen

    #endregion

    #region 初始化
    
    protected override void OnLoadedUIObj()
    {
        // bind btn click evt
        Btn_Back.onClick.AddListener(() => ReturnBack());
        Btn_Support.onClick.AddListener(OnSupportBtnClick);
        Btn_MoreGames.onClick.AddListener(OnMoreGameBtnClick);
    }

    public override void InitData(params object[] args)
    {
        LoadAdsInfo();
    }
    #endregion

    #region 逻辑处理

    void LoadAdsInfo()
    {
        // The count is read from user data on every call, so calling again after a reward shows
        // the new number.
        int count = SingletonBehaviour<UserDataManager>.instance.UserData.AdsCount;
        Txt_AdsCount.text = String.Format("您已经支持我们{0}次了！", count);
    }
    #endregion

    #region 点击回调

    void OnSupportBtnClick()
    {
        LogUtil.Log("OnSupportBtnClick!!!");
        // Only the third callback is supplied. The count is raised and the text redrawn only when
        // couldReward is true, so a callback with false changes nothing.
        SingletonBehaviour<AdsSDKManager>.instance.PlayAds(null, null, (bool couldReward) =>
        {
            LogUtil.Log(string.Format("接收到观看广告回调-友情支持!couldReward = {0}", couldReward));
            if (couldReward)
            {
                SingletonBehaviour<UserDataManager>.instance.AddAdsCount();
                LoadAdsInfo();
            }
        });
    }
    
    void OnMoreGameBtnClick()
    {
        LogUtil.Log("OnMoreGameBtnClick!!!");
        // The address comes from the game config key HomePageUrl and is opened through
        // Application.OpenURL.
        Application.OpenURL(FileHelper.ReadGameConfig("HomePageUrl"));
    }
    
    #endregion
    
    #region 固定方法，代码自动生成代码写在这个中间
    protected override void OnRelease()
    {
    }
    #endregion
    
    #region 动态创建节点方法
    // 动态加载节点必须调用方法
    protected override void OnAutoLoadedUIObj()
    {
        // Paths must match the prefab hierarchy; OnLoadedUIObj runs only after all four fields are
        // set.
        Btn_Back = transform.Find("SafePanel/TopLeft/Btn_Back").GetComponent<MyButton>();
        Txt_AdsCount = transform.Find("SafePanel/Image/Txt_AdsCount").GetComponent<Text>();
        Btn_Support = transform.Find("SafePanel/Btn_Support").GetComponent<MyButton>();
        Btn_MoreGames = transform.Find("SafePanel/Btn_MoreGames").GetComponent<MyButton>();
        OnLoadedUIObj();
    }
    protected override void OnAutoRelease()
    {
        OnRelease();
        Btn_Back = null;
        Txt_AdsCount = null;
        Btn_Support = null;
        Btn_MoreGames = null;
    }
    #endregion
}
