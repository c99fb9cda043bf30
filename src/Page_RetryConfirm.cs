/*
 * Retry confirmation. Confirm first ends the current game with GameOver(false), then branches on
 * the battle type. Cancel only closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Page_RetryConfirm : UIBase
{
    #region 控件

    public Text Txt_Time;
    
    public MyButton Btn_Confirm;
    
    public MyButton Btn_Cancel;

    #endregion

    public override EWindowType WindowType => EWindowType.Popup;
    
    protected override bool IsShowShade => true;

    protected override void OnLoadedUIObj()
    {
        Btn_Confirm.onClick.AddListener(OnConfirmBtnClick);
        Btn_Cancel.onClick.AddListener(OnCancelBtnClick);
    }

    public override void InitData(params object[] args)
    {

    }
    
    private void OnConfirmBtnClick()
    {
        BattleManager.getInstance().GameOver(false);
        // Auto runs do not restart in place. The battle is quit, the city scene loads, and
        // Page_Auto is opened from the scene-change callback so that it appears only after the
        // load.
        if (BattleManager.getInstance().BattleType == EBattleType.Auto)
        {
            BattleManager.getInstance().QuitGame();
            SceneLoader.instance.ChangeScene2City(() =>
            {
                UIController.instance.ShowWindow(nameof(Page_Auto));
            });
        }
        else
        {
            // Other battle types return to Page_Battle, and RestartGame is passed as the
            // ReturnBack callback rather than being called here directly.
            ReturnBack(nameof(Page_Battle), () => { BattleManager.getInstance().RestartGame();});
        }
    }
    
    private void OnCancelBtnClick()
    {
        // Cancel closes only this confirm popup and leaves the window beneath it, and the paused
        // game, unchanged.
        ReturnBack(1);
    }
    
    protected override void OnRelease()
    {
    
    }

    protected override void OnAutoLoadedUIObj()
    {
        Txt_Time = transform.Find("Txt_Time").GetComponent<Text>();
        Btn_Confirm = transform.Find("Btn_Confirm").GetComponent<MyButton>();
        Btn_Cancel = transform.Find("Btn_Cancel").GetComponent<MyButton>();
        OnLoadedUIObj();
    }

    protected override void OnAutoRelease()
    {
        OnRelease();
        Txt_Time = null;
        Btn_Confirm = null;
        Btn_Cancel = null;
    }
}
