/*
 * Popup that shows the best automatic-run record. InitData parses a saved JSON string into
 * AutoMaxData and writes the score and the formatted time into the two texts. Closing resumes the
 * battle and steps back one window. OnAutoLoadedUIObj finds the widgets by path and only then
 * wires the button, so it must run before any click can be handled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Page_BattleAutoInfo : UIBase
{
    public MyButton Btn_Close;
    public Text Txt_MaxScore;
    public Text Txt_Time;

    public override EWindowType WindowType => EWindowType.Popup;
    
    protected override bool IsShowShade => true;

    protected override void OnLoadedUIObj()
    {
        Btn_Close.onClick.AddListener(OnCloseBtnClick);
    }

    public override void InitData(params object[] args)
    {
        var maxData = JsonHelper.DeserializeObject<AutoMaxData>(MemoryHelper.GetAutoMaxInfo());
        long score = 0;
        int time = 0;
        // If deserialization yields null, score and time keep their zero values, so the popup
        // shows 0 and a zero time rather than failing.
        if (maxData != null)
        {
            score = maxData.GetBiggerScore();
            time = maxData.MaxGameTime;
        }
        string timeStr = TimeHelper.ConvertTimeToString(time,TimeFormat.HH_MM_SS, false,true, true);
        Txt_Time.text = timeStr;
        Txt_MaxScore.text = score.ToString();
    }

    private void OnCloseBtnClick()
    {
        BattleManager.getInstance().UnpauseGame();
        this.ReturnBack(1);
    }

    protected override void OnRelease()
    {
        
    }

    protected override void OnAutoLoadedUIObj()
    {
        // Paths are relative to this popup's root; if a child is renamed, Find returns null and
        // the GetComponent call throws.
        Btn_Close = transform.Find("Image/Btn_Close").GetComponent<MyButton>();
        Txt_MaxScore = transform.Find("Image/Txt_MaxScore").GetComponent<Text>();
        Txt_Time = transform.Find("Image/Txt_Time").GetComponent<Text>();
        OnLoadedUIObj();
    }

    protected override void OnAutoRelease()
    {
        OnRelease();
        Btn_Close = null;
        Txt_MaxScore = null;
        Txt_Time = null;
    }
}
