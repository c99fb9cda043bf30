// Building mode, from the city's Btn_Building: the list of counts, stacking the pieces, the end and the saved games.
using StandIn;
using Xunit;

public class BuildingModeTests
{
    /// <summary>
    /// Read anew on each use, so after a restart it returns whichever manager the running game now
    /// has.
    /// </summary>
    static BattleManager Battle => BattleManager.getInstance();

    /// <summary>
    /// The battle camera's world height, read each time it is used, so a drag check can compare it
    /// before and after.
    /// </summary>
    static float CameraY => Driver.Find("BattleCamera").transform.position.y;

    // From the city: Page_Building, then the row of that count; back when the battle has begun.
    static void Choose(int row)
    {
        Game.Click("Btn_Building");
        // Clicking with no wait and then polling lets the test go on as soon as the battle page is
        // on top; row 0 is the 20-piece count, row 1 the 50 and row 2 the 200, as the counts left
        // show further down.
        Game.Click($"Sol_BuildingItems[{row}]", 0);
        Game.Until(() => Game.Top == "Page_Battle");
    }

    static void Home()
    {
        Game.Click("Btn_Pause");
        Game.Click("Page_BattlePause/Btn_Home", 2);
    }

    // The player puts the falling piece at that height, resting on the tower, and waits for the next one.
    static TetrisPieces Land(float y)
    {
        var piece = Battle.CurrentTetrisPieces;
        Driver.Place(piece.name, 0, y);
        Driver.Collide(piece.name, "Wall_Bottom");
        // No piece follows the last one, so the wait also ends once the battle page leaves the
        // top; Until gives up after 600 frames either way.
        Game.Until(() => Battle.CurrentTetrisPieces != piece || Game.Top != "Page_Battle");
        return piece;
    }

    static void Stack(int pieces, float step)
    {
        // Piece i is put at 0.7 + i × step, so a step of 2.6 puts the twentieth at 50.1 and a step
        // of 1 puts it at 19.7, a much lower tower.
        for (int i = 0; i < pieces; i++) Land(0.7f + i * step);
    }

    [Fact]
    public void EndShowsCountAndHeightKeepsTheBestAndADragMovesTheCamera()
    {
        Game.StartNew();
        Choose(0);
        // Nineteen landings bring the count left to 0 without ending the game; the twentieth, put
        // at 50.1, brings the end page.
        Stack(19, 2.6f);
        Assert.Equal("Page_Battle", Game.Top);
        Assert.Equal("0", Game.Text("Txt_LeftBlocks"));
        Land(0.7f + 19 * 2.6f);
        Assert.Equal("Page_BattleSuccess", Game.Top);
        Assert.Equal("20块模式", Game.Text("Txt_BuildingPattern"));
        var height = Battle.GetMaxHight();
        Assert.True(height > 49);
        Assert.Equal(height.ToString(), Game.Text("Tran_Building/Txt_Height"));

        Game.Click("Btn_Hide");
        var top = CameraY;
        Assert.True(top > 40);
        // A 500-pixel drag downward is expected to lower the camera by exactly 5 world units.
        Driver.Press(540, 900);
        Driver.Frame();
        Driver.Move(540, 1400);
        Driver.Frame();
        Driver.Release();
        Driver.Frame();
        Assert.Equal(top - 5, CameraY, 2);
        // A 1300-pixel drag upward would go far past the tower, but the camera is expected to stop
        // at the highest block's height.
        Driver.Press(540, 1400);
        Driver.Frame();
        Driver.Move(540, 100);
        Driver.Frame();
        Driver.Release();
        Driver.Frame();
        Assert.Equal(Battle.HighestBlock.transform.position.y, CameraY, 2);

        Game.Click("Btn_OpenEndPanel");
        Game.Click("Page_BattleSuccess/SafePanel/Btn_Home", 2);
        Game.Click("Btn_Building");
        // Only the first row holds a height; the other three counts have not been played and show
        // 0.
        var best = new[] { $"best: {height} m", "best: 0 m", "best: 0 m", "best: 0 m" };
        Assert.Equal(best, Game.Texts("Sol_BuildingItems/Txt_Best"));

        // a lower tower leaves the best as it was, in the user data too
        Game.Click($"Sol_BuildingItems[0]", 3);
        // The twentieth piece lands at 19.7, well below the first tower, so this end must not
        // replace the best.
        Stack(20, 1);
        Assert.Equal("Page_BattleSuccess", Game.Top);
        Assert.True(Battle.GetMaxHight() < height);
        Game.Click("Page_BattleSuccess/SafePanel/Btn_Home", 2);
        // Restart starts again on the same save folder, so the best shown afterwards comes from
        // what was saved.
        Game.Restart();
        Game.Click("Btn_Building");
        Assert.Equal(best, Game.Texts("Sol_BuildingItems/Txt_Best"));
    }

    [Fact]
    public void PiecesDropFromAboveTheCameraCountDownShowTheHeightAndDoNotMerge()
    {
        Game.StartNew();
        Choose(1);
        Assert.Null(Game.Shown("Tran_Auto/Txt_Score_Auto"));
        Assert.Null(Game.Shown("Tran_Score/Txt_Score"));
        Assert.Equal("49", Game.Text("Txt_LeftBlocks"));
        Assert.Equal("0", Game.Text("Txt_Height"));
        // A new piece appears 8 units above the camera.
        Assert.Equal(CameraY + 8, Battle.CurrentTetrisPieces.transform.position.y, 2);

        var landed = new List<TetrisPieces>();
        // Eight landings reach 0.7 + 7 × 2.6 = 18.9 and take the count from 49 to 41.
        for (int i = 0; i < 8; i++) landed.Add(Land(0.7f + i * 2.6f));
        Assert.Equal("41", Game.Text("Txt_LeftBlocks"));
        // The height text is the highest block's y cut down to a whole number.
        Assert.Equal(((int)Battle.HighestBlock.transform.position.y).ToString(), Game.Text("Txt_Height"));
        Assert.True(Battle.HighestBlock.transform.position.y > 19);
        Driver.Run(1);
        Assert.Equal(Battle.HighestBlock.transform.position.y, CameraY, 1);
        var next = Battle.CurrentTetrisPieces;
        Land(0.7f + 8 * 2.6f);
        Assert.Equal(CameraY + 8, Battle.CurrentTetrisPieces.transform.position.y, 1);

        // The first pair of a landed block and a block of the next piece with the same number; in
        // this mode their touching must leave both blocks in their own pieces and on the board.
        var pair = landed.SelectMany(p => p.TetrisBlocks).SelectMany(a => next.TetrisBlocks.Select(b => (a, b)))
            .First(x => x.a.Number == x.b.Number);
        Driver.Collide(pair.a.name, pair.b.name);
        Driver.Run(0.5f);
        Assert.Contains(pair.a, pair.a.ParentPieces.TetrisBlocks);
        Assert.Same(next, pair.b.ParentPieces);
        Assert.NotNull(Driver.Find(pair.a.name));
        Assert.NotNull(Driver.Find(pair.b.name));
    }

    [Fact]
    public void EachCountKeepsItsOwnSavedGame()
    {
        Game.StartNew();
        Choose(0);
        // The 1.1 s wait after a landing gives a save time to be written before going home.
        Land(0.7f);
        Driver.Run(1.1f);
        Home();
        Choose(1);
        // The 50 count starts fresh although the 20 count has a saved game.
        Assert.Equal("49", Game.Text("Txt_LeftBlocks"));
        Land(0.7f);
        Land(3.3f);
        Driver.Run(1.1f);
        Home();
        Choose(2);
        Assert.Equal("199", Game.Text("Txt_LeftBlocks"));
        Home();

        // 18 left is 20 minus the landed piece and the one falling; the height 2 comes from the
        // piece put at 0.7.
        Choose(0);
        Assert.Equal("18", Game.Text("Txt_LeftBlocks"));
        Assert.Equal("2", Game.Text("Txt_Height"));
        Home();
        // 47 left is 50 minus two landed and one falling; the height 4 comes from the piece put at
        // 3.3.
        Choose(1);
        Assert.Equal("47", Game.Text("Txt_LeftBlocks"));
        Assert.Equal("4", Game.Text("Txt_Height"));
    }

    [Fact]
    public void AGameSavedAfterItsLastPieceLandedEndsOnReturnWithTheTowersHeight()
    {
        Game.StartNew();
        Choose(0);
        Stack(19, 2.6f);
        var last = Battle.CurrentTetrisPieces;
        // The last piece is landed by hand rather than with Land, so the test does not wait for
        // the end page.
        Driver.Place(last.name, 0, 0.7f + 19 * 2.6f);
        Driver.Collide(last.name, "Wall_Bottom");
        Driver.Run(1.1f); // saved before the end comes
        Home();
        Game.Click("Btn_Building");
        // The restored game has used all its pieces, so opening that count goes straight to the
        // end page.
        Game.Click("Sol_BuildingItems[0]", 3);
        Assert.Equal("Page_BattleSuccess", Game.Top);
        Assert.True(Battle.GetMaxHight() > 49);
        Assert.Equal(Battle.GetMaxHight().ToString(), Game.Text("Tran_Building/Txt_Height"));
    }
}
