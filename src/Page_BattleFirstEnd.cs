/*
 * Popup that offers a revive or giving up. On WebGL the revive waits for a rewarded ad and acts
 * only when the callback reports couldReward true; on other platforms it revives at once. Giving
 * up calls GameOver(true) and does not call ReturnBack here.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Page_BattleFirstEnd : UIBase
{
    #region 控件

    public MyButton Btn_Revive;
    
    public MyButton Btn_NextTime;

    #endregion

    public override EWindowType WindowType => EWindowType.Popup;
    
    protected override bool IsShowShade => true;

    protected override void OnLoadedUIObj()
    {
        Btn_Revive.onClick.AddListener(OnReviveBtnClick);
        Btn_NextTime.onClick.AddListener(OnNextTimeBtnClick);
    }

    public override void InitData(params object[] args)
    {

    }
    
    private void OnReviveBtnClick()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // If the ad callback reports couldReward false, nothing further runs, and the popup
            // stays open so the player can choose again.
            AdsSDKManager.instance.PlayAds(null, null,
                (couldReward) =>
                {
                    LogUtil.Log($"接收到观看广告回调-友情支持!couldReward = {couldReward}");
                    if (couldReward)
                    {
                        // The ad count is recorded before the revive, and only for rewarded views.
                        UserDataManager.instance.AddAdsCount();
                        BattleManager.getInstance().Reborn();
                        ReturnBack(1);
                    }
                });
        }
        else
        {
            BattleManager.getInstance().Reborn();
            ReturnBack(1);
        }
    }
    
    private void OnNextTimeBtnClick()
    {
        BattleManager.getInstance().GameOver(true);
    }
    
    protected override void OnRelease()
    {
    }

    protected override void OnAutoLoadedUIObj()
    {
        // Both buttons live under SafePanel; a renamed child makes Find return null and
        // GetComponent throw.
        Btn_Revive = transform.Find("SafePanel/Btn_Revive").GetComponent<MyButton>();
        Btn_NextTime = transform.Find("SafePanel/Btn_NextTime").GetComponent<MyButton>();
        OnLoadedUIObj();
    }

    protected override void OnAutoRelease()
    {
        OnRelease();
        Btn_Revive = null;
        Btn_NextTime = null;
    }
}
