/*
 * Tests of the saved profile, the developer panel, the permanent windows, the failed-battle page
 * and the SDK bridge, run frame by frame through Driver and Game. Each test starts with
 * Game.StartNew, and Game.Restart ends the game and starts it again over the same files on disk,
 * which is how the tests check what was written. Profile always reads the live UserData, so after
 * a restart it shows what was loaded. SavedFile reads the save file back as text, while the raw
 * bytes are checked separately. Play runs the player program itself with scripted standard input.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class SaveAndDialogTests
{
    static UserData Profile => SingletonBehaviour<UserDataManager>.instance.UserData;

    /// <summary>
    /// The true argument is relied on to give back readable JSON; the raw bytes read with
    /// File.ReadAllBytes do not contain the key names.
    /// </summary>
    static string SavedFile() => FileHelper.ReadStringFromFile(PathTool.UserDataPath, true);

    [Fact]
    public void FirstStartWritesAnEncryptedFileWithANewIdOnTheTimerAndTheNextStartReadsIt()
    {
        Game.StartNew();
        // On the first start the new UserId is the device's unique identifier.
        Assert.Contains("\"UserId\": \"" + SystemInfo.deviceUniqueIdentifier + "\"", SavedFile());
        Assert.DoesNotContain("UserId", System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(PathTool.UserDataPath)));

        Profile.UserName = "Ann";
        SingletonBehaviour<UserDataManager>.instance.SetUserDataDirty();
        Driver.Frame();
        // A dirty flag is not written on the very next frame, only once a full second of frames
        // has run.
        Assert.Contains("\"UserName\": null", SavedFile());
        Driver.Run(1);
        Assert.Contains("\"UserName\": \"Ann\"", SavedFile());

        // A change within the last second is written on quit, over the longer text before it.
        Profile.UserName = "A";
        SingletonBehaviour<UserDataManager>.instance.SetUserDataDirty();
        Game.Restart();
        Assert.Equal("A", Profile.UserName);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Profile.UserId);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void AnEmptyUserDataFileIsReportedAndTheGameGoesOnWithAFreshProfile()
    {
        Game.StartNew();
        Game.Click("Btn_FunnyBtns");
        Game.Click("Btn_Support", 1.5f);
        // The save is emptied after a support click, so the count of 0 after the restart shows a
        // fresh profile, not the old one.
        File.WriteAllBytes(PathTool.UserDataPath, new byte[0]);
        Game.Restart();
        Assert.Contains(Driver.Errors, e => e.Contains("客户端存档为空"));
        Assert.Equal("Page_City", Game.Top);
        Assert.Equal(0, Profile.AdsCount);
        Game.Click("Btn_FunnyBtns");
        Assert.Equal("您已经支持我们0次了！", Game.Text("Txt_AdsCount"));
    }

    [Fact]
    public void SupportCountGrowsAndSurvivesARestartAndMoreGamesOpensTheHomePage()
    {
        Game.StartNew();
        Game.Click("Btn_FunnyBtns");
        Game.Click("Btn_Support");
        Game.Click("Btn_Support", 1.5f);
        Assert.Equal("您已经支持我们2次了！", Game.Text("Txt_AdsCount"));
        Game.Click("Btn_MoreGames");
        // Btn_MoreGames hands exactly one URL to Driver.OpenedUrls.
        Assert.Equal(new[] { "https://example.com/games" }, Driver.OpenedUrls);

        Game.Restart();
        Game.Click("Btn_FunnyBtns");
        Assert.Equal("您已经支持我们2次了！", Game.Text("Txt_AdsCount"));
    }

    // The player run as its users run it, with these commands on its standard input.
    static void Play(string commands)
    {
        // Console.SetIn replaces standard input, so the player reads these lines as its commands.
        Console.SetIn(new StringReader(commands));
        // The entry point of the assembly named "player" is invoked with no arguments and runs
        // until a quit command or the game's own quit.
        System.Reflection.Assembly.Load("player").EntryPoint.Invoke(null, new object[] { new string[0] });
    }

    [Fact]
    public void WhenThePlayerEndsTheChangesOfItsLastSecondAreOnDiskForTheNextStart()
    {
        Game.StartNew();
        Play("wait 3\nclick Btn_FunnyBtns\nwait 0.1\nclick Btn_Support\nclick Btn_Support\nquit\n");
        // Quit comes right after the clicks, within the second before the save timer, yet the
        // count of 2 is on disk.
        Assert.Contains("\"AdsCount\": 2", SavedFile());

        // The game's own quit, from the tips after Delete archive, ends the player at once.
        Play("wait 3\n" + string.Concat(Enumerable.Repeat("click Btn_QuadraClick\n", 4)) + "click Permanent_GoldenFinger/Btn_Close\n"
            + "click Btn_DeleteArchive\nclick Permanent_Tips/Tran_OneBtn/Btn_Center\n");
        Assert.Contains("\"AdsCount\": 0", SavedFile());
    }

    static void ClickTimes(string path, int times)
    {
        // Clicks 0.1 s apart count as one quick run.
        for (int i = 0; i < times; i++) Game.Click(path, 0.1f);
    }

    [Fact]
    public void FourQuickClicksShowTheDeveloperPanelWhoseToolsWork()
    {
        Game.StartNew();
        Assert.Null(Game.Shown("Txt_Close"));
        ClickTimes("Btn_QuadraClick", 3);
        Driver.Run(1);
        // The one-second pause restarted the count, so three more clicks still do not open the
        // panel; the next click is the fourth in a row and opens it.
        ClickTimes("Btn_QuadraClick", 3);
        Assert.Null(Game.Shown("Txt_Close"));
        ClickTimes("Btn_QuadraClick", 1);
        Assert.Equal("打开", Game.Text("Txt_Close"));
        Assert.Null(Game.Shown("Ipt_ChangeTempDeviceId"));

        Game.Click("Permanent_GoldenFinger/Btn_Close");
        Assert.Equal("关闭", Game.Text("Txt_Close"));
        // Set answers true once it has found and filled the input; the value becomes the temporary
        // device id.
        Assert.True(Driver.Set("Ipt_ChangeTempDeviceId", "dev-7"));
        Assert.Equal("dev-7", MemoryHelper.GetTempDeviceId());
        // Four more quick clicks hide the panel and its input again.
        ClickTimes("Btn_QuadraClick", 4);
        Assert.Null(Game.Shown("Txt_Close"));
        Assert.Null(Game.Shown("Ipt_ChangeTempDeviceId"));

        ClickTimes("Btn_QuadraClick", 4);
        Assert.Equal("打开", Game.Text("Txt_Close"));
        Game.Click("Permanent_GoldenFinger/Btn_Close");
        Game.Click("Btn_FunnyBtns");
        Game.Click("Btn_Support");
        Game.Click("Btn_DeleteArchive");
        // Deleting the archive resets the profile to the device id with a count of 0 and removes
        // the temporary device id.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Profile.UserId);
        Assert.Equal(0, Profile.AdsCount);
        Assert.False(MemoryHelper.ExistTempDeviceId());
        Assert.Equal("重新初始化玩家数据后，需要重新进入游戏！", Game.Text("Permanent_Tips/Txt_TipsContent"));
        // The tips show only the center button, and the game quits only when it is clicked.
        Assert.Null(Game.Shown("Txt_LeftBtn"));
        Assert.False(Driver.QuitCalled);
        Game.Click("Btn_Center");
        Assert.True(Driver.QuitCalled);
        Assert.Contains("\"AdsCount\": 0", SavedFile());
    }

    [Fact]
    public void TipsRunTheClickedButtonsCallbackAndCloseAndShowATitleOnlyWhenSetAfterShow()
    {
        Game.StartNew();
        var tips = SingletonWindow<Permanent_Tips>.instance;
        var ran = "";
        // Each callback appends its letter, so ran records which buttons ran their callbacks and
        // in what order.
        void Two() => tips.Show("Sure?", () => ran += "L", () => ran += "R");

        Two();
        tips.SetTitle("Title");
        Assert.Equal("Sure?", Game.Text("Txt_TipsContent"));
        Assert.Equal("确定", Game.Text("Txt_LeftBtn"));
        Assert.Equal("取消", Game.Text("Txt_RightBtn"));
        Assert.Equal("Title", Game.Text("Txt_Title"));
        Assert.Null(Game.Shown("Txt_Center"));
        Game.Click("Btn_Left");
        Assert.False(tips.IsShow());

        // A title set before Show is cleared by Show; only a title set after Show appears.
        tips.SetTitle("Early");
        Two();
        Assert.Null(Game.Shown("Txt_Title"));
        Game.Click("Btn_Right");
        Two();
        // Closing through Btn_Close runs neither callback, which is why ran ends as "LRC".
        Game.Click("Permanent_Tips/Btn_Close");
        Assert.False(tips.IsShow());

        tips.Show("One", () => ran += "C");
        Assert.Null(Game.Shown("Txt_LeftBtn"));
        Game.Click("Btn_Center");
        Assert.Equal("LRC", ran);
        Assert.False(tips.IsShow());
    }

    [Fact]
    public void LoadingFillsItsBarAndReportsCompletionAfterASecond()
    {
        Game.StartNew();
        var loading = Permanent_Loading.instance;
        var done = 0;
        loading.Show();
        // A handler assigned after Show still fires when loading completes.
        loading.HandleLoadingComplete = () => done++;
        Driver.Run(0.9f);
        Assert.Equal(0, done);
        Assert.True(Game.Number("Sld_Progress") < 1);
        Driver.Run(0.2f);
        Assert.Equal(1, done);
        Assert.True(loading.LoadingComplete);
        Assert.Equal(1, Game.Number("Sld_Progress"));

        loading.Show();
        Driver.Run(0.6f);
        // A second Show restarts the second: 1.2 s after the first Show nothing has fired, while
        // 1.1 s after the second Show the handler fires once.
        loading.Show();
        loading.HandleLoadingComplete = () => done++;
        Driver.Run(0.6f);
        Assert.Equal(1, done);
        Driver.Run(0.5f);
        Assert.Equal(2, done);

        loading.Show();
        loading.HandleLoadingComplete = () => done++;
        // Closing before the second has passed means the handler never runs.
        loading.Close();
        Driver.Run(1.5f);
        Assert.Equal(2, done);
    }

    [Fact]
    public void ShadeDimsBehindAPopupThatAsksAndFadesWhenAnimated()
    {
        Game.StartNew();
        var shade = Permanent_Shade.instance;
        // Opening Page_RetryConfirm shows the shade; Cancel hides it and returns to Page_City.
        SingletonBehaviour<UIController>.instance.ShowWindow("Page_RetryConfirm");
        Assert.True(shade.IsShow());
        Game.Click("Btn_Cancel");
        Assert.False(shade.IsShow());
        Assert.Equal("Page_City", Game.Top);

        var done = 0;
        // An animated Show starts at alpha 0 and reaches 0.8 within 0.4 s.
        shade.Show(true, 0.8f, () => done++);
        Assert.Equal(0, shade.Img_Shade.color.a);
        Driver.Run(0.4f);
        Assert.Equal(0.8f, shade.Img_Shade.color.a, 3);
        // The fade-out is still visible and lighter at 0.15 s and hidden by 0.4 s, by which point
        // both callbacks have run.
        shade.Close(true, 0.8f, () => done++);
        Driver.Run(0.15f);
        Assert.True(shade.IsShow() && shade.Img_Shade.color.a < 0.8f);
        Driver.Run(0.25f);
        Assert.False(shade.IsShow());
        Assert.Equal(2, done);
        // A Show without animation sets the alpha and runs its callback at once.
        shade.Show(false, 0.5f, () => done++);
        Assert.Equal(0.5f, shade.Img_Shade.color.a);
        Assert.Equal(3, done);

        // a plain Show during a fade-out stops it: the shade stays shown at its alpha
        shade.Close(true, 0.5f, () => done++);
        Driver.Run(0.1f);
        shade.Show(false, 0.6f, () => done++);
        Driver.Run(0.4f);
        Assert.True(shade.IsShow());
        Assert.Equal(0.6f, shade.Img_Shade.color.a);
        // The count reaches only 4, so the interrupted Close never runs its callback; only the
        // plain Show's callback ran.
        Assert.Equal(4, done);
    }

    [Fact]
    public void GoldShowsAndHidesWithAndWithoutItsAnimation()
    {
        Game.StartNew();
        var gold = Permanent_Gold.instance;
        var panel = (RectTransform)gold.Tran_Gold;
        var done = 0;
        gold.Show(false, () => done++);
        Assert.True(gold.IsShow());
        // A Show without animation places the panel at (218, -79) and runs its callback at once.
        Assert.Equal(new Vector2(218, -79), panel.anchoredPosition);
        gold.Close(false, () => done++);
        Assert.False(gold.IsShow());
        Assert.Equal(2, done);
        gold.Show(false, () => done++);
        gold.Close(true, () => done++); // no animated Show yet: it closes at once
        Assert.False(gold.IsShow());
        Assert.Equal(4, done);

        gold.Show(true, () => done++);
        // An animated Show starts the panel at y 2000 and finishes after 0.5 s and within 1.5 s;
        // an animated Close takes as long before hiding.
        Assert.Equal(new Vector2(218, 2000), panel.anchoredPosition);
        Driver.Run(0.5f);
        Assert.Equal(4, done);
        Driver.Run(1);
        Assert.Equal(5, done);
        gold.Close(true, () => done++);
        Driver.Run(0.5f);
        Assert.True(gold.IsShow());
        Driver.Run(1);
        Assert.False(gold.IsShow());
        Assert.Equal(6, done);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void CircleLoadingTurnsWhileShown()
    {
        Game.StartNew();
        var circle = Permanent_CircleLoading.instance;
        var img = circle.Img_Circle.transform;
        circle.Show();
        var before = img.rotation;
        Driver.Run(0.5f);
        // Rotation changes while the circle is shown and stays fixed once it is closed.
        Assert.NotEqual(before, img.rotation);
        circle.Close();
        before = img.rotation;
        Driver.Run(0.5f);
        Assert.Equal(before, img.rotation);
    }

    [Fact]
    public void BattleFailedShowsOneOrTwoScoresFadesTheirMarksAndItsButtonsWork()
    {
        Game.StartNew();
        var ui = SingletonBehaviour<UIController>.instance;
        // One score fills Txt_Step_1 and hides Txt_Step_2; two scores fill Txt_Step_2 and
        // Txt_Step_3 and hide Txt_Step_1; 120.0 is shown as "120".
        ui.ShowWindow("Page_BattleFailed", 120.0);
        Assert.Equal("Page_BattleFailed", Game.Top);
        Assert.Equal("120", Game.Text("Txt_Step_1"));
        Assert.Null(Game.Shown("Txt_Step_2"));
        var x1 = Driver.Find("Txt_X_1").GetComponent<UnityEngine.UI.Text>();
        // The marks start fully transparent and are opaque after 1.5 s.
        Assert.Equal(0, x1.color.a);
        Driver.Run(1.5f);
        Assert.Equal(1, x1.color.a);
        Game.Click("Btn_Home");
        Assert.Equal("Page_City", Game.Top);

        ui.ShowWindow("Page_BattleFailed", 30.0, 45.0);
        Assert.Null(Game.Shown("Txt_Step_1"));
        Assert.Equal("30", Game.Text("Txt_Step_2"));
        Assert.Equal("45", Game.Text("Txt_Step_3"));
        Driver.Run(1.5f);
        Assert.Equal(1, Driver.Find("Txt_X_3").GetComponent<UnityEngine.UI.Text>().color.a);
        Assert.Contains("sfx_defeat", Driver.PlayedSounds);
        Game.Click("Btn_Retry");
        Assert.Equal("Page_City", Game.Top);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void SdkBridgeRunsThroughTheAndroidStandInAndNothingIsPaid()
    {
        Game.StartNew();
        var sdk = SingletonBehaviour<SDKManager>.instance;
        sdk.Login("u1");
        sdk.Pay("p1", "Gems", "6", "f1", "s1", "Server", "u1", "Ann", "3", "0");
        // After Pay nothing can be paid and both amounts are 0; after Logout the session is not
        // authenticated, and no call logs an error.
        Assert.False(sdk.CanPay("6"));
        Assert.Equal(0, sdk.GetMaxAmount());
        Assert.Equal(0, sdk.GetLeftAmount());
        sdk.SetRole("3", "Ann", 2);
        sdk.CreateRole("1", "Ann", 1);
        sdk.Logout("u1");
        sdk.QuitGame("u1");
        Assert.False(sdk.IsLoginedAuthentication);
        Assert.Empty(Driver.Errors);
    }
}
