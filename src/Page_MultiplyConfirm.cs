/*
 * Popup that offers a score multiplier state in return for watching an ad. On WebGL the multiplier
 * starts only when the ad callback reports a reward; on other platforms it starts at once. Both
 * the close path and the success path unpause the battle before this popup steps back one window.
 */
using UnityEngine;
using UnityEngine.UI;

public class Page_MultiplyConfirm : UIBase
{
    public MyButton Btn_Close;
    public Text Txt_MaxScore;
    public MyButton Btn_PlayAds;
    public override EWindowType WindowType => EWindowType.Popup;
    
    protected override bool IsShowShade => true;

    protected override void OnLoadedUIObj()
    {
        Btn_Close.onClick.AddListener(OnCloseBtnClick);
        Btn_PlayAds.onClick.AddListener(OnPlayAdsBtnClick);
    }

    public override void InitData(params object[] args)
    {
    
    }
    
    private void OnCloseBtnClick()
    {
        BattleManager.getInstance().UnpauseGame();
        this.ReturnBack(1);
    }

    private void OnPlayAdsBtnClick()
    {
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            // If couldReward is false, the callback does nothing, so the popup stays open and the
            // game stays paused.
            AdsSDKManager.instance.PlayAds(null, null,
                (couldReward) =>
                {
                    LogUtil.Log($"接收到观看广告回调-友情支持!couldReward = {couldReward}");
                    if (couldReward)
                    {
                        UserDataManager.instance.AddAdsCount();
                        // UnpauseGame runs before StartMultiplicityState in both branches, so the
                        // multiplier begins with the battle already resumed.
                        BattleManager.getInstance().UnpauseGame();
                        BattleManager.getInstance().StartMultiplicityState();
                        ReturnBack(1);
                    }
                });
        }
        else
        {
            BattleManager.getInstance().UnpauseGame();
            BattleManager.getInstance().StartMultiplicityState();
            ReturnBack(1);
        }
    }
    
    protected override void OnRelease()
    {

    }

    protected override void OnAutoLoadedUIObj()
    {
        // All three widgets are under Image; a missing child makes Find return null and
        // GetComponent throw.
        Btn_Close = transform.Find("Image/Btn_Close").GetComponent<MyButton>();
        Txt_MaxScore = transform.Find("Image/Txt_MaxScore").GetComponent<Text>();
        Btn_PlayAds = transform.Find("Image/Btn_PlayAds").GetComponent<MyButton>();
        OnLoadedUIObj();
    }

    protected override void OnAutoRelease()
    {
        OnRelease();
        Btn_Close = null;
        Txt_MaxScore = null;
        Btn_PlayAds = null;
    }
}
