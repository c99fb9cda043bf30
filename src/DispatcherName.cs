/// <summary>
/// 消息转发名字写在这
/// </summary>
public static class DispatcherName
{
    /// <summary>
    /// These constants are message type keys of the kind stored in IMessage.Type; because a key is
    /// a plain string, any sender or listener that types the literal instead of the constant stops
    /// matching if a value here changes.
    /// </summary>
    public const string CREATE_NEW_USER_DATA = "CREATE_NEW_USER_DATA";

    //万能消息，通过动态变化type，回调处理某一个事件；比如战斗胜利后想干什么，就直接使用这个消息来传递
    public const string BATTLE_SUCCESS = "BATTLE_SUCCESS";


    //任务完成
    public const string MISSION_COMPLETE = "MISSION_COMPLETE";

    /// <summary>
    /// PASS_LEVEL and PASS_NEW_LEVEL are separate keys, so a listener on one never receives
    /// messages sent under the other.
    /// </summary>
    public const string PASS_LEVEL = "PASS_LEVEL";

    /// <summary>
    /// A sender that wants both PASS_LEVEL and PASS_NEW_LEVEL listeners to react must send both
    /// keys, since nothing here links them.
    /// </summary>
    public const string PASS_NEW_LEVEL = "PASS_NEW_LEVEL";

    /// <summary>
    /// Its value matches the constant name, as for most keys here, so the literal
    /// "SWITCH_TO_TARGET_CHAPTER" and the constant select the same listeners.
    /// </summary>
    public const string SWITCH_TO_TARGET_CHAPTER = "SWITCH_TO_TARGET_CHAPTER";

    //战斗中分数发生变化
    public const string BATTLE_SCORE_UPDATE = "BATTLE_SCORE_UPDATE";

    //战斗中任务发生变化
    public const string BATTLE_MISSION_UPDATE = "BATTLE_MISSION_UPDATE";

    //战斗中整合任务图标发生变化
    public const string BATTLE_SINGLE_MISSION_UPDATE = "BATTLE_SINGLE_MISSION_UPDATE";

    //战斗中已收集图标发生变化
    public const string BATTLE_SINGLE_COLLECTION_UPDATE = "BATTLE_SINGLE_COLLECTION_UPDATE";

    //战斗中收集数据刷新图标重置
    public const string BATTLE_COLLECTION_RESET = "BATTLE_COLLECTION_RESET";

    //战斗中步骤发生变化
    public const string BATTLE_STEP_UPDATE = "BATTLE_STEP_UPDATE";

    #region 商城

    //商品购买成功
    public const string BUY_PROP_COMPLETE = "BUY_PROP_COMPLETE";

    /// <summary>
    /// Sits in the shop region, but the region only groups source; the key has no tie to
    /// BUY_PROP_COMPLETE, and each must be sent on its own.
    /// </summary>
    public const string GOLD_CHANGE = "GOLD_CHANGE";
    #endregion

    #region 活力值

    //活力值发生变化
    public const string ENERGE_CHANGE = "ENERGE_CHANGY";

    //无限体力时间开始
    public const string INFINITE_ENERGE_START = "INFINITE_ENERGE_START";

    //无限体力时间结束
    public const string INFINITE_ENERGE_END = "INFINITE_ENERGE_END";

    /// <summary>
    /// Keys in this region mix ENERGE and ENERGY spellings, and ENERGE_CHANGE has the value
    /// "ENERGE_CHANGY", so refer to the constants rather than retyping strings.
    /// </summary>
    public const string ENERGY_OVERSTEP = "ENERGY_OVERSTEP";

    #endregion
    #region sdk

    /// <summary>
    /// 获取地区数据
    /// </summary>
    public const string GET_ROUTER_CALLBACK = "GET_ROUTER_CALLBACK";

    /// <summary>
    /// 启动资源检测
    /// </summary>
    public const string BUNDLE_UPDATE_CHECK = "BUNDLE_UPDATE_CHECK";

    /// <summary>
    /// 当窗口需要告知该窗口的数据活动需要更新时，
    /// 调用刷新窗口方法。
    /// </summary>
    public const string REFRESH_WINDOW = "REFRESH_WINDOW";

    /// <summary>
    /// 获取奖励结果
    /// </summary>
    public const string GET_AWARD = "GET_AWARD";

    /// <summary>
    /// 设置玩家ID
    /// </summary>
    public const string SET_USERID = "SET_USERID";

    #endregion 
    #region 邮箱

    /// <summary>
    /// 拿到邮箱的数据
    /// </summary>
    public const string GET_EMAIL_CALLBACK = "GET_EMAIL_CALLBACK";

    /// <summary>
    /// 打开邮件回调数据
    /// </summary>
    public const string OPEN_EMAIL_CALLBACK = "OPEN_EMAIL_CALLBACK";

    /// <summary>
    /// Placed in the mailbox region, which has no effect on the value or on how the key is matched.
    /// </summary>
    public const string POPUP_ANNOUNCEMENT_COMPLETE = "POPUP_ANNOUNCEMENT_COMPLETE";
    /// <summary>
    /// Distinct from GET_EMAIL_CALLBACK and OPEN_EMAIL_CALLBACK, so each mailbox message needs its
    /// own listener.
    /// </summary>
    public const string EMAIL_DELETE = "EMAIL_DELETE";
    #endregion 

    //三星领奖Id发生变化
    public const string STAR_AWARD_ID_CHANGE = "START_AWARD_ID_CHANGE";

    //任务
    public const string ITEM_COUNT_CHANGED = "ITEM_COUNT_CHANGED";
    /// <summary>
    /// Each task key below is an independent string; sending one does not imply any of the others.
    /// </summary>
    public const string TASK_REFRESH_AND_CREATE_NEW = "TASK_REFRESH_AND_CREATE_NEW";
    /// <summary>
    /// A listener for task status must subscribe to this key separately from
    /// TASK_TARGET_COUNT_UPDATED.
    /// </summary>
    public const string TASK_STATUS_UPDATED = "TASK_STATUS_UPDATED";
    /// <summary>
    /// Separate from TASK_STATUS_UPDATED, so a change in target count and a change in status arrive
    /// under different keys.
    /// </summary>
    public const string TASK_TARGET_COUNT_UPDATED = "TASK_TARGET_COUNT_UPDATED";
    public const string NEW_DAY_START = "NEW_DAY_START"; //新的一天开始

    /// <summary>
    /// 重置付费点 / 宝箱 状态
    /// </summary>
    public const string RESET_PROP_STATE = "RESET_PROP_STATE";
    /// <summary>
    /// 关闭加载窗口
    /// </summary>
    public const string CLOSE_LOADING_WINDOW = "CLOSE_LOADING_WINDOW";

    /// <summary>
    /// Its value is "CALL_BACK_INIT", without the SDK_ prefix that the other SDK_CALL_BACK_ keys
    /// keep in their values, so a literal built from the constant name would not match.
    /// </summary>
    public const string SDK_CALL_BACK_INIT = "CALL_BACK_INIT";
    public const string SDK_CALL_BACK_LOGIN = "SDK_CALL_BACK_LOGIN";
    /// <summary>
    /// Differs from SDK_CALL_BACK_LOGIN only by its suffix, yet the two are separate keys that
    /// never match each other.
    /// </summary>
    public const string SDK_CALL_BACK_LOGIN_SDK = "SDK_CALL_BACK_LOGIN_SDK";
    public const string SDK_CALL_BACK_REGISTER = "SDK_CALL_BACK_REGISTER";
    public const string SDK_CALL_BACK_PAY = "SDK_CALL_BACK_PAY";
    public const string SDK_CALL_BACK_LOG_OUT = "SDK_CALL_BACK_LOG_OUT";
    /// <summary>
    /// Every SDK_CALL_BACK_ key from here up is a separate string, so one listener cannot catch all
    /// of them by a shared prefix unless it compares prefixes itself.
    /// </summary>
    public const string SDK_CALL_BACK_QUIT_GAME = "SDK_CALL_BACK_QUIT_GAME";
    /// <summary>
    /// Distinct from SDK_CALL_BACK_LOG_OUT; the two keys share no value, so a logout handler meant
    /// for both must subscribe to each.
    /// </summary>
    public const string LOG_OUT_SOCIAL = "LOG_OUT_SOCIAL";

    #region SDK

    /// <summary>
    /// 商城获取商品列表成功
    /// 一个key值
    /// </summary>
    public const string GET_SHOP_INFO = "GET_SHOP_INFO";

    /// <summary>
    /// 苹果商城获取商品列表成功
    /// 一个key值
    /// </summary>
    public const string GET_APPLE_PRODUCT_INFO = "GET_APPLE_PRODUCT_INFO";

    /// <summary>
    /// 首购领取
    /// </summary>
    public const string GET_SHOP_FREE_CLIAM = "GET_SHOP_FREE_CLIAM";

    /// <summary>
    /// 拿到gOrderId
    /// </summary>
    public const string GET_SHOP_G_ORDER_ID = "GET_SHOP_G_ORDER_ID";

    /// <summary>
    /// 拿到apple_pay_callback
    /// </summary>
    public const string GET_APPLE_PAY_CALL_BACK = "GET_APPLE_PAY_CALL_BACK";

    /// <summary>
    /// 拿到验证回执
    /// </summary>
    public const string GET_SHOP_ORDER_VERIFY = "GET_SHOP_ORDER_VERIFY";

    /// <summary>
    /// 拿到补发开始
    /// </summary>
    public const string GET_SHOP_ORDER_REPLACEMENT = "GET_SHOP_ORDER_REPLACEMENT";

    #endregion

    #region 归档冲突

    /// <summary>
    /// 触发登录登陆后归档冲突检测（登陆成功后触发）
    /// </summary>
    public const string LOGIN_ARCHIVE_CONFLICT = "LOGIN_ARCHIVE_CONFLICT";

    /// <summary>
    /// 触发登陆成功
    /// </summary>
    public const string LOGIN_SUCCESS = "LOGIN_SUCCESS";

    /// <summary>
    /// 触发归档冲突解决
    /// </summary>
    public const string ARCHIVE_CONFLICT_RESOLVED = "ARCHIVE_CONFLICT_RESOLVED";

    #endregion
    #region 签到

    /// <summary>
    /// 拿到签到list返回
    /// </summary>
    public const string DAILY_SIGN_INFO = "DAILY_SIGN_INFO";

    /// <summary>
    /// 拿到奖励返回
    /// </summary>
    public const string DAILY_SIGN_AWARD = "DAILY_SIGN_AWARD";

    /// <summary>
    /// 加载时间过期
    /// </summary>
    public const string REQUEST_TIME_OUT = "REQUEST_TIME_OUT";

    /// <summary>
    /// 触发关卡面板广告完成
    /// </summary>
    public const string LEVEL_DETAIL_ADVERTISING_COMPLETE = "LEVEL_DETAIL_ADVERTISING_COMPLETE";

    /// <summary>
    /// 触发激励，进入战斗界面
    /// </summary>
    public const string ADVERTISING_2_BATTLE = "ADVERTISING_2_BATTLE";

    /// <summary>
    /// 触发插屏广告结束
    /// </summary>
    public const string INTERSTITIAL_OVER = "INTERSTITIAL_OVER";

    #endregion
    #region 激励广告

    /// <summary>
    /// 体力不足
    /// </summary>
    public const string ENERGY_ADS_COLD_COMPLETE = "ENERGY_ADS_COLD_COMPLETE";

    /// <summary>
    /// 金币不足
    /// </summary>
    public const string GOLD_ADS_COLD_COMPLETE = "GOLD_ADS_COLD_COMPLETE";

    //已激活活动列表
    public const string GET_ACTIVITY_LIST = "GET_ACTIVITY_LIST";

    //激励广告领取奖励
    public const string GET_ADS_AWARD = "GET_ADS_AWARD";
    #endregion 
    #region 广告

    //看广告删转盘消费
    public const string DELETE_TURNPLATE = "DELETE_TURNPLATE";

    //拿到活动数据
    public const string GET_TURNPLATE_INFO = "GET_TURNPLATE_INFO";

    /// <summary>
    /// 领取转盘奖励
    /// </summary>
    public const string GET_TURNPLATE_AWARD = "GET_TURNPLATE_AWARD";
    #endregion 

    #region 新手引导

    /// <summary>
    /// SINGLE_MATCH_START and SINGLE_MATCH_COMPLETE are a pair of keys, but nothing here requires
    /// that a completion follows a start.
    /// </summary>
    public const string SINGLE_MATCH_START = "SINGLE_MATCH_START";

    /// <summary>
    /// A listener for the end of a single match subscribes here, separately from the start key
    /// above.
    /// </summary>
    public const string SINGLE_MATCH_COMPLETE = "SINGLE_MATCH_COMPLETE";

    /// <summary>
    /// Kept apart from SINGLE_MATCH_COMPLETE, so finishing one match and finishing the guide are
    /// reported under different keys.
    /// </summary>
    public const string MATCH_GUIDE_COMPLETE = "MATCH_GUIDE_COMPLETE";

    #endregion

    #region VIP

    /// <summary>
    /// VIP订阅购买完成的消息
    /// </summary>
    public const string VIP_SUBSCRIBE_PURCHASE_COMPLETE = "VIP_SUBSCRIBE_PURCHASE_COMPLETE";
    
    /// <summary>
    /// VIP奖励领取完成的消息
    /// </summary>
    public const string VIP_AWARD_CLAIMED = "VIP_AWARD_CLAIMED";
    #endregion 
    #region 自动弹窗
    /// <summary>
    /// 自动弹窗全部完成时的消息
    /// </summary>
    public const string AUTO_POPUP_WINDOW_ALL_COMPLETE = "AUTO_POPUP_WINDOW_ALL_COMPLETE";
    #endregion 

    #region 消消消

    // 尝试交换成功
    public const string TRY_SWAP_PIECE_SUCCESS = "TRY_SWAP_PIECE_SUCCESS";

    // 停止下降动画
    public const string STOP_DROP_PIECES_TWEEN = "STOP_DROP_PIECES_TWEEN";

    // 游戏再来一次
    public const string RETRY_GAME = "RETRY_GAME";

    // 全局方块进入下一状态
    public const string START_NEXT = "START_NEXT";

    // 分数增加
    public const string SCORE_ADD = "SCORE_ADD";

    // 游戏继续
    public const string RESTART_GAME = "RESTART_GAME";

    // px超越最大时长
    public const string OVER_LINE_MAX_DURATION = "OVER_LINE_MAX_DURATION";

    // 游戏结束
    public const string GAME_OVER = "GAME_OVER";

    // 游戏复活
    public const string GAME_REBORN = "GAME_REBORN";

    #endregion
}
