/*
 * Drives whole levels through the scene's click, drag and settle helpers, then checks the board
 * letters, goals, moves, hints and end screens that result. Level turns rows of colour letters
 * into a LevelConfig, and Open builds a scene, opens that level and settles it. Most tests then
 * swap two cells, settle again and compare. Letters and Hints read the board back from cell texts,
 * and HasRun looks for a run of three in a letter grid, so a test can state the board it expects
 * as plain strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BoardTests
{
    // No initial run of three. Swapping (2,2) with (2,3) makes R R R in row 2; the pieces above
    // then fall and make B B B in column 0 (rows 1-3). Refills are only G and Y, so the red and
    // blue counts are exact.
    internal static readonly string[] Rows =
    {
        "BGYGY",
        "BYGYG",
        "RRGRY",
        "BGYGB",
        "YYGYG"
    };

    /// <summary>
    /// Cells are added row by row, so the cell at (row, column) sits at index row * width + column;
    /// on a 5-wide board, (2,0) is index 10. Width comes from the first row, so every row must be
    /// at least that long. Each letter maps to its place in "RGBPUY" plus one, so R is 1 and Y is
    /// 6. A letter outside that string maps to 0.
    /// </summary>
    internal static LevelConfig Level(int moves, string[] rows, params (GoalType type, int count)[] goals)
    {
        var width = rows[0].Length;
        var cells = new List<CellConfig>();
        for (int row = 0; row < rows.Length; row++)
        {
            for (int column = 0; column < width; column++)
            {
                var ground = new BaseItemConfig { itemType = ItemType.PrimaryItem, primaryType = PrimaryItemType.Normal };
                // Every cell gets a normal ground item. Cells in row 0 also get an entrance item,
                // which the tests see as the '^' at the start of those cells' texts.
                cells.Add(new CellConfig
                {
                    cItemsArr = row == 0 ? new[] { ground, new BaseItemConfig { itemType = ItemType.EntranceItem } } : new[] { ground },
                    itemsArr = new[] { new BaseItemConfig { itemType = ItemType.MatchItem, colorType = (ItemColorType)("RGBPUY".IndexOf(rows[row][column]) + 1) } }
                });
            }
        }

        // Only one main border config is given, and the first test expects exactly one enabled
        // border image.
        return new LevelConfig
        {
            moves = moves,
            goals = goals.Select(g => new GoalConfig { goalType = g.type, count = g.count }).ToList(),
            boardConfig = new BoardConfig
            {
                boardWidth = width,
                cells = cells.ToArray(),
                itemCreationConfig = new ItemCreationConfig { GreenMatchItemChance = 1, YellowMatchItemChance = 1 },
                mainBorderConfigs = new[] { new BorderConfig(1, 0) }
            }
        };
    }

    /// <summary>
    /// Settling before returning lets each test start from a still board.
    /// </summary>
    internal static (Scene scene, State_Game game) Open(LevelConfig level)
    {
        var scene = Scene.Build(3);
        var game = scene.OpenLevel(level, -1);
        scene.Settle();
        return (scene, game);
    }

    /// <summary>
    /// Drops the leading '^' entrance marks from each cell's text and keeps the first character,
    /// giving one letter string per row. An empty cell text would make Substring throw.
    /// </summary>
    private static string[] Letters(Scene scene)
    {
        var board = scene.Game.BoardPresenter;
        return Enumerable.Range(0, board.BoardHeight)
            .Select(row => string.Concat(Enumerable.Range(0, board.BoardWidth).Select(column => scene.CellText(row, column).TrimStart('^').Substring(0, 1))))
            .ToArray();
    }

    // The cells the hint plays on, with the hint's arrow.
    private static List<(int row, int column, char dir)> Hints(Scene scene)
    {
        // Only a fixed 5 by 5 area is scanned. One-character texts are skipped and only the last
        // character is checked, so a lone leading '^' entrance mark is not taken for a hint.
        return (from row in Enumerable.Range(0, 5) from column in Enumerable.Range(0, 5)
                let text = scene.CellText(row, column) where text.Length > 1 && "<>^v*".Contains(text[text.Length - 1])
                select (row, column, text[text.Length - 1])).ToList();
    }

    private static bool HasRun(string[] rows)
    {
        for (int row = 0; row < rows.Length; row++)
        {
            for (int column = 0; column < rows[0].Length; column++)
            {
                var c = rows[row][column];
                // && binds tighter than ||, so this tests for a run rightward or a run downward
                // from the cell. The bounds checks keep both from reading past the grid. For
                // "RRRGY" the test is true at column 0.
                if (column + 2 < rows[0].Length && rows[row][column + 1] == c && rows[row][column + 2] == c
                    || row + 2 < rows.Length && rows[row + 1][column] == c && rows[row + 2][column] == c)
                {
                    return true;
                }
            }
        }

        return false;
    }

    [Fact]
    public void LevelOpensWithItsBoardGoalsMovesAndTheHintOnAMove()
    {
        var scene = Scene.Build(3);
        var game = scene.OpenLevel(Level(10, Rows, (GoalType.RedMatchItem, 5)), -1);
        // At 1.5 s, before settling, no hint is shown yet; it appears only once the board has
        // settled.
        scene.Wait(1.5f);
        Assert.Empty(Hints(scene));
        scene.Settle();

        Assert.Equal(Rows, Letters(scene));
        // The top-right cell is in row 0, so its text starts with the entrance mark.
        Assert.Equal("^", scene.CellText(0, 4).Substring(0, 1));
        Assert.Equal("10", scene.MovesText);
        Assert.Equal(new[] { "RedMatchItem 5" }, scene.Goals());
        var borders = game.BoardPresenter.GetComponentsInChildren<BorderPresenter>(true);
        // The test expects 2 * 6 * 6 = 72 borders for a 5 by 5 board. The true argument makes the
        // count include inactive ones.
        Assert.Equal(2 * 6 * 6, borders.Length);
        Assert.Single(borders, border => border.GetComponent<UnityEngine.UI.Image>().enabled);

        // The hint plays on one cell; moving it the hinted way makes a run of three.
        var hinted = Hints(scene).Single();
        // Turns the arrow into the neighbour it points at. Any character other than '<', '>' or
        // '^' falls through to the cell below. A '>' at (2,2) gives (2,3).
        var (toRow, toColumn) = hinted.dir == '<' ? (hinted.row, hinted.column - 1) : hinted.dir == '>' ? (hinted.row, hinted.column + 1)
            : hinted.dir == '^' ? (hinted.row - 1, hinted.column) : (hinted.row + 1, hinted.column);
        // The hinted swap is applied to a copy of the starting rows, not to the live board.
        var swapped = Rows.Select(r => r.ToCharArray()).ToArray();
        (swapped[hinted.row][hinted.column], swapped[toRow][toColumn]) = (swapped[toRow][toColumn], swapped[hinted.row][hinted.column]);
        Assert.True(HasRun(swapped.Select(r => new string(r)).ToArray()));
    }

    [Fact]
    public void ClickThenClickSwapRemovesTheRunDropsRefillsAndCascades()
    {
        var (scene, game) = Open(Level(10, Rows, (GoalType.RedMatchItem, 5), (GoalType.BlueMatchItem, 5)));
        // The holder at (1,1) is captured so the test can check that this same object drops one
        // row to (2,1) when the red under it is cleared.
        var fallingHolder = scene.Cell(1, 1).CurrentItemsHolderPresenter;

        scene.Click(2, 2);
        scene.Click(2, 3);
        scene.Settle();

        // Red falls from 5 to 2 for the three reds of the swap. Blue falls from 5 to 2 for the B B
        // B cascade in column 0.
        Assert.Equal(new[] { "RedMatchItem 2", "BlueMatchItem 2" }, scene.Goals());
        Assert.Equal("9", scene.MovesText);
        Assert.Same(fallingHolder, scene.Cell(2, 1).CurrentItemsHolderPresenter);
        var letters = Letters(scene);
        // A '.' would mark an empty cell, so this shows every cell was refilled and the refills
        // left no run.
        Assert.DoesNotContain(letters, row => row.Contains('.'));
        Assert.False(HasRun(letters));
        Assert.Empty(game.BoardPresenter.GetComponentsInChildren<ExplosiveItemPresenter>());
        Assert.False(game.IsOver);
    }

    [Fact]
    public void DragSwapRemovesTheRun()
    {
        // Dragging (2,3) left is the same swap as clicking (2,2) and then (2,3).
        var (scene, _) = Open(Level(10, Rows, (GoalType.RedMatchItem, 5)));

        scene.Drag(2, 3, "left");
        scene.Settle();

        Assert.Equal(new[] { "RedMatchItem 2" }, scene.Goals());
        Assert.Equal("9", scene.MovesText);
    }

    [Fact]
    public void SwapWithoutMatchIsSwappedBackAndSpendsNoMove()
    {
        var (scene, _) = Open(Level(10, Rows, (GoalType.RedMatchItem, 5)));

        // Swapping (0,3) and (0,4) turns row 0 into "BGYYG" and makes no run in columns 3 or 4.
        // The pieces therefore swap back and the board matches Rows again.
        scene.Click(0, 3);
        scene.Click(0, 4);
        scene.Settle();

        Assert.Equal(Rows, Letters(scene));
        Assert.Equal("10", scene.MovesText);
        Assert.Contains(scene.NewLog(), line => line.Contains("AnalyticsData_Ingame_Move_Failed"));
    }

    [Fact]
    public void LevelIsWonWhenEveryGoalIsGained()
    {
        // The swap and its cascade meet both goals, 3 reds and 3 blues, so onLevelEnd receives
        // true.
        var (scene, game) = Open(Level(10, Rows, (GoalType.RedMatchItem, 3), (GoalType.BlueMatchItem, 3)));
        bool? won = null;
        game.onLevelEnd = result => won = result;

        scene.Click(2, 2);
        scene.Click(2, 3);
        scene.Settle();

        Assert.True(won);
        Assert.True(game.IsOver);
        Assert.Contains("Level complete!", scene.Screen());
    }

    [Fact]
    public void AGainedGoalShowsItsCountAgainWhenTheLevelIsSetUpAgain()
    {
        var (scene, game) = Open(Level(10, Rows, (GoalType.RedMatchItem, 3), (GoalType.BlueMatchItem, 5)));
        scene.Click(2, 2);
        scene.Click(2, 3);
        scene.Settle();
        Assert.Equal(new[] { "RedMatchItem done", "BlueMatchItem 2" }, scene.Goals());

        // Setting up the same level again must bring back the full counts. Each counter's text
        // must also be active again after its goal read done.
        game.Setup(game.Level, -1);
        scene.Settle();

        Assert.Equal(new[] { "RedMatchItem 3", "BlueMatchItem 5" }, scene.Goals());
        Assert.All(game.GetComponentsInChildren<GoalCounter>(), counter => Assert.True(counter.GetComponentInChildren<SeganX.LocalText>(true).gameObject.activeSelf));
    }

    [Fact]
    public void LevelIsLostWhenNoMoveIsLeft()
    {
        // With one move and a goal of 5 reds, the only swap clears just three, so the level ends
        // lost. Closing the popup leaves no current state.
        var (scene, game) = Open(Level(1, Rows, (GoalType.RedMatchItem, 5)));
        bool? won = null;
        game.onLevelEnd = result => won = result;

        scene.Click(2, 2);
        scene.Click(2, 3);
        scene.Settle();

        Assert.False(won);
        Assert.Contains("Out of moves!", scene.Screen());
        scene.ClickPopup();
        scene.Settle();
        Assert.Null(scene.GameManager.CurrentState);
    }

    [Fact]
    public void ExtraMovePieceInARunAddsItsMoves()
    {
        var level = Level(10, Rows, (GoalType.RedMatchItem, 5));
        // Index 2 * 5 is (2,0), a red in the swapped run. Its extra-move piece adds 3, so moves go
        // 10 - 1 + 3 = 12.
        var cell = level.boardConfig.cells[2 * 5];
        cell.itemsArr = cell.itemsArr.Append(new BaseItemConfig { itemType = ItemType.ExtraMoveItem, moveCount = 3 }).ToArray();
        var (scene, _) = Open(level);

        scene.Click(2, 2);
        scene.Click(2, 3);
        scene.Settle();

        Assert.Equal("12", scene.MovesText);
    }

    [Fact]
    public void RunOfFourLeavesARocket()
    {
        // Swapping (1,2) down into row 2 makes R R R R.
        var rows = new[] { "BGYGY", "BYRYG", "RRGRY", "BGYGB", "YYGYG" };
        // The red goal falls from 9 to 5, so all four reds of the run are counted.
        var (scene, _) = Open(Level(10, rows, (GoalType.RedMatchItem, 9)));

        scene.Click(1, 2);
        scene.Click(2, 2);
        scene.Settle();

        Assert.Equal(new[] { "RedMatchItem 5" }, scene.Goals());
        // The rocket takes the place of the swapped piece, the run's most recently settled one.
        Assert.Equal(ExplosiveItemType.Rocket, scene.Cell(2, 2).GetExplosiveItemPresenter().ExplosiveType);
    }
}
