/*
 * Turns Unity's per-frame touch or mouse state into one-finger begin, move and end events, plus
 * optional two-finger events, that other code subscribes to. One instance registers itself in
 * Awake and is reached through GetInstance. Each Update, if input is enabled, Android and iOS read
 * touches and every other platform reads the left mouse button as a single finger. The last
 * single-touch position, finger offset and midpoint are kept between frames, so each event carries
 * a change since the previous frame.
 */
using UnityEngine;

public sealed class TouchManager : MonoBehaviour
{
    private static TouchManager _instance;
    /// <summary>
    /// Returns the most recently awakened instance, and null before any instance has run Awake.
    /// </summary>
    public static TouchManager GetInstance() {
        return _instance;
    }
    //当手指在屏幕上按下时进行回调的事件处理函数
    public delegate void OneTouchEventHandler(Vector2 touchedPos, Vector2 deltaPos);
    /// <summary>
    /// Handlers get the current screen position and the change since the previous frame; begin
    /// always passes a zero delta.
    /// </summary>
    public event OneTouchEventHandler OneTouchBeginHandler;
    public event OneTouchEventHandler OneTouchMovedHandler;
    public event OneTouchEventHandler OneTouchEndedHandler;

    /// <summary>
    /// For two-finger events the first argument is how far the fingers' midpoint moved since the
    /// last frame, and the second is how much the first-to-second finger vector changed.
    /// </summary>
    public delegate void TwoTouchEventHandler(Vector2 deltaPos, Vector2 deltaZoomPos);
    public event TwoTouchEventHandler TwoTouchBeginHandler;
    public event TwoTouchEventHandler TwoTouchMovedHandler;
    public event TwoTouchEventHandler TwoTouchEndHandler;

    //是否开启触屏事件
    private bool _enableTouch = true;
    /// <summary>
    /// When false, Update returns at once, so no event fires and no tracked position is updated.
    /// </summary>
    public bool  EnableTouch {
        get {
            return _enableTouch;
        } set {
            _enableTouch = value;
        }
    }

    //是否开启双指事件
    private bool _enableTwoTouch = false;
    /// <summary>
    /// Off by default; while off, two touches produce no events at all.
    /// </summary>
    public bool EnableTwoTouch { 
        get {
            return _enableTwoTouch;
        } set {
            _enableTwoTouch = value;
        }
    }
    // Touch management
    private Vector2 _touchingPos; // touching position (used for detecting pan)
    private bool _touchingPosStale; // set while more than one finger is down

    //two touch event
    private bool _isTwoTouching = false;
    /// <summary>
    /// Holds the previous frame's first-to-second finger vector, not a delta.
    /// </summary>
    private Vector2 _twoTouchDistanceDelta;
    /// <summary>
    /// Holds the previous frame's midpoint between the two fingers; GetMidPointOfTwoTouch exposes
    /// it.
    /// </summary>
    private Vector2 _twoTouchMidPosDelta;

    private void Awake()
    {
        // A later instance replaces an earlier one as the one GetInstance returns.
        _instance = this;
    }
    void Start()
    {
        _touchingPos = Vector2.zero;
        _twoTouchMidPosDelta = Vector2.zero;
        _isTwoTouching = false;
        LogUtil.Log(string.Format("Screen.dpi = {0},{1},{2}", Screen.dpi,Screen.width,Screen.height));
    }

    // Update is called once per frame
    void Update()
    {
        if (!EnableTouch) {
            return;
        }

        // Only Android and iPhone players read Input touches; the editor and desktop builds use
        // the mouse.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){ 
            CheckTouchEvent();
        }else{
            CheckMouseEvent();
        }
    }

    void CheckTouchEvent(){
        if (Input.touchCount > 1) _touchingPosStale = true;
        //双指缩放事件退出
        if (_enableTwoTouch && Input.touchCount < 2 && _isTwoTouching)
        {
            // When fewer than two touches remain, the gesture ends with zero deltas, and the early
            // return keeps the remaining finger from firing one-finger events in the same frame.
            _isTwoTouching = false;
            _twoTouchMidPosDelta = Vector2.zero;
            if (TwoTouchEndHandler != null) TwoTouchEndHandler(Vector2.zero, Vector2.zero);
            return;
        }
        // Exactly one touch drives one-finger events; three or more touches fire nothing.
        if (Input.touchCount == 1)
        {
            Touch oneFinger = Input.GetTouch(0);
            /* A finger is on the screen*/

            if (oneFinger.phase == TouchPhase.Began)
            {
                // Resetting on Began makes the delta computed just below zero, rather than a jump
                // from the previous gesture's last position.
                _touchingPos = oneFinger.position;
                if (OneTouchBeginHandler != null) OneTouchBeginHandler(oneFinger.position, Vector2.zero);
            }

            // After two or more fingers, the finger left measures from where it is now, not from
            // where the last single finger was.
            if (_touchingPosStale) {
                _touchingPos = oneFinger.position;
                _touchingPosStale = false;
            }

            var newTouchPos = oneFinger.position;
            // Example: last frame (100,200), this frame (110,195), giving a delta of (10,-5).
            var deltaMove = newTouchPos - _touchingPos;
            _touchingPos = newTouchPos;

            if (oneFinger.phase == TouchPhase.Moved)
            {
                if (OneTouchMovedHandler != null) OneTouchMovedHandler(oneFinger.position, deltaMove);
            }

            // Ended and Canceled both count as a release, so a canceled touch still fires the end
            // event.
            if (IsTouchEnd(oneFinger))  // Released+canceled 
            {
                if (OneTouchEndedHandler != null) OneTouchEndedHandler(oneFinger.position, deltaMove);

            }
        }
        else if (_enableTwoTouch && Input.touchCount == 2)
        {
            Touch firstFinger = Input.GetTouch(0);
            Touch secondFinger = Input.GetTouch(1);

            /* The screen is being touched by two fingers.
               We have to determine whether the user is zooming or not */
            if (firstFinger.phase == TouchPhase.Began || secondFinger.phase == TouchPhase.Began)
            {
                // A newly placed finger starts a gesture from the current finger vector and
                // midpoint, so the deltas computed just below are zero.
                _isTwoTouching = true;
                _twoTouchDistanceDelta = secondFinger.position - firstFinger.position;
                _twoTouchMidPosDelta = (secondFinger.position + firstFinger.position) / 2;

                if (TwoTouchBeginHandler != null) TwoTouchBeginHandler(Vector2.zero, Vector2.zero);
            }

            // Example: the offset was (200,0) last frame and is (260,0) now, giving (60,0),
            // meaning the fingers spread apart by 60 pixels along x.
            var newDelta = (secondFinger.position - firstFinger.position) - _twoTouchDistanceDelta;
            _twoTouchDistanceDelta =  secondFinger.position - firstFinger.position ;

            // Example: fingers at (100,100) and (300,300) give a midpoint of (200,200).
            var midPos = (secondFinger.position + firstFinger.position) / 2;
            var deltaMidPos = midPos - _twoTouchMidPosDelta;
            _twoTouchMidPosDelta = midPos;

            // Moved fires while either finger is still Began, Moved or Stationary; end fires only
            // when neither finger is down.
            if (IsTouchDown(firstFinger) || IsTouchDown(secondFinger))
            {
                if (TwoTouchMovedHandler != null) TwoTouchMovedHandler(deltaMidPos, newDelta);
            }
            else if (IsTouchEnd(firstFinger) || IsTouchEnd(secondFinger))
            {
                _isTwoTouching = false;
                if (TwoTouchEndHandler != null) TwoTouchEndHandler(deltaMidPos, newDelta);
            }

        }
    }

    /// <summary>
    /// Press maps to begin and release to ended. Moved fires on every held frame, even with a zero
    /// delta, but not on the press frame, because that frame takes the first branch.
    /// </summary>
    void CheckMouseEvent(){
        
        if (Input.GetMouseButtonDown(0))
        {
            _touchingPos = Input.mousePosition;

            if (OneTouchBeginHandler != null) OneTouchBeginHandler(_touchingPos, Vector2.zero);
        }
        else
        {
            // The position is tracked even with no button held, so the first moved delta is
            // measured from the press position.
            var newTouchPos = (Vector2)Input.mousePosition;
            var deltaMove = newTouchPos - _touchingPos;
            _touchingPos = newTouchPos;
            if (Input.GetMouseButton(0))
            {
                if (OneTouchMovedHandler != null) OneTouchMovedHandler(newTouchPos,deltaMove);
            }
            if (Input.GetMouseButtonUp(0))  // Released+canceled 
            {
                if (OneTouchEndedHandler != null) OneTouchEndedHandler(newTouchPos,deltaMove);

            }
        }
    }

    /// <summary>
    /// IsTouchDown and IsTouchEnd split the five touch phases between them with no overlap.
    /// </summary>
    bool IsTouchDown(Touch touch)
    {
        return (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary);
    }

    bool IsTouchEnd(Touch touch)
    {
        return (touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended);
    }

    public Vector2 GetMidPointOfTwoTouch(){
        // Holds the last recorded midpoint; dropping below two touches sets it back to zero.
        return _twoTouchMidPosDelta;
    }
    public int GetTouchCount(){
        return Input.touchCount;
    }

    void OnDestroy(){
        // Clearing every event drops the references to subscriber objects held by the destroyed
        // component.
        OneTouchBeginHandler = null;
        OneTouchMovedHandler = null;
        OneTouchEndedHandler = null;

        TwoTouchBeginHandler = null;
        TwoTouchMovedHandler = null;
        TwoTouchEndHandler = null;
    }
}
