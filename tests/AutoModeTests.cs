// Auto (idle) mode, from the city's Btn_Auto: its settings page, the battle, x3, the best record, retry and the end.
using StandIn;
using Xunit;

/// <summary>
/// Every test begins with Game.StartNew, directly or through StartAuto. It then drives the game by
/// clicking named objects, setting controls through Driver and running simulated seconds. It checks
/// the shown texts, the open windows, the BattleManager singleton, and the JSON that MemoryHelper
/// keeps for the auto settings and the best record.
/// </summary>
public class AutoModeTests
{
    /// <summary>
    /// This is a property, so BattleManager.getInstance is called again on each use and no
    /// reference is kept from an earlier read.
    /// </summary>
    static BattleManager Battle => BattleManager.getInstance();

    /// <summary>
    /// Parses the stored auto settings JSON on every read, so each assertion sees what was saved at
    /// that moment rather than what the page shows.
    /// </summary>
    static BattleSettings Saved => JsonHelper.DeserializeObject<BattleSettings>(MemoryHelper.GetAutoSettings());

    // A new user opens Page_Auto and starts; back on Page_Battle when the battle has just begun.
    static void StartAuto()
    {
        Game.StartNew();
        Game.Click("Btn_Auto");
        Game.Click("Btn_StartGame", 0);
        // Returns only after Game.Until sees Page_Battle as the top window, so callers start with
        // the battle just begun.
        Game.Until(() => Game.Top == "Page_Battle");
    }

    // The player puts the falling piece where the physics would have, resting on the floor.
    static void Land(float y)
    {
        var name = Battle.CurrentTetrisPieces.name;
        // x is always 0, so every piece lands in the same column. Callers pass heights that rise
        // as pieces stack, and 13 where the game is meant to end.
        Driver.Place(name, 0, y);
        Driver.Collide(name, "Wall_Bottom");
    }

    // Lands the piece, waits for the next and lets a block of it touch a same-numbered one of the landed piece.
    static int LandAndMerge()
    {
        // Keeps the landed piece's reference so that the wait below can tell when a new current
        // piece has replaced it.
        var landed = Battle.CurrentTetrisPieces;
        Land(1.3f);
        Game.Until(() => Battle.CurrentTetrisPieces != landed);
        // Takes the first pair of blocks with equal numbers, with the new block colliding into the
        // landed one. The return value is the score the tests expect for that merge: the number
        // doubled, then times ten, so two 4 blocks give 80.
        foreach (var a in landed.TetrisBlocks)
            foreach (var b in Battle.CurrentTetrisPieces.TetrisBlocks)
                if (a.Number == b.Number)
                {
                    Driver.Collide(b.name, a.name);
                    // Gives the merge half a second of run before the caller reads the score.
                    Driver.Run(0.5f);
                    return a.Number * 2 * 10;
                }
        // Reached when no block of the new piece shares a number with any block of the landed one.
        throw new InvalidOperationException("no two blocks alike");
    }

    [Fact]
    public void SettingsPageShowsSavesSnapsSwitchesResetsAndGoesBack()
    {
        Game.StartNew();
        Game.Click("Btn_Auto");
        // A new user's page shows a best of 0 and weight 1 at 50.
        Assert.Equal("Page_Auto", Game.Top);
        Assert.Equal("0", Game.Text("Txt_Best"));
        Assert.Equal("50", Game.Text("Txt_Value_1"));

        Driver.Set("Sld_BlockSize", 2.5f);
        Assert.Equal("2.5", Game.Text("Txt_Value_BlockSize"));
        Assert.Equal(2.5f, Saved.BlockSize);
        // Setting 10 reads back as 20 on the slider, on its label and in the saved Weight_1, so
        // the value the page keeps can differ from the one given.
        Driver.Set("Sld_1", 10);
        Assert.Equal(20, Game.Number("Sld_1"));
        Assert.Equal("20", Game.Text("Txt_Value_1"));
        Assert.Equal(20, Saved.Weight_1);

        // The toggle swaps which label is shown: off shows Txt_Gravity_Drop and hides
        // Txt_ConstantSpeed, and on does the reverse.
        Assert.Null(Game.Shown("Txt_ConstantSpeed"));
        Driver.Set("Tog_IsConstantSpeed", true);
        Assert.Null(Game.Shown("Txt_Gravity_Drop"));
        Driver.Set("Sld_ConstantSpeed", 7);
        Assert.Equal("7", Game.Text("Txt_ConstantSpeed"));
        Assert.True(Saved.IsConstantSpeed);

        // Reset brings back 50, 1 and 5 and hides constant speed again.
        Game.Click("Btn_ResetSettings");
        Assert.Equal("50", Game.Text("Txt_Value_1"));
        Assert.Equal("1", Game.Text("Txt_Value_BlockSize"));
        Assert.Equal("5", Game.Text("Txt_Gravity_Drop"));
        Assert.Null(Game.Shown("Txt_ConstantSpeed"));
        // Comparing both as JSON text checks every serialized field of the saved settings against
        // BattleHelper.AutoSettings in one assertion.
        Assert.Equal(JsonHelper.SerializeObject(BattleHelper.AutoSettings), JsonHelper.SerializeObject(Saved));

        // Set just before leaving by Btn_Back, so the check below shows the value was saved with
        // no further step.
        Driver.Set("Sld_8", 80);
        Game.Click("Page_Auto/SafePanel/Top/TopLeft/Btn_Back");
        Assert.Equal("Page_City", Game.Top);
        Assert.Equal(80, Saved.Weight_8);
    }

    [Fact]
    public void BattleRunsWithTheSavedSettingsCountsTimeAndScoreAndIsKept()
    {
        Game.StartNew();
        Game.Click("Btn_Auto");
        Driver.Set("Sld_BlockSize", 2);
        Driver.Set("Tog_IsConstantSpeed", true);
        Driver.Set("Sld_ConstantSpeed", 4);
        Game.Click("Page_Auto/SafePanel/Top/TopLeft/Btn_Back");
        // After this click the test waits for Page_Battle. The asserts below then read the values
        // saved on Page_Auto back from the battle.
        Game.Click("Btn_Auto", 0);
        Game.Until(() => Game.Top == "Page_Battle");

        Assert.Equal(2, Battle.Settings.BlockSize);
        // Constant speed 4 shows as a downward velocity of exactly -4.
        Assert.Equal(-4, Battle.CurrentTetrisPieces.GetRigidbody().velocity.y);
        // In auto mode only the auto score is shown; the normal score and height texts are not.
        Assert.NotNull(Game.Shown("Tran_Auto/Txt_Score_Auto"));
        Assert.Null(Game.Shown("Tran_Score/Txt_Score"));
        Assert.Null(Game.Shown("Tran_BuildingHeight/Txt_Height"));
        Assert.Equal("00:00:00", Game.Text("Tran_Auto/Image/Txt_Time"));
        // A run of 3.1 s gives 00:00:03 because the clock shows whole seconds. The extra tenth
        // keeps the check off the boundary.
        Driver.Run(3.1f);
        Assert.Equal("00:00:03", Game.Text("Tran_Auto/Image/Txt_Time"));

        // Btn_Mask speeds the falling piece up to -100, even with constant speed on.
        Game.Click("Btn_Mask");
        Assert.True(Battle.CurrentTetrisPieces.IsSpeedUp);
        Assert.Equal(-100, Battle.CurrentTetrisPieces.GetRigidbody().velocity.y);

        var score = LandAndMerge();
        Assert.Equal(score.ToString(), Game.Text("Txt_Score_Auto"));

        // Going home from pause keeps the game. The city's Txt_Auto changes to the continue label,
        // and Btn_Auto returns to Page_Battle with the same score.
        Game.Click("Btn_Pause");
        Game.Click("Page_BattlePause/Btn_Home", 2);
        Assert.Equal("继续挂机", Game.Text("Txt_Auto"));
        Game.Click("Btn_Auto", 2);
        Assert.Equal("Page_Battle", Game.Top);
        Assert.Equal(score.ToString(), Game.Text("Txt_Score_Auto"));
    }

    [Fact]
    public void TimesThreeAfterTheAdCountsDownAndCloseKeepsNormalSpeed()
    {
        StartAuto();
        // The x3 confirm page stops the battle clock: the time text is unchanged 2 s later.
        Game.Click("Btn_Multiply");
        Assert.Equal("Page_MultiplyConfirm", Game.Top);
        var time = Game.Text("Tran_Auto/Image/Txt_Time");
        Driver.Run(2);
        Assert.Equal(time, Game.Text("Tran_Auto/Image/Txt_Time"));
        // Closing without the ad leaves no x3 countdown.
        Game.Click("Page_MultiplyConfirm/Image/Btn_Close", 0.1f);
        Assert.Equal("Page_Battle", Game.Top);
        Assert.Null(Game.Shown("Txt_MultiplyTime"));
        // a landed piece's next one comes after StartTurnInterval (1 s) of game time
        var landed = Battle.CurrentTetrisPieces;
        Land(1.3f);
        // At normal speed the next piece has not come 0.5 s after landing. The further 0.6 s
        // passes the 1 s interval, so the next step starts with a fresh piece.
        Driver.Run(0.5f);
        Assert.Same(landed, Battle.CurrentTetrisPieces);
        Driver.Run(0.6f);

        Game.Click("Btn_Multiply");
        Game.Click("Page_MultiplyConfirm/Image/Btn_PlayAds", 0.1f);
        Assert.Equal("Page_Battle", Game.Top);
        // After the ad, x3 starts with a countdown of 480.
        Assert.Equal("480", Game.Text("Txt_MultiplyTime"));
        landed = Battle.CurrentTetrisPieces;
        Land(4f);
        // With x3 on, the same 1 s interval ends within 0.5 s of run.
        Driver.Run(0.5f);
        Assert.NotSame(landed, Battle.CurrentTetrisPieces);
        Driver.Run(1.5f);
        // Two seconds of run after the ad (0.5 + 1.5) take 2 off the countdown.
        Assert.Equal("478", Game.Text("Txt_MultiplyTime"));
        // While x3 runs, Btn_Multiply opens no confirm page.
        Game.Click("Btn_Multiply");
        Assert.Equal("Page_Battle", Game.Top);

        // 488 s is more than the 478 left, so x3 has ended, and the interval is back to more than
        // 0.5 s.
        Driver.Run(488);
        Assert.Null(Game.Shown("Txt_MultiplyTime"));
        landed = Battle.CurrentTetrisPieces;
        Land(7f);
        Driver.Run(0.5f);
        Assert.Same(landed, Battle.CurrentTetrisPieces);
    }

    [Fact]
    public void BestRecordPausesShowsBestScoreAndTimeAndCloseResumes()
    {
        StartAuto();
        var score = LandAndMerge();
        Driver.Run(2);
        // The popup's max score is the merge score, and its time equals the battle clock when it
        // opened.
        Game.Click("Btn_AutoMax");
        Assert.Equal("Page_BattleAutoInfo", Game.Top);
        Assert.Equal(score.ToString(), Game.Text("Page_BattleAutoInfo/Image/Txt_MaxScore"));
        var time = Game.Text("Tran_Auto/Image/Txt_Time");
        Assert.Equal(time, Game.Text("Page_BattleAutoInfo/Image/Txt_Time"));
        // While the popup is open, the battle clock does not move.
        Driver.Run(2);
        Assert.Equal(time, Game.Text("Tran_Auto/Image/Txt_Time"));
        Game.Click("Page_BattleAutoInfo/Image/Btn_Close");
        Assert.Equal("Page_Battle", Game.Top);
        // After Close, one second of run moves the clock again.
        Driver.Run(1);
        Assert.NotEqual(time, Game.Text("Tran_Auto/Image/Txt_Time"));
    }

    [Fact]
    public void RetryConfirmEndsTheGameAndOpensTheSettingsPageInTheCity()
    {
        StartAuto();
        var score = LandAndMerge();
        Driver.Run(1);
        Game.Click("Btn_Pause");
        // Retry from pause asks for confirmation first.
        Game.Click("Page_BattlePause/Btn_Retry");
        Assert.Equal("Page_RetryConfirm", Game.Top);
        Game.Click("Page_RetryConfirm/Btn_Confirm", 2);
        // Confirming ends the game. Page_Auto opens over the city, the best becomes the ended
        // game's score, and Txt_Auto shows its plain label again.
        Assert.Equal(new[] { "Page_City", "Page_Auto" }, Game.Windows);
        Assert.Equal(score.ToString(), Game.Text("Txt_Best"));
        Assert.Equal("挂机模式", Game.Text("Txt_Auto"));
    }

    [Fact]
    public void DeadLineEndsTheGameWithItsRecordAndTheBestIsKept()
    {
        StartAuto();
        var score = LandAndMerge();
        // Landing at 13 ends the game, but only after more than 3 s and no more than 4 s of run.
        Land(13);
        Driver.Run(3);
        Assert.Equal("Page_Battle", Game.Top);
        Driver.Run(1);
        Assert.Equal("Page_BattleFirstEnd", Game.Top);
        // Btn_NextTime on the first end page leads to the success page.
        Game.Click("Btn_NextTime");
        Assert.Equal("Page_BattleSuccess", Game.Top);
        Assert.Equal(Battle.GetMaxNumber().ToString(), Game.Text("Txt_MaxMerge_Auto"));
        // The highest number is at least the merged value, score / 10, which is 8 for a score of
        // 80.
        Assert.True(Battle.GetMaxNumber() >= score / 10);
        Assert.Equal(score.ToString(), Game.Text("Page_BattleSuccess/SafePanel/Tran_Auto/Txt_Score_Auto"));
        // The end page's time equals the battle clock's text and is not zero, since the game ran
        // for seconds.
        var time = Game.Text("Page_BattleSuccess/SafePanel/Tran_Auto/Txt_Time");
        Assert.Equal(Game.Text("Tran_Auto/Image/Txt_Time"), time);
        Assert.NotEqual("00:00:00", time);

        // the best-record popup, opened behind the end and closed, leaves the game ended
        Game.Click("Btn_Hide");
        Game.Click("Btn_AutoMax");
        Game.Click("Page_BattleAutoInfo/Image/Btn_Close", 2);
        Assert.Equal(new[] { "Page_Battle" }, Game.Windows);
        // Btn_OpenEndPanel brings the success page back for the retry below.
        Game.Click("Btn_OpenEndPanel");

        // a new game, shorter and scoring nothing, counts its own time and leaves the best as it was
        Game.Click("Page_BattleSuccess/SafePanel/Btn_Retry");
        // Retry restarts the clock at 00:00:00.
        Assert.Equal("00:00:00", Game.Text("Tran_Auto/Image/Txt_Time"));
        Land(13);
        Driver.Run(4);
        Game.Click("Btn_NextTime");
        Assert.Equal("0", Game.Text("Page_BattleSuccess/SafePanel/Tran_Auto/Txt_Score_Auto"));
        // The stored best keeps the first game's score and time. The time is formatted as HH:MM:SS
        // so that it can be compared with the text shown on the first end page.
        var best = JsonHelper.DeserializeObject<AutoMaxData>(MemoryHelper.GetAutoMaxInfo());
        Assert.Equal(score, best.GetBiggerScore());
        Assert.Equal(time, TimeHelper.ConvertTimeToString(best.MaxGameTime, TimeFormat.HH_MM_SS));
    }
}
