// Normal mode, from the city's start button to the end of the game, played as the player does.
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class NormalModeTests
{
    /// <summary>
    /// Read anew on each use, so it returns the manager of the game running now.
    /// </summary>
    static BattleManager Bm => BattleManager.getInstance();

    /// <summary>
    /// Instances carry "(Clone)" in their names; the driver's paths are given without it.
    /// </summary>
    static string Name(Component c) => c.name.Replace("(Clone)", "");

    // A new user starts Normal mode.
    static void StartBattle()
    {
        Game.StartNew();
        Game.Click("Btn_StartGame", 3);
        Assert.Equal("Page_Battle", Game.Top);
    }

    /// <summary>
    /// The one screen line containing that text; Single throws when none or several match.
    /// </summary>
    static string Line(string part) => Driver.Screen().Split('\n').Single(l => l.Contains(part));

    // The player puts the current piece where it fell to and reports its contact with the floor.
    static TetrisPieces Land(float x, float y)
    {
        var piece = Bm.CurrentTetrisPieces;
        Driver.Place(Name(piece), x, y);
        Assert.True(Driver.Collide(Name(piece), "Wall_Bottom"));
        return piece;
    }

    static void Drag(float dx, float dy)
    {
        // The press, move and release each take one frame, and the 0.1 s after lets the piece
        // react.
        Driver.Press(500, 900);
        Driver.Frame();
        Driver.Move(500 + dx, 900 + dy);
        Driver.Frame();
        Driver.Release();
        Driver.Run(0.1f);
    }

    static (TetrisBlock a, TetrisBlock b) SamePair(TetrisPieces first, TetrisPieces second) =>
        (from a in first.TetrisBlocks from b in second.TetrisBlocks where a.Number == b.Number select (a, b)).First();

    // From a new start: the first piece lands, the second on it, and two of their blocks merge; gives the score.
    static int Merge()
    {
        // The next piece comes 1.7 s after the landing and is put at 5.5, above the first; a merge
        // scores 20 × the number, so two 4s give 80.
        var first = Land(0, 2);
        Driver.Run(1.7f);
        Driver.Place(Name(Bm.CurrentTetrisPieces), 0, 5.5f);
        var pair = SamePair(first, Bm.CurrentTetrisPieces);
        Driver.Collide(Name(pair.a), Name(pair.b));
        return 20 * pair.a.Number;
    }

    // Each block on the board: its number and where it stands.
    static string Board() => string.Join(" ", Bm.TetrisParent.GetComponentsInChildren<TetrisBlock>()
        .Select(b => $"{b.Number}@{b.transform.position.x:0.00},{b.transform.position.y:0.00}").OrderBy(x => x));

    [Fact]
    public void StartShowsAFallingPieceOfNumberedBlocksAndANextPiece()
    {
        StartBattle();
        var piece = Bm.CurrentTetrisPieces;
        // Every new piece starts at (0, 15.5).
        Assert.Equal(new Vector2(0, 15.5f), piece.GetRigidbody().position);
        Assert.Equal(4, piece.TetrisBlocks.Count);
        foreach (var block in piece.TetrisBlocks)
        {
            Assert.Contains(block.Number, new[] { 1, 2, 4, 8 });
            // The sprite index is 1 + log2 of the number: 1 gives block_1 and 8 gives block_4.
            Assert.Equal("block_" + (1 + (int)Mathf.Log(block.Number, 2)), Game.Sprite(Name(block)));
            Assert.Equal(block.Number.ToString(), Game.Text(Name(block) + "/Text_Number"));
        }
        var points = piece.GetComponent<PolygonCollider2D>().points; // the run's first piece is an L: six corners
        // The expected corners as x, y pairs, matched in order within 0.001.
        var corners = new[] { -1.715f, 2.585f, -1.715f, -2.585f, 1.715f, -2.585f, 1.715f, -0.895f, -0.025f, -0.895f, -0.025f, 2.585f };
        Assert.All(points.SelectMany(p => new[] { p.x, p.y }).Zip(corners), c => Assert.Equal(c.Second, c.First, 0.001f));
        Assert.Equal(6, points.Length);
        var line = piece.GetComponent<LineRenderer>();
        Assert.Equal(7, line.positionCount);
        // The outline has seven points, the last repeating the first to close the six-corner
        // shape.
        Assert.Equal(line.GetPosition(0), line.GetPosition(6));
        // The next piece, whose name ends in --1, waits at (3.60, 17.60).
        Assert.Contains("pos=(3.60, 17.60)", Line("--1:"));
        Assert.Equal("0", Game.Text("Txt_Score"));
        Assert.Equal("1", Game.Text("Txt_Progress_1"));
        Assert.Equal("2", Game.Text("Txt_Progress_2"));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void DragMovesTapRotatesSwipeSpeedsUp()
    {
        StartBattle();
        var body = Bm.CurrentTetrisPieces.GetRigidbody();
        Drag(200, 0);
        // A 200-pixel drag right moves the piece 2 units.
        Assert.Equal(2f, body.position.x, 3);
        Game.Click("Page_Battle/Btn_Mask");
        // A tap on the mask turns the piece a quarter turn, to 270 degrees.
        Assert.Equal(270f, body.rotation, 1);
        Drag(0, -150);
        Assert.True(Bm.CurrentTetrisPieces.IsSpeedUp);
        // A 150-pixel swipe down speeds the piece up to a velocity of 100 straight down.
        Assert.Equal(new Vector2(0, -100), body.velocity);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void LandingMarksThePieceAndTheNextOneFollowsAfterTheInterval()
    {
        StartBattle();
        var first = Land(0, 2);
        Assert.True(first.IsCollided);
        Driver.Run(1.5f);
        // At 1.5 s the landed piece is still the current one; by 1.7 s the next has taken its
        // place.
        Assert.Same(first, Bm.CurrentTetrisPieces);
        Driver.Run(0.2f);
        var second = Bm.CurrentTetrisPieces;
        Assert.Equal("Tetris_O--1", Name(second));
        Assert.Equal(new Vector2(0, 15.5f), second.GetRigidbody().position);
        Assert.Equal(Vector3.one, second.transform.localScale);
        Assert.Contains("pos=(3.60, 17.60)", Line("--2:"));
        // Touching the landed piece, not only the floor, also counts as a landing.
        Assert.True(Driver.Collide(Name(second), Name(first)));
        Assert.True(second.IsCollided);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void SameNumbersFromTwoPiecesMergeIntoTwiceTheNumberAndScore()
    {
        StartBattle();
        var first = Land(0, 2);
        Driver.Run(1.7f);
        var second = Bm.CurrentTetrisPieces;
        var other = (from a in first.TetrisBlocks from b in second.TetrisBlocks where a.Number != b.Number select (a, b)).First();
        Assert.True(Driver.Collide(Name(other.a), Name(other.b)));
        Assert.True(second.IsCollided);
        Assert.Same(second, other.b.ParentPieces);
        // Blocks with different numbers do not merge: the block stays in its piece and the score
        // stays 0.
        Assert.Equal("0", Game.Text("Txt_Score"));
        var pair = SamePair(first, second);
        int number = pair.a.Number;
        // The middle is taken before the merge, where the merged block is expected to appear.
        var middle = (pair.a.transform.position + pair.b.transform.position) / 2;
        Assert.True(Driver.Collide(Name(pair.a), Name(pair.b)));
        Assert.Null(pair.a.ParentPieces);
        // A merge takes both blocks out of their pieces.
        Assert.DoesNotContain(pair.b, second.TetrisBlocks);
        var alone = Driver.Find("block_0").GetComponent<TetrisBlock>(); // the top of the first piece, cut off
        Assert.Null(alone.ParentPieces);
        // The cut-off block has its own Rigidbody2D, so it falls on its own.
        Assert.NotNull(alone.GetComponent<Rigidbody2D>());
        Assert.Equal((20 * number).ToString(), Game.Text("Txt_Score"));
        // The progress slider is the score over 100, so two 2s make 40 and a slider of 0.4.
        Assert.Equal(20 * number / 100f, Game.Number("Sld_Progress"), 3);
        Assert.Contains(Driver.PlayedSounds, s => s.StartsWith("sfx_hecheng"));
        Driver.Run(0.3f);
        // The merged block is added as the last child of TetrisParent, 0.3 s later, with twice the
        // number.
        var merged = Bm.TetrisParent.GetChild(Bm.TetrisParent.childCount - 1).GetComponent<TetrisBlock>();
        Assert.Equal(2 * number, merged.Number);
        Assert.Equal(middle, merged.transform.position);
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void TheBoardIsSavedEverySecondAndRestoredAfterQuittingToTheCity()
    {
        StartBattle();
        int score = Merge();
        Driver.Run(3f); // the next piece comes after 1.6 s, then a save
        Assert.False(string.IsNullOrEmpty(MemoryHelper.GetNormalArchieve()));
        var board = Board();
        // The piece types in child order, so the restored board must bring them back in the same
        // order.
        var pieces = Bm.TetrisParent.GetComponentsInChildren<TetrisPieces>().Select(p => p.TetrisType).ToArray();
        Game.Click("Btn_Pause");
        Game.Click("Page_BattlePause/Btn_Home", 3);
        Assert.Equal("Page_City", Game.Top);
        // Starting again from the city restores the saved board instead of a new one.
        Game.Click("Btn_StartGame", 3);
        Assert.Equal(board, Board());
        Assert.Equal(pieces, Bm.TetrisParent.GetComponentsInChildren<TetrisPieces>().Select(p => p.TetrisType).ToArray());
        Assert.Equal(score.ToString(), Game.Text("Txt_Score"));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void TheDeadLineOffersOneReviveThenEndsTheGameAndKeepsTheBestScore()
    {
        StartBattle();
        int score = Merge();
        Driver.Run(1.7f);
        // The next piece is landed at 13, above the dead line.
        Land(0, 13);
        Driver.Run(1.4f);
        Assert.Equal("Page_Battle", Game.Top);
        // The end comes between 1.4 s and 1.6 s above the line, and the first-end page stops time.
        Driver.Run(0.2f);
        Assert.Equal("Page_BattleFirstEnd", Game.Top);
        Assert.Equal(0f, Time.timeScale);
        Game.Click("Btn_Revive", 0.1f);
        // Reviving starts the explosion, which takes blocks away one at a time.
        Assert.Equal(EBattleStatus.BattleStatus_Explosion1248, Bm.BattleStatus);
        int left = Board().Split(' ').Length;
        Driver.Run(0.2f);
        Assert.Equal(left - 1, Board().Split(' ').Length);
        Driver.Run(3f);
        Assert.Equal(EBattleStatus.BattleStatus_Running, Bm.BattleStatus);
        Assert.Equal("Page_Battle", Game.Top);
        // When the explosion ends, only two four-block pieces remain: 8 blocks.
        Assert.Equal(8, Board().Split(' ').Length); // only the falling piece and the next one are left
        Assert.Equal(new Vector2(0, 15.5f), Bm.CurrentTetrisPieces.GetRigidbody().position);

        Land(0, 13);
        Driver.Run(1.6f);
        // With the revive used, the second crossing goes straight to the success page.
        Assert.Equal("Page_BattleSuccess", Game.Top);
        Assert.Equal(score.ToString(), Game.Text("Txt_Score_Normal"));
        Assert.Equal(Bm.GetMaxNumber().ToString(), Game.Text("Txt_MaxMerge_Normal"));
        // The best score is saved as JSON; spaces are removed before the check.
        Assert.Contains($"\"NewMaxScore\":{score}", MemoryHelper.GetNormalMaxInfo().Replace(" ", ""));
        Game.Click("Page_BattleSuccess/SafePanel/Btn_Home", 3);
        Assert.Equal(score.ToString(), Game.Text("Txt_MaxScore"));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void PauseSwitchesSoundResumesRetriesAfterConfirmAndCancelKeepsItPaused()
    {
        StartBattle();
        Merge();
        Game.Click("Btn_Pause");
        Assert.Equal("Page_BattlePause", Game.Top);
        // The pause page stops time.
        Assert.Equal(0f, Time.timeScale);
        Game.Click("Page_BattlePause/Btn_Music");
        Game.Click("Page_BattlePause/Btn_EffectMusic");
        Assert.False(AudioManager.instance.CanPlayBgAudio);
        Assert.Equal("btn_music_close", Game.Sprite("Page_BattlePause/Btn_Music"));
        Assert.Equal("btn_effectmusic_close", Game.Sprite("Page_BattlePause/Btn_EffectMusic"));
        Game.Click("Page_BattlePause/Btn_Close");
        Assert.Equal("Page_Battle", Game.Top);
        // Closing the pause page starts time again.
        Assert.Equal(1f, Time.timeScale);

        Game.Click("Btn_Pause");
        Game.Click("Page_BattlePause/Btn_Retry");
        Assert.Equal("Page_RetryConfirm", Game.Top);
        Game.Click("Btn_Cancel");
        Assert.Equal("Page_BattlePause", Game.Top);
        // Cancelling the retry goes back to the pause page, with time still stopped.
        Assert.Equal(0f, Time.timeScale);
        Game.Click("Page_BattlePause/Btn_Retry");
        Game.Click("Btn_Confirm");
        Assert.Equal(new[] { "Page_Battle" }, Game.Windows);
        // Confirming leaves only the battle page and starts a new game: score 0 and two fresh
        // pieces.
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("0", Game.Text("Txt_Score"));
        Assert.Equal(8, Board().Split(' ').Length);
        Assert.Equal(new Vector2(0, 15.5f), Bm.CurrentTetrisPieces.GetRigidbody().position);
        Assert.NotNull(Driver.Find("Btn_Pause"));
        // The button that reopens the end page is not there during play.
        Assert.Null(Driver.Find("Btn_OpenEndPanel"));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void EndPageHidesReopensCountsSupportRetriesAndGoesHome()
    {
        StartBattle();
        Land(0, 13);
        Driver.Run(1.6f);
        // Without a merge, landing above the line brings the first-end page; NextTime turns the
        // revive down and moves on to the success page.
        Game.Click("Btn_NextTime");
        Assert.Equal("Page_BattleSuccess", Game.Top);
        Game.Click("Btn_PlayAds");
        // Each press of PlayAds adds one to the user's AdsCount.
        Assert.Equal(1, UserDataManager.instance.UserData.AdsCount);
        Game.Click("Btn_Hide");
        Assert.Equal(new[] { "Page_Battle" }, Game.Windows);
        // With the end page hidden, the pause button is gone too.
        Assert.Null(Driver.Find("Btn_Pause"));
        Game.Click("Btn_OpenEndPanel");
        Assert.Equal("Page_BattleSuccess", Game.Top);
        Game.Click("Page_BattleSuccess/SafePanel/Btn_Retry");
        Assert.Equal(new[] { "Page_Battle" }, Game.Windows);
        Assert.Equal(EBattleStatus.BattleStatus_Running, Bm.BattleStatus);
        Assert.Equal(new Vector2(0, 15.5f), Bm.CurrentTetrisPieces.GetRigidbody().position);
        // A retry from the success page starts a running game with a new piece and the pause
        // button back.
        Assert.NotNull(Driver.Find("Btn_Pause"));

        Land(0, 13);
        Driver.Run(1.6f);
        Game.Click("Btn_NextTime");
        Game.Click("Page_BattleSuccess/SafePanel/Btn_Home", 3);
        Assert.Equal("Page_City", Game.Top);
        Game.Click("Btn_FunnyBtns");
        // The city shows the count of ads played so far.
        Assert.Equal("您已经支持我们1次了！", Game.Text("Txt_AdsCount"));
        Assert.Empty(Driver.Errors);
    }

    // From a new start: pieces land until one brings an eight, which then touches the first piece's eight.
    static void MergeTwoEights()
    {
        StartBattle();
        // The first piece's eight is kept aside to be merged later.
        var eight = Land(0, 2).TetrisBlocks.First(b => b.Number == 8);
        Driver.Run(1.7f);
        // Pieces keep landing at y 2 until the falling one holds an eight.
        while (Bm.CurrentTetrisPieces.TetrisBlocks.All(b => b.Number != 8))
        {
            Land(0, 2);
            Driver.Run(1.7f);
        }
        Driver.Place(Name(Bm.CurrentTetrisPieces), 0, 5.5f);
        Driver.Collide(Name(eight), Name(Bm.CurrentTetrisPieces.TetrisBlocks.First(b => b.Number == 8)));
    }

    [Fact]
    public void TwoEightsMakeASixteenThatReviveSparesAndARestoredGameKeepsItsOneRevive()
    {
        MergeTwoEights();
        // Two eights score 20 × 8 = 160.
        Assert.Equal("160", Game.Text("Txt_Score"));
        // The progress labels move to 2 and 3, and the slider reads 0.3.
        Assert.Equal("2", Game.Text("Txt_Progress_1"));
        Assert.Equal("3", Game.Text("Txt_Progress_2"));
        Assert.Equal(0.3f, Game.Number("Sld_Progress"), 3);
        Driver.Run(1.7f);
        var sixteen = Bm.TetrisParent.GetComponentsInChildren<TetrisBlock>().Single(b => b.Number == 16);
        // 16 gives block_5, as 1 + log2 16 = 5.
        Assert.Equal("block_5", Game.Sprite(Name(sixteen)));

        Land(0, 13);
        Driver.Run(1.6f);
        Game.Click("Btn_Revive", 5f);
        // The revive spares the sixteen: it and two four-block pieces make 9 blocks.
        Assert.Equal(9, Board().Split(' ').Length); // the sixteen, the falling piece and the next one
        Assert.Contains("16@", Board());
        Driver.Run(1f);
        Game.Click("Btn_Pause");
        Game.Click("Page_BattlePause/Btn_Home", 3);
        Game.Click("Btn_StartGame", 3);
        // The restored game keeps the sixteen and the score.
        Assert.Contains("16@", Board());
        Assert.Equal("160", Game.Text("Txt_Score"));
        Land(0, 13);
        Driver.Run(1.6f);
        // The restored game has no revive left, so crossing the line ends it at once.
        Assert.Equal("Page_BattleSuccess", Game.Top);
        Assert.Equal("16", Game.Text("Txt_MaxMerge_Normal"));
        Assert.Empty(Driver.Errors);
    }

    [Fact]
    public void ABlockLeftAboveTheDeadLineByTheReviveGetsItsFullTimeAgain()
    {
        MergeTwoEights();
        Driver.Run(1.7f);
        // The sixteen is moved up to 13, above the dead line.
        Driver.Place(Name(Bm.TetrisParent.GetComponentsInChildren<TetrisBlock>().Single(b => b.Number == 16)), 0, 13);
        Driver.Run(1.6f);
        Game.Click("Btn_Revive", 0.1f);
        Game.Until(() => Bm.BattleStatus == EBattleStatus.BattleStatus_Running);
        Driver.Run(1.3f);
        Assert.Equal("Page_Battle", Game.Top);
        Driver.Run(0.3f);
        // Still on the battle page at 1.3 s but ended by 1.6 s, so the sixteen's time above the
        // line started again after the revive.
        Assert.Equal("Page_BattleSuccess", Game.Top);
        Assert.Empty(Driver.Errors);
    }
}
