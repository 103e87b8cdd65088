using System;
using System.IO;
using System.Linq;
using Xunit;

// The obstacle levels of the example (Resources/Obstacles), played as the README shows
// them: the scene is seeded with 1 as the example's is, so each run here is the example's run.
public class ObstaclesTests
{
    private static Scene Open(string name)
    {
        var scene = Scene.Build(1);
        scene.OpenLevel(Scene.LoadLevel(Path.Combine(AppContext.BaseDirectory, "Resources", "Obstacles", name + ".json")), -1);
        scene.Settle();
        return scene;
    }

    // Taps a cell and then another (the same one sets off an explosive) and lets the board settle.
    private static void Move(Scene scene, int row, int column, int toRow, int toColumn)
    {
        scene.Click(row, column);
        scene.Click(toRow, toColumn);
        scene.Settle();
    }

    // How many pieces on the board show the code.
    private static int Count(Scene scene, string code)
    {
        var board = scene.Game.BoardPresenter;
        return (from row in Enumerable.Range(0, board.BoardHeight) from column in Enumerable.Range(0, board.BoardWidth)
                select (scene.CellText(row, column).Length - scene.CellText(row, column).Replace(code, "").Length) / code.Length).Sum();
    }

    [Fact]
    public void IceGrassWoodRockAndChainLoseALevelPerHitAndGoAtLevelOne()
    {
        // R R R in row 2 over ice 2, a chain 2 and grass 1; wood 2 and rock 1 below take side hits.
        var scene = Open("layers");

        Move(scene, 2, 2, 2, 3);

        Assert.StartsWith("ic1", scene.CellText(2, 0));
        Assert.False(scene.Cell(2, 2).HasItemOfType(ItemType.GrassItem));
        Assert.Equal("wo1", scene.CellText(3, 0));
        Assert.False(scene.Cell(3, 1).HasItemOfType(ItemType.RockItem));
        // The chain took the match for its piece, which stays put though the rock under it went.
        Assert.Equal("Rch1", scene.CellText(2, 1));
        Assert.Equal(new[] { "RedMatchItem 8" }, scene.Goals());
    }

    [Fact]
    public void AWoodCoveredPieceStartsNoRun()
    {
        // Wood over the red at (2,0): swapping (2,2) with (2,3) lines up R R R behind it.
        var level = BoardTests.Level(10, BoardTests.Rows, (GoalType.RedMatchItem, 5));
        var cell = level.boardConfig.cells[2 * 5];
        cell.itemsArr = cell.itemsArr.Append(new BaseItemConfig { itemType = ItemType.WoodItem, level = 2 }).ToArray();
        var (scene, _) = BoardTests.Open(level);

        Move(scene, 2, 2, 2, 3);

        Assert.Equal(new[] { "RedMatchItem 5" }, scene.Goals());
        Assert.Equal("10", scene.MovesText);
        Assert.Equal("Rwo2", scene.CellText(2, 0));
    }

    [Fact]
    public void StatueIsFreedOnceNoGrassIsLeftOverIt()
    {
        // Two statues under grass in rows 2 and 4; the run takes the grass off the first only.
        var scene = Open("statues");

        Move(scene, 2, 2, 2, 3);

        Assert.Equal(new[] { "Statue 1" }, scene.Goals());
        Assert.Single(scene.Game.BoardPresenter.GetComponentsInChildren<StatuePresenter>());
        Assert.StartsWith("gr1", scene.CellText(4, 0));
    }

    [Fact]
    public void VaseCracksTwiceAndTheThirdHitTurnsFourPiecesPink()
    {
        // Three rockets around the vase, set off one a move; no pink piece is on the board or made.
        var scene = Open("vase");

        Move(scene, 1, 2, 1, 2);
        Move(scene, 2, 1, 2, 1);
        Assert.Equal("va3", scene.CellText(2, 2));
        Assert.Equal(0, Count(scene, "P"));

        Move(scene, 2, 3, 2, 3);

        Assert.Equal("va1", scene.CellText(2, 2));
        Assert.Equal(4, Count(scene, "P"));
    }

    [Fact]
    public void FlowersWithNoPieceToTurnPinkStillEndTheMove()
    {
        // Blocks (#) with rockets (r) around the vase (v) and one rocket aside; no piece to turn
        // pink and no entrance.
        var level = BoardTests.Level(10, new[] { "#r###", "rvr#r" }, (GoalType.PinkMatchItem, 4));
        for (int i = 0; i < 10; i++)
        {
            var code = "#r###rvr#r"[i];
            var cell = level.boardConfig.cells[i];
            cell.cItemsArr = new[] { new BaseItemConfig { itemType = ItemType.PrimaryItem, primaryType = code == '#' ? PrimaryItemType.Block : PrimaryItemType.Normal } };
            cell.itemsArr = code == '#' ? new BaseItemConfig[0]
                : new[] { new BaseItemConfig { itemType = code == 'v' ? ItemType.VaseItem : ItemType.ExplosiveItem, explosiveType = ExplosiveItemType.Rocket } };
        }

        var (scene, _) = BoardTests.Open(level);

        Move(scene, 0, 1, 0, 1);
        Move(scene, 1, 0, 1, 0);
        Move(scene, 1, 2, 1, 2);
        Assert.Equal("va1", scene.CellText(1, 1));
        Move(scene, 1, 4, 1, 4);

        Assert.Equal("6", scene.MovesText);
    }

    [Fact]
    public void WasteGoesBySideHitAndBlastAndCountsItsGoal()
    {
        var scene = Open("waste");

        Move(scene, 2, 2, 2, 3);
        Assert.Equal(new[] { "WasteItem 1" }, scene.Goals());
        Assert.Equal(1, Count(scene, "ws"));

        Move(scene, 4, 3, 4, 3);

        Assert.Equal(new[] { "WasteItem done" }, scene.Goals());
        Assert.Equal(0, Count(scene, "ws"));
    }

    [Fact]
    public void MugFallsToTheMugExitAndTheNextEntersAtTheMugEntrance()
    {
        // R R R under the mug in column 0 goes; the mug falls onto the exit. One mug at a time, two
        // in all.
        var scene = Open("mugs");

        Move(scene, 3, 0, 3, 1);

        Assert.Equal(new[] { "Mug 1" }, scene.Goals());
        Assert.Equal(1, Count(scene, "mu"));
        Assert.EndsWith("mu", scene.CellText(0, 0));
    }

    [Fact]
    public void BoatsMoveOnceAlongTheRiverAndThroughItsTeleportWhilePiecesFallAcross()
    {
        // G G G in column 1 under the crossable river cell; the pink above it falls across.
        var scene = Open("boats");

        Move(scene, 5, 1, 5, 2);

        Assert.Equal("~bY", scene.CellText(2, 0));
        Assert.Equal("~cbR", scene.CellText(2, 1));
        Assert.Equal("~", scene.CellText(2, 3));
        Assert.Equal("P", scene.CellText(5, 1));
    }

    [Fact]
    public void PieceEnteringThePortalComesOutAtItsExit()
    {
        // R R R in column 3 goes; the pink on the portal at the foot of column 0 comes out on top
        // of column 3.
        var scene = Open("portal");

        Move(scene, 3, 2, 3, 3);

        Assert.Equal("P", scene.CellText(2, 3));
        Assert.Equal(1, Count(scene, "P"));
    }

    [Fact]
    public void BlastedExtraMovePieceAddsItsMoves()
    {
        var scene = Open("extramove");

        Move(scene, 2, 1, 2, 1);

        Assert.Equal("12", scene.MovesText);
        Assert.Equal(0, Count(scene, "ex"));
    }

    [Fact]
    public void EtcItemsAreCreatedAtEntrancesUpToTheirMinimumAndTotal()
    {
        // Waste: at least 1 on the board, 5 in all; extra moves: at least 3, but 1 in all.
        var scene = Open("etcitems");

        Move(scene, 2, 2, 2, 3);

        Assert.Equal(1, Count(scene, "ws"));
        Assert.Equal(1, Count(scene, "ex"));
    }
}
