/*
 * Exercises the level editor through levels whose board config sets an edit mode. Tests click
 * cells and borders, then read back the config, the rebuilt cells and the border images.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The level editor's modes, through a level opened with its board config's edit settings.
public class EditorTests
{
    private static readonly string[] Rows = { "RGB", "GBR", "BRG" };

    [Fact]
    public void ItemsModeLeftClickAddsTheChosenItemAndRebuildsTheCellRightClickRemovesIt()
    {
        var level = BoardTests.Level(10, Rows);
        level.boardConfig.editMode = EditType.Items;
        level.boardConfig.editorItem = new BaseItemConfig { itemType = ItemType.RockItem, level = 1 };
        var (scene, _) = BoardTests.Open(level);
        var cell = scene.Cell(1, 1);

        scene.Click(1, 1);
        scene.Settle();

        // A left click appends the chosen rock after the match item in the cell's config. The old
        // cell presenter is destroyed and replaced, so the captured reference now reads false.
        Assert.Equal(new[] { ItemType.MatchItem, ItemType.RockItem }, level.boardConfig.GetCellConfig(1, 1).itemsArr.Select(item => item.itemType));
        Assert.False(cell);
        Assert.Equal("Bro1", scene.CellText(1, 1));

        // Each right click removes one item, so two clicks empty the cell. The cell then shows '.'
        // and nothing falls into it; the whole-board string confirms this.
        scene.Click(1, 1, true);
        scene.Click(1, 1, true);
        scene.Settle();

        Assert.Empty(level.boardConfig.GetCellConfig(1, 1).itemsArr);
        Assert.Equal(".", scene.CellText(1, 1));
        Assert.Equal("RGBG.RBRG", string.Concat(from row in Enumerable.Range(0, 3) from column in Enumerable.Range(0, 3) select scene.CellText(row, column).TrimStart('^')));
    }

    [Fact]
    public void MainBorderModeCellsTakeNoClicksAndABorderCyclesItsSpriteAndTurnsAQuarter()
    {
        var level = BoardTests.Level(10, Rows);
        level.boardConfig.editMode = EditType.MainBorder;
        var (scene, _) = BoardTests.Open(level);
        // Borders are stored row by row, width + 1 = 4 per row on this 3 by 3 board, so index 1 *
        // 4 + 2 is the border at (1,2).
        var config = level.boardConfig.mainBorderConfigs[1 * 4 + 2];
        var border = scene.Border(false, 1, 2);

        // In this mode, cells and borders of the other orientation ignore clicks; only the main
        // border handles one.
        Assert.False(scene.Click(1, 1));
        Assert.False(scene.ClickBorder(true, 1, 2));
        Assert.True(scene.ClickBorder(false, 1, 2));
        Assert.Equal(1, config.spriteIndex);
        Assert.Equal("sprite1", border.GetComponent<Image>().sprite.name);
        var dir = config.dirIndex;

        scene.ClickBorder(false, 1, 2, true);

        Assert.Equal((dir + 1) % 4, config.dirIndex);
        Assert.Equal(Quaternion.Euler(0, 0, config.dirIndex * 90), border.transform.rotation);
        // Two more left clicks move the index from 1 to 2 and then back to 0, so it wraps after
        // three sprites.
        scene.ClickBorder(false, 1, 2);
        scene.ClickBorder(false, 1, 2);
        Assert.Equal(0, config.spriteIndex);
        Assert.Equal("sprite0", border.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ShowIndexesShowsEachCellsIndexOnTheCell()
    {
        var level = BoardTests.Level(10, Rows);
        level.boardConfig.showIndexes = true;
        var (scene, game) = BoardTests.Open(level);

        var indexes = game.BoardPresenter.GetComponentsInChildren<Text>().Where(text => text.name.StartsWith("CellIndex")).ToList();
        Assert.Equal(9, indexes.Count);
        for (int i = 0; i < 9; i++)
        {
            // Each label is found by the cell's anchored position and must read row * 3 + column.
            var at = scene.Cell(i / 3, i % 3).rectTransform.anchoredPosition;
            Assert.Equal(i.ToString(), indexes.Single(text => text.transform.AsRectTransform().anchoredPosition.Equals(at)).text);
        }
    }
}
