/*
 * Defeat popup: after binding its widgets by path, it shows the one or two numbers passed to
 * InitData, fades in their labels, plays the defeat sound and pops its two buttons in one after
 * another. Home calls ReturnBack with Page_City; Retry calls ReturnBack and then broadcasts
 * RETRY_GAME.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Page_BattleFailed : UIBase
{
    public Image Img_Shade;
    public MyButton Btn_Home;
    public MyButton Btn_Retry;
    public Transform Tran_Number_1;
    public Text Txt_Step_1;
    public Text Txt_X_1;
    public Transform Tran_Number_2;
    public Text Txt_Step_2;
    public Text Txt_X_2;
    public Transform Tran_Number_3;
    public Text Txt_Step_3;
    public Text Txt_X_3;

    public override EWindowType WindowType { get { return EWindowType.Popup; } }

    /// <summary>
    /// All three number panels start hidden; InitData reveals only the ones its arguments fill.
    /// </summary>
    protected override void OnLoadedUIObj()
    {
        Btn_Home.onClick.AddListener(OnHomeBtnClick);
        Btn_Retry.onClick.AddListener(OnRetryBtnClick);
        Tran_Number_1.gameObject.SetActive(false);
        Tran_Number_2.gameObject.SetActive(false);
        Tran_Number_3.gameObject.SetActive(false);
    }

    public override void InitData(object[] args)
    {
        // One argument fills panel 1 and two arguments fill panels 2 and 3. Any other count shows
        // no panel but still plays the sound and the animation.
        if (args.Length == 1)
        {
            // Arguments must be boxed doubles: a boxed int or long would throw
            // InvalidCastException on this unboxing.
            double score = (double)args[0];
            Txt_Step_1.text = score.ToString();

            Tran_Number_1.gameObject.SetActive(true);
            Txt_X_1.SetAlpha(0);
            // The trailing true makes the delay ignore Time.timeScale, so the label still fades in
            // after 0.5s, over 0.8s, while the game is paused.
            DOVirtual.DelayedCall(0.5f, () => {
                Txt_X_1.DOFade(1, 0.8f);
            }, true);
        }
        else if (args.Length == 2)
        {
            double score2 = (double)args[0];
            Txt_Step_2.text = score2.ToString();

            Tran_Number_2.gameObject.SetActive(true);
            Txt_X_2.SetAlpha(0);
            DOVirtual.DelayedCall(0.5f, () => {
                Txt_X_2.DOFade(1, 0.8f);
            }, true);

            double score3 = (double)args[1];
            Txt_Step_3.text = score3.ToString();

            Tran_Number_3.gameObject.SetActive(true);
            Txt_X_3.SetAlpha(0);
            DOVirtual.DelayedCall(0.5f, () => {
                Txt_X_3.DOFade(1, 0.8f);
            }, true);
        }

        DOVirtual.DelayedCall(0.5f, () => {
            SingletonBehaviour<AudioManager>.instance.PlayAudio(GameSounds.SFX_DEFEAT);
        }, true);

        DoAnim();
    }

    /// <summary>
    /// Timeline: the shade fades to 0.85 alpha over 0.3s, Home starts popping at 0.1s and Retry
    /// starts at 0.4s.
    /// </summary>
    void DoAnim()
    {
        Btn_Home.transform.localScale = Vector3.zero;
        Btn_Retry.transform.localScale = Vector3.zero;
        Img_Shade.SetAlpha(0);

        Img_Shade.DOFade(0.85f, 0.3f);

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(0.1f);
        //第一个按钮只出现弹动的效果
        sequence.AppendCallback(() =>
        {
            //让按钮变大再缩小 ,让他动起来
            AnimeBtnScale(Btn_Home.transform);
        });
        sequence.AppendInterval(0.3f);
        sequence.AppendCallback(() =>
        {
            AnimeBtnScale(Btn_Retry.transform);
        });
    }

    /// <summary>
    /// Overshoots to 1.3 over 0.3s with InOutBack easing, then settles to 1 in 0.1s, so each pop
    /// lasts 0.4s.
    /// </summary>
    private static void AnimeBtnScale(Transform btnTrans)
    {
        btnTrans.DOScale(1.3f, 0.3f).SetEase(Ease.InOutBack).onComplete = () =>
        {
            btnTrans.DOScale(1, 0.1f);
        };
    }

    private void OnHomeBtnClick()
    {
        ReturnBack("Page_City",null);
    }

    private void OnRetryBtnClick()
    {
        // RETRY_GAME is sent from the ReturnBack callback rather than immediately.
        ReturnBack(1, () =>
        {
            MessageDispatcher.SendMessage(DispatcherName.RETRY_GAME);
        });
    }

    protected override void OnRelease()
    {
       
    }

    /// <summary>
    /// Looks up every widget by its hierarchy path, then calls OnLoadedUIObj so listeners are wired
    /// only after the fields are set. If a node is renamed, Find returns null and the chained
    /// GetComponent throws.
    /// </summary>
    protected override void OnAutoLoadedUIObj()
    {
        Img_Shade = transform.Find("Img_Shade").GetComponent<Image>();
        Btn_Home = transform.Find("SafePanel/Btn_Home").GetComponent<MyButton>();
        Btn_Retry = transform.Find("SafePanel/Btn_Retry").GetComponent<MyButton>();
        Tran_Number_1 = transform.Find("SafePanel/Numbers/Tran_Number_1").GetComponent<Transform>();
        Txt_Step_1 = transform.Find("SafePanel/Numbers/Tran_Number_1/Txt_Step_1").GetComponent<Text>();
        Txt_X_1 = transform.Find("SafePanel/Numbers/Tran_Number_1/Txt_X_1").GetComponent<Text>();
        Tran_Number_2 = transform.Find("SafePanel/Numbers/Tran_Number_2").GetComponent<Transform>();
        Txt_Step_2 = transform.Find("SafePanel/Numbers/Tran_Number_2/Txt_Step_2").GetComponent<Text>();
        Txt_X_2 = transform.Find("SafePanel/Numbers/Tran_Number_2/Txt_X_2").GetComponent<Text>();
        Tran_Number_3 = transform.Find("SafePanel/Numbers/Tran_Number_3").GetComponent<Transform>();
        Txt_Step_3 = transform.Find("SafePanel/Numbers/Tran_Number_3/Txt_Step_3").GetComponent<Text>();
        Txt_X_3 = transform.Find("SafePanel/Numbers/Tran_Number_3/Txt_X_3").GetComponent<Text>();
        OnLoadedUIObj();
    }

    /// <summary>
    /// Calls OnRelease first, then drops every widget reference.
    /// </summary>
    protected override void OnAutoRelease()
    {
        OnRelease();
        Img_Shade = null;
        Btn_Home = null;
        Btn_Retry = null;
        Tran_Number_1 = null;
        Txt_Step_1 = null;
        Txt_X_1 = null;
        Tran_Number_2 = null;
        Txt_Step_2 = null;
        Txt_X_2 = null;
        Tran_Number_3 = null;
        Txt_Step_3 = null;
        Txt_X_3 = null;
    }
}
