/*
 * Forwards SDK actions to a platform sender created in Awake: login, pay, role events, logout and
 * quit. Reply strings come back through the private callback methods, which update login state and
 * rebroadcast the results through MessageDispatcher. When there is no sender, actions that expect
 * a reply send their dispatcher message at once with a failure or null value, so listeners are not
 * left waiting. Query methods return false or 0 in that case. The callback methods are not called
 * from within this class.
 */
using System;

[AutoCreateOnGameStart]
public class SDKManager : SingletonBehaviour<SDKManager>
{
    private PlatformSender _platformSender;

    //是否需要自己做验证
    public bool IsSelfLogin { get; private set; }

    public int SdkPlatform { get; private set; }

    /// <summary>
    /// Set to true by a successful login callback and back to false by the logout callback.
    /// </summary>
    public bool IsLoginedAuthentication { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // The sender is always the Android implementation, whatever the runtime platform.
        _platformSender = new AndroidPlatformSender();
    }

    /// <summary>
    /// 登陆
    /// 
    /// 游戏执行发送登录请求时触发。
    /// </summary>
    /// <param name="userId"></param>
    public void Login(string userId)
    {
        if (_platformSender == null)
        {
            // Without a sender, the login message is sent with no payload and
            // IsLoginedAuthentication is left unchanged.
            MessageDispatcher.SendMessage(DispatcherName.SDK_CALL_BACK_LOGIN_SDK);
            return;
        }

        _platformSender.DefaultCallMethod("login", userId);
    }

    /// <summary>
    /// 登陆回调
    /// </summary>
    private void LoginCallback(string result)
    {
        LogUtil.Log("接收到安卓端登陆回调消息,result = " + result);
        // The result is split on '|'. Only a first field equal to "success" sets the flag, so any
        // other status, or an empty string, leaves the previous value as it was.
        string[] names = result.Split('|');
        if (names[0].Equals("success"))
        {
            IsLoginedAuthentication = true;
        }

        if (names.Length > 1)
        {
            string jsonStr = names[1];
        }

        //调用到 C,C C端会处理逻辑
        MessageDispatcher.SendMessage(DispatcherName.SDK_CALL_BACK_LOGIN_SDK);
    }

    /// <summary>
    /// 接入 SDK 支付
    /// </summary>
    /// <param name="productId">商品编号</param>
    /// <param name="productName">商品名字</param>
    /// <param name="price">单价(元)</param>
    /// <param name="flowId">流水号</param>
    /// <param name="serverId">区服ID</param>
    /// <param name="serverName">区服名称</param>
    /// <param name="playerId">玩家ID</param>
    /// <param name="playerName">玩家名称</param>
    /// <param name="playerLevel">玩家级别</param>
    /// <param name="vipLevel">Vip级别</param>
    public void Pay(string productId, string productName, string price, string flowId, string serverId,
        string serverName, string playerId, string playerName, string playerLevel, string vipLevel)
    {
    		// price must parse as an integer. int.Parse throws otherwise (for example on "6.5"),
    		// before any message or SDK call is made.
    		int num = int.Parse(price);
        if (_platformSender == null)
        {
            // Without a sender, a "failed" pay result is broadcast at once.
            MessageDispatcher.SendMessage(null, DispatcherName.SDK_CALL_BACK_PAY, "failed");
        }
        else
        {
            _platformSender.DefaultCallMethod("pay", productId, productName, price, flowId, serverId, serverName,
            playerId, playerName, playerLevel, vipLevel);
        }
    }

    /// <summary>
    /// 支付回调
    /// </summary>
    /// <param name="value"></param>
    private void PayCallback(string value)
    {
        LogUtil.Log("接收到安卓端支付回调消息,value = " + value);
        // The SDK's pay result string is rebroadcast unchanged to listeners.
        MessageDispatcher.SendMessage(null, DispatcherName.SDK_CALL_BACK_PAY, value);
    }

    public bool CanPay(string price)
    {
        if (_platformSender == null)
        {
            return false;
        }

        // Returns the SDK's answer converted to bool by the generic call.
        return _platformSender.DefaultCallMethod<bool>("canPay", price);
    }

    public int GetMaxAmount()
    {
        if (_platformSender == null)
        {
            return 0;
        }

        return _platformSender.DefaultCallMethod<int>("getMaxAmount");
    }

    public int GetLeftAmount()
    {
        if (_platformSender == null)
        {
            return 0;
        }

        return _platformSender.DefaultCallMethod<int>("getLeftAmount");
    }

    /// <summary>
    /// 玩家升级接口
    /// 
    /// 登陆成功后玩家发生升级
    /// </summary>
    /// <param name="playerLevel"></param>
    /// <param name="playerName"></param>
    /// <param name="levelId"></param>
    public void SetRole(string playerLevel, string playerName, int levelId)
    {
        if (_platformSender == null)
        {
            return;
        }

        // levelId is passed as an int, while the level and name are passed as strings.
        _platformSender.DefaultCallMethod("setRole", playerLevel, playerName, levelId);
    }

    /// <summary>
    /// 玩家创建角色接口
    /// 
    /// 玩家创建游戏角色成功
    /// </summary>
    /// <param name="playerLevel"></param>
    /// <param name="playerName"></param>
    /// <param name="levelId"></param>
    public void CreateRole(string playerLevel, string playerName, int levelId)
    {
        if (_platformSender == null)
        {
            return;
        }

        _platformSender.DefaultCallMethod("createRole", playerLevel, playerName, levelId);
    }

    /// <summary>
    /// 退出
    /// </summary>
    /// <param name="playerId"></param>
    public void Logout(string playerId)
    {
        if (_platformSender == null)
        {
            // Without a sender, listeners get the logout message with a null value.
            MessageDispatcher.SendMessage(null, DispatcherName.SDK_CALL_BACK_LOG_OUT, null);
        }
        else
        {
            // The SDK method is named "loginOut", not "logout".
            _platformSender.DefaultCallMethod("loginOut", playerId);
        }
    }

    /// <summary>
    /// 退出回调
    /// </summary>
    private void LogoutCallback(string value)
    {
        LogUtil.Log("接收到安卓端登出游戏回调消息,attachJson = " + value);
        // The flag is cleared before listeners are told, so they already see the logged-out state.
        IsLoginedAuthentication = false;
        MessageDispatcher.SendMessage(null, DispatcherName.SDK_CALL_BACK_LOG_OUT, value);
    }

    /// <summary>
    /// // quitGame 退出游戏
    /// 
    /// 游戏退出，点击退出按钮，或者玩家退出游戏，执行该方法。
    /// </summary>
    /// <param name="playerId">玩家ID(支持角色弹窗退出参数)</param>
    public void QuitGame(string playerId = "")
    {		
        LogUtil.Log("QuitGame!!!SDKManager!");
        if (_platformSender == null)
        {
            MessageDispatcher.SendMessage(null, DispatcherName.SDK_CALL_BACK_QUIT_GAME, null);
        }
        else
        {
            _platformSender.DefaultCallMethod("quitGame", playerId);
        }
    }

    /// <summary>
    /// 退出游戏回调
    /// </summary>
    private void QuitGameCallback(string value)
    {
        LogUtil.Log("接收到安卓端退出游戏回调消息,value = " + value);
        MessageDispatcher.SendMessage(null, DispatcherName.SDK_CALL_BACK_QUIT_GAME, value);
    }

    /// <summary>
    /// 销毁：
    /// </summary>
    void OnDestroy()
    {
        // Destroying this component triggers QuitGame with an empty playerId. That either calls
        // the SDK's quitGame or, without a sender, broadcasts the quit message.
        QuitGame();		
    }
}
