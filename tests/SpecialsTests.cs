/*
 * Plays levels from Resources/Specials on a scene seeded with 3, covering special pieces,
 * rainbows, shuffle, hint, powerup, boosters, tutorials and goal carriers. Open builds the scene,
 * fills booster stock and selection before the level opens, then lets the board settle. Checks
 * read cell text, the analytics and tutorial log lines from NewLog, goal texts, moves left, and
 * presenter counts under the board or the goal carrier manager.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// Special pieces, rainbows, shuffle, hint, powerup, boosters, tutorials and goal carriers, each on
// a level of Resources/Specials/.
public class SpecialsTests
{
    private static (Scene scene, State_Game game) Open(string name, int levelIndex = -1, params int[] boosters)
    {
        var scene = Scene.Build(3);
        // Each of the three boosters starts at 2, so a spent booster shows as 1 (see the booster
        // test).
        scene.GameManager.profiler.boosterCounts = new[] { 2, 2, 2 };
        foreach (var booster in boosters)
        {
            // Selection must be set before OpenLevel, because the level start places the selected
            // boosters and clears the flags.
            scene.GameManager.profiler.isBoosterSelected[booster] = true;
        }

        var game = scene.OpenLevel(Scene.LoadLevel(Path.Combine(AppContext.BaseDirectory, "Resources", "Specials", name + ".json")), levelIndex);
        scene.Settle();
        return (scene, game);
    }

    private static int Count<T>(State_Game game, Func<T, bool> where = null) where T : BaseItemPresenter
    {
        // With no filter, every presenter of type T under the board is counted.
        return game.BoardPresenter.GetComponentsInChildren<T>().Count(item => where == null || where(item));
    }

    private static int Carriers(State_Game game)
    {
        // Counts carriers still in flight; arrived ones are gone, so the count falls to 0 once the
        // board settles.
        return game.goalCarrierManager.GetComponentsInChildren<GoalCarrier>().Length;
    }

    [Fact]
    public void CrossingRunsOfThreeLeaveABombOnTheCrossingCell()
    {
        var (scene, _) = Open("specials_shapes");

        scene.Click(2, 3);
        scene.Click(3, 3);
        scene.Settle();

        // A move that makes a special piece logs Create_Booster with its type and isUserMove=True.
        Assert.Contains(scene.NewLog(), line => line.EndsWith("Create_Booster explosiveType=Bomb isUserMove=True"));
        // Made on (3,3), where both runs cross, it fell with the column to (5,3).
        Assert.Equal("bo", scene.CellText(5, 3));
    }

    [Theory]
    [InlineData(0, 0, 1, ExplosiveItemType.Bomb)]
    [InlineData(1, 1, 0, ExplosiveItemType.Dynamite)]
    [InlineData(1, 0, 1, ExplosiveItemType.TNT)]
    public void LargerShapesGiveLargerExplosives(int threes, int fours, int fives, ExplosiveItemType expected)
    {
        // One three-run crossing one five-run gives a bomb, a three with a four gives a dynamite,
        // and a three with a five gives TNT.
        Assert.Equal(expected, ExplosiveItemPresenter.GetExplosiveItemType(threes, fours, fives));
    }

    [Fact]
    public void TappedExplosiveSetsOffTheExplosivesInRangeAndTheirEnergyMakesARainbow()
    {
        // A rocket at (4,2) beside a bomb, with a dynamite in the bomb's range; each blast adds
        // 0.3 x 1.4 to the rainbow meter.
        var (scene, game) = Open("specials_blast");

        // Tapping the same cell twice sets off the explosive on it.
        scene.Click(4, 2);
        scene.Click(4, 2);
        scene.Settle();

        var log = scene.NewLog();
        foreach (var blast in new[] { "Rocket", "Bomb", "Dynamite" })
        {
            Assert.Contains("analytics: AnalyticsData_Ingame_Explosion_" + blast, log);
        }

        Assert.Equal(1, Count<RainbowItemPresenter>(game));
        // The chain of blasts costs one move, 10 to 9.
        Assert.Equal("9", scene.MovesText);
    }

    [Fact]
    public void AFullRainbowMeterWithNoCellToTakeTheRainbowStillEndsTheMove()
    {
        // Every cell forbids rainbows; the blast of the level above fills the meter.
        var scene = Scene.Build(3);
        var level = Scene.LoadLevel(Path.Combine(AppContext.BaseDirectory, "Resources", "Specials", "specials_blast.json"));
        foreach (var cell in level.boardConfig.cells)
        {
            // Forbidden_Rainbow is appended to the cell items of every cell, so no cell can take
            // the rainbow the meter makes.
            cell.cItemsArr = cell.cItemsArr.Append(new BaseItemConfig { itemType = ItemType.Forbidden_Rainbow }).ToArray();
        }

        var game = scene.OpenLevel(level, -1);
        scene.Settle();
        scene.Click(4, 2);
        scene.Click(4, 2);
        scene.Settle();
        Assert.Contains("analytics: AnalyticsData_Ingame_Create_Rainbow", scene.NewLog());
        // Creation is logged, yet no rainbow piece appears.
        Assert.Equal(0, Count<RainbowItemPresenter>(game));

        // The move ended: the hint's move is taken.
        var move = game.GetComponentInChildren<GuidePresenter>().GetAvailableGuide();
        // The guide direction, lower-cased, is the drag direction string.
        scene.Drag(move.row, move.column, move.guideDir.ToString().ToLower());
        scene.Settle();
        // 8 means this second move was accepted and counted, so the first move had ended.
        Assert.Equal("8", scene.MovesText);
    }

    [Fact]
    public void RocketBucketShowsTheGraphicOfItsColour()
    {
        var level = BoardTests.Level(10, BoardTests.Rows, (GoalType.RedMatchItem, 5));
        // Replaces the first item of cell (0,0) with a blue RocketBucket.
        level.boardConfig.cells[0].itemsArr[0] = new BaseItemConfig { itemType = ItemType.ExplosiveItem, explosiveType = ExplosiveItemType.RocketBucket, colorType = ItemColorType.Blue };
        var (scene, _) = BoardTests.Open(level);

        var graphic = scene.Cell(0, 0).GetExplosiveItemPresenter().GetComponentInChildren<ExplosiveGraphicPresenter>();
        Assert.Equal("ExplosiveGraphic7(Clone)", graphic.name);
    }

    [Fact]
    public void SwappedExplosiveBlastsWithoutAMatch()
    {
        var (scene, _) = Open("specials_blast");

        // Dragging the rocket up swaps it with its neighbour; the swap alone sets it off, with no
        // run formed.
        scene.Drag(4, 2, "up");
        scene.Settle();

        Assert.Contains("analytics: AnalyticsData_Ingame_Explosion_Rocket", scene.NewLog());
        Assert.Equal("9", scene.MovesText);
    }

    [Fact]
    public void RainbowSwappedWithAColourRemovesThatColourAndWithWasteEveryWaste()
    {
        // Refills bring neither red nor waste.
        var (scene, game) = Open("specials_rainbow");

        scene.Click(1, 1);
        scene.Click(1, 2);
        scene.Settle();
        Assert.Equal(0, Count<MatchItemPresenter>(game, item => item.ColorType == ItemColorType.Red));
        Assert.Equal("RedMatchItem done", scene.Goals()[0]);
        // Waste stays after the colour sweep, which shows the red sweep did not touch it.
        Assert.NotEqual(0, Count<WasteItemPresenter>(game));

        // The swap from (5,0) to the right pairs the rainbow with a waste piece.
        scene.Drag(5, 0, "right");
        scene.Settle();
        Assert.Equal(0, Count<WasteItemPresenter>(game));
        Assert.Equal("WasteItem done", scene.Goals()[1]);
    }

    [Fact]
    public void TwoRainbowsSwappedSweepTheWholeBoard()
    {
        var (scene, game) = Open("specials_rainbow");
        // Blasts do not hit rainbows: the two others stay.
        var before = game.GetComponentsInChildren<ItemsHolderPresenter>().Where(holder => !holder.MyRainbowPresenter).ToList();

        scene.Drag(5, 3, "right");
        scene.Settle();

        Assert.Contains("analytics: AnalyticsData_Ingame_Use_Double_Rainbow", scene.NewLog());
        // Takes the holder of every cell of the 6 by 6 board after the double rainbow.
        var now = from row in Enumerable.Range(0, 6) from column in Enumerable.Range(0, 6) select scene.Cell(row, column).CurrentItemsHolderPresenter;
        // No non-rainbow holder from before is still on the board, so every piece was swept.
        Assert.Empty(now.Intersect(before));
    }

    [Fact]
    public void NoMoveLeftShufflesUntilAMoveExists()
    {
        // The only move; refills are waste, so none is left after it.
        var (scene, game) = Open("specials_shuffle");

        scene.Drag(2, 2, "right");
        scene.Settle();

        Assert.Contains("no move! shuffle...", scene.NewLog());
        // After the shuffle the hint finds a move, so shuffling went on until a move existed.
        Assert.NotNull(game.GetComponentInChildren<GuidePresenter>().GetAvailableGuide());
    }

    [Fact]
    public void HintPlaysOnTheFirstMoveFromTheBottomRowAnExplosiveToTap()
    {
        // The dynamite at (6,2) comes before every other move in the hint's scan.
        var scene = Scene.Build(3);
        scene.OpenLevel(Scene.LoadLevel(Path.Combine(AppContext.BaseDirectory, "Resources", "Specials", "specials_blast.json")), -1);

        // No Settle here, only time passing: after 1.9 s the dynamite is not yet marked.
        scene.Wait(1.9f);
        Assert.Equal("dy", scene.CellText(6, 2));
        scene.Wait(0.2f);
        // By 2.1 s the hint marks the dynamite with "*", so the hint starts between these two
        // times.
        Assert.Equal("dy*", scene.CellText(6, 2));
    }

    [Fact]
    public void PowerupAsksForAColouredPieceThenTurnsTheSelectedOneIntoARocket()
    {
        var (scene, _) = Open("specials_blast");
        scene.GameManager.profiler.powerupCounts[0] = 3;

        // With no cell selected, the powerup opens a confirm box and spends nothing.
        scene.ClickPowerup(0);
        Assert.IsType<Popup_ConfirmBox>(scene.GameManager.CurrentPopup);
        Assert.Equal(3, scene.GameManager.profiler.powerupCounts[0]);
        scene.ClickPopup();

        // Selecting (0,0) first, then the powerup, turns that piece into a rocket and takes one
        // powerup, 3 to 2.
        scene.Click(0, 0);
        scene.ClickPowerup(0);
        scene.Settle();
        Assert.Null(scene.GameManager.CurrentPopup);
        Assert.Equal("^ro", scene.CellText(0, 0));
        Assert.Equal(2, scene.GameManager.profiler.powerupCounts[0]);
    }

    [Fact]
    public void SelectedBoostersArePlacedOnPiecesAtTheStartAndSpent()
    {
        var (scene, game) = Open("specials_blast", -1, 0, 2);

        // Boosters 0 and 2 were selected and each dropped from 2 to 1; booster 1 kept its 2.
        Assert.Equal(new[] { 1, 2, 1 }, scene.GameManager.profiler.boosterCounts);
        Assert.DoesNotContain(true, scene.GameManager.profiler.isBoosterSelected);
        // The level has a rocket, a bomb and a dynamite of its own.
        Assert.Equal(3, Count<ExplosiveItemPresenter>(game, item => item.ExplosiveType == ExplosiveItemType.Bomb));
        // Beyond the level's own bomb and dynamite, the selected boosters placed two bombs, one
        // dynamite and one rainbow.
        Assert.Equal(2, Count<ExplosiveItemPresenter>(game, item => item.ExplosiveType == ExplosiveItemType.Dynamite));
        Assert.Equal(1, Count<RainbowItemPresenter>(game));
    }

    [Theory]
    [InlineData(0, "5 shown", "5 hidden, 6 shown")]
    [InlineData(1, "7 shown", "7 hidden, 16 shown", "16 hidden, 17 shown")]
    [InlineData(2, "18 shown", "18 hidden, 8 shown", "8 hidden, 19 shown", "19 hidden, 20 shown", "20 hidden, 21 shown")]
    [InlineData(3, "23 shown", "23 hidden, 24 shown", "24 hidden, 14 shown")]
    [InlineData(4, "9 shown", "9 hidden, 25 shown")]
    public void TutorialStepsShowAndHideWithTheMovesOnceEach(int levelIndex, params string[] steps)
    {
        var (scene, game) = Open("specials_tutorial", levelIndex);
        // "tutorial " is 9 characters, so Substring(9) keeps only the step text, such as "5
        // hidden, 6 shown".
        string Tutorials() => string.Join(", ", scene.NewLog().Where(line => line.StartsWith("tutorial ")).Select(line => line.Substring(9)));

        Assert.Equal(steps[0], Tutorials());
        // The appended "" checks that the last move shows and hides no further step.
        foreach (var step in steps.Skip(1).Append(""))
        {
            var move = game.GetComponentInChildren<GuidePresenter>().GetAvailableGuide();
            scene.Click(move.row, move.column);
            // Clicks the neighbour in the guide's direction; for Dir.Down from (2,3) that is
            // (3,3).
            scene.Click(move.row + (move.guideDir == Dir.Down ? 1 : move.guideDir == Dir.Up ? -1 : 0),
                move.column + (move.guideDir == Dir.Right ? 1 : move.guideDir == Dir.Left ? -1 : 0));
            scene.Settle();
            Assert.Equal(step, Tutorials());
        }

        // Reopening the same level shows no step again, so each step plays once.
        scene.OpenLevel(game.Level, levelIndex);
        scene.Settle();
        Assert.Equal("", Tutorials());
    }

    [Fact]
    public void RemovedPiecesFlyToTheirGoalWhoseCountDropsAsEachArrives()
    {
        // Goals: red 5, green 20. The first move removes 5 reds, the second 6 greens.
        var (scene, game) = Open("specials_shapes");

        scene.Click(2, 3);
        scene.Click(3, 3);
        // After 0.4 s the five removed reds are in flight as carriers.
        scene.Wait(0.4f);
        Assert.Equal(5, Carriers(game));
        Assert.Equal("RedMatchItem done", scene.Goals()[0]);
        scene.Settle();

        scene.Drag(3, 6, "down");
        scene.Wait(0.4f);
        Assert.Equal(6, Carriers(game));
        // The green count is still 20 while its six carriers fly.
        Assert.Equal("GreenMatchItem 20", scene.Goals()[1]);
        scene.Settle();
        Assert.Equal(0, Carriers(game));
        // Once every carrier has arrived, none is left and green has dropped by 6, from 20 to 14.
        Assert.Equal("GreenMatchItem 14", scene.Goals()[1]);
    }
}
