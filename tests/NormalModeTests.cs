// Normal mode, from the city's start button to the end of the game, played as the player does.
using StandIn;
using UnityEngine;
using Xunit;

public class NormalModeTests
{
    static BattleManager Bm => BattleManager.getInstance();

    static string Name(Component c) => c.name.Replace("(Clone)", "");

    // A new user starts Normal mode (a battle left by an earlier test in this process is let go first).
    static void StartBattle()
    {
        Bm?.QuitGame();
        Game.StartNew();
        Game.Click("Btn_StartGame", 3);
        Assert.Equal("Page_Battle", Game.Top);
    }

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
        Driver.Press(500, 900);
        Driver.Frame();
        Driver.Move(500 + dx, 900 + dy);
        Driver.Frame();
        Driver.Release();
        Driver.Run(0.1f);
    }

    [Fact]
    public void StartShowsAFallingPieceOfNumberedBlocksAndANextPiece()
    {
        StartBattle();
        var piece = Bm.CurrentTetrisPieces;
        Assert.Equal(new Vector2(0, 15.5f), piece.GetRigidbody().position);
        Assert.Equal(4, piece.TetrisBlocks.Count);
        foreach (var block in piece.TetrisBlocks)
        {
            Assert.Contains(block.Number, new[] { 1, 2, 4, 8 });
            Assert.Equal("block_" + (1 + (int)Mathf.Log(block.Number, 2)), Game.Sprite(Name(block)));
            Assert.Equal(block.Number.ToString(), Game.Text(Name(block) + "/Text_Number"));
        }
        var points = piece.GetComponent<PolygonCollider2D>().points;
        Assert.True(points.Length >= 4);
        Assert.Equal(points.Length + 1, piece.GetComponent<LineRenderer>().positionCount);
        Assert.Contains("pos=(3.60, 17.60)", Driver.Screen().Split('\n').Single(l => l.Contains("--1:")));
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
        Assert.Equal(2f, body.position.x, 3);
        Game.Click("Page_Battle/Btn_Mask");
        Assert.Equal(270f, body.rotation, 1);
        Drag(0, -150);
        Assert.True(Bm.CurrentTetrisPieces.IsSpeedUp);
        Assert.Equal(new Vector2(0, -100), body.velocity);
        Assert.Empty(Driver.Errors);
    }
}
