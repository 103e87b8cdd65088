// The level editor's commands: the edit mode, the piece to place, clicks on borders and the cell
// indexes. After each of them, and after click and rclick, the board config's entries that changed
// are printed, then what the screen shows of the editor (the borders being edited, the indexes).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static partial class Program
{
    static partial void RegisterEditor()
    {
        commands["mode"] = words => EditorCommand(words, "mode items|main|river|none", () =>
        {
            // Each command word maps to one EditType; any other word throws ArgumentException,
            // which BoardCommand catches and turns into the usage line.
            var modes = new Dictionary<string, EditType> { ["items"] = EditType.Items, ["main"] = EditType.MainBorder, ["river"] = EditType.RiverBorder, ["none"] = EditType.None };
            if (!modes.TryGetValue(words[1], out var mode))
            {
                throw new ArgumentException("no such mode: " + words[1]);
            }

            // Reopen only runs after BoardCommand has checked that a level is open, so the board
            // config it changes exists.
            return Reopen(config => config.editMode = mode);
        });
        commands["indexes"] = words => EditorCommand(words, "indexes on|off", () =>
            words[1] == "on" || words[1] == "off" ? Reopen(config => config.showIndexes = words[1] == "on") : throw new ArgumentException(words[1]));
        commands["item"] = words => EditorCommand(words, "item TYPE [COLOUR|GROUND|EXPLOSIVE|N]...", () =>
        {
            // The type is parsed ignoring case, and an unknown name throws ArgumentException; the
            // remaining words are each read in turn.
            var item = new BaseItemConfig { itemType = Enum.Parse<ItemType>(words[1], true) };
            foreach (var word in words.Skip(2))
            {
                // A number sets moveCount for an ExtraMoveItem and level for any other type, so
                // "item ExtraMoveItem 5" gives 5 moves and no level.
                if (int.TryParse(word, out var number) && item.itemType == ItemType.ExtraMoveItem)
                {
                    item.moveCount = number;
                }
                else if (int.TryParse(word, out number))
                {
                    item.level = number;
                }
                else if (Enum.TryParse<ItemColorType>(word, true, out var colour))
                {
                    item.colorType = colour;
                }
                else if (Enum.TryParse<PrimaryItemType>(word, true, out var ground))
                {
                    item.primaryType = ground;
                }
                else
                {
                    // A word that is neither a number, a colour nor a ground must be an explosive
                    // type, or the parse throws and the usage line is printed.
                    item.explosiveType = Enum.Parse<ExplosiveItemType>(word, true);
                }
            }

            // The item is stored on the open config without reopening the level, so the board does
            // not change until a later click places it.
            boardScene.Game.Level.boardConfig.editorItem = item;
            Console.WriteLine("editor item: " + ItemText(item));
            return true;
        });
        commands["border"] = words => EditorCommand(words, "border main|river ROW COLUMN [left|right]", () =>
            words[1] == "main" || words[1] == "river"
                ? boardScene.ClickBorder(words[1] == "river", int.Parse(words[2]), int.Parse(words[3]), words.Length > 4 && (words[4] == "right" || (words[4] == "left" ? false : throw new ArgumentException(words[4]))))
                : throw new ArgumentException(words[1]));
        // These commands must already be registered by the board's registration when this runs, or
        // the lookup throws KeyNotFoundException; each is replaced by a wrapper around the earlier
        // handler.
        foreach (var name in new[] { "level", "click", "rclick" })
        {
            var boardCommand = commands[name];
            commands[name] = words =>
            {
                // "level" replaces the whole config, so no earlier snapshot is taken and
                // PrintEditor lists no changes for it.
                var before = name == "level" ? null : ConfigEntries();
                boardCommand(words);
                PrintEditor(before);
            };
        }
    }

    // A board command (input, settle, screen) followed by the config's changes and the editor view.
    static void EditorCommand(string[] words, string usage, Func<bool> input)
    {
        var before = ConfigEntries();
        BoardCommand(words, usage, input);
        PrintEditor(before);
    }

    // Opens the open level again with its board config changed, as edited so far.
    static bool Reopen(Action<BoardConfig> change)
    {
        var level = boardScene.Game.Level;
        change(level.boardConfig);
        // The level is opened again with -1 as its index, the same as for a level loaded from a
        // file.
        boardScene.OpenLevel(level, -1);
        return true;
    }

    // The open board config's entries as text, by name; empty with no level open.
    static Dictionary<string, string> ConfigEntries()
    {
        var entries = new Dictionary<string, string>();
        // With no open level the result is empty, and PrintEditor then prints nothing at all.
        if (boardScene == null || !boardScene.Game)
        {
            return entries;
        }

        var config = boardScene.Game.Level.boardConfig;
        entries["editMode"] = config.editMode.ToString();
        entries["showIndexes"] = config.showIndexes.ToString();
        for (int i = 0; i < config.cells.Length; i++)
        {
            // Cells are stored row by row, so with boardWidth 8, index 10 is labelled row 1,
            // column 2.
            entries["cells[" + i + "] (row " + i / config.boardWidth + " column " + i % config.boardWidth + ")"] =
                "cell [" + string.Join(", ", config.cells[i].cItemsArr.Select(ItemText)) + "] holder [" + string.Join(", ", config.cells[i].itemsArr.Select(ItemText)) + "]";
        }

        foreach (var (name, borders) in new[] { ("mainBorderConfigs", config.mainBorderConfigs), ("riverBorderConfigs", config.riverBorderConfigs) })
        {
            // Border arrays may be null, and then they add no entries.
            for (int i = 0; borders != null && i < borders.Length; i++)
            {
                // Borders sit on corners, which have one more column than the cells: with
                // boardWidth 8, index 10 is corner 1 1 (10 / 9, 10 % 9).
                entries[name + "[" + i + "] (corner " + i / (config.boardWidth + 1) + " " + i % (config.boardWidth + 1) + ")"] = "sprite " + borders[i].spriteIndex + " dir " + borders[i].dirIndex;
            }
        }

        return entries;
    }

    static string ItemText(BaseItemConfig item)
    {
        if (item.itemType == ItemType.PrimaryItem)
        {
            return item.primaryType.ToString();
        }

        // Only the parts that are set are added: the explosive type only for an ExplosiveItem,
        // then the colour unless None, the level and moves unless zero, and "mug" when mugs may
        // enter.
        return item.itemType + (item.itemType == ItemType.ExplosiveItem ? " " + item.explosiveType : "") + (item.colorType != ItemColorType.None ? " " + item.colorType : "")
            + (item.level != 0 ? " level " + item.level : "") + (item.moveCount != 0 ? " moves " + item.moveCount : "") + (item.canMugEnter ? " mug" : "");
    }

    // Changed and new entries (none printed when before is null); then, in a border mode, the
    // edited borders as shown (sprite/quarter turns, "-" hidden), and the cell indexes when shown.
    static void PrintEditor(Dictionary<string, string> before)
    {
        var after = ConfigEntries();
        if (after.Count == 0)
        {
            return;
        }

        // Changes are listed only outside EditType.None; with no earlier snapshot, the diff is
        // skipped.
        if (before != null && boardScene.Game.Level.boardConfig.editMode != EditType.None)
        {
            // Entries that are new or have a different value count as changes; keys that were
            // present before but are now gone are not listed.
            var changes = after.Where(entry => !before.TryGetValue(entry.Key, out var old) || old != entry.Value).ToList();
            Console.WriteLine(changes.Count == 0 ? "config: no change" : string.Join(Environment.NewLine, changes.Select(entry =>
                "config " + entry.Key + ": " + (before.TryGetValue(entry.Key, out var old) ? old : "(none)") + " -> " + entry.Value)));
        }

        var board = boardScene.Game.BoardPresenter;
        var config = boardScene.Game.Level.boardConfig;
        if (config.editMode == EditType.MainBorder || config.editMode == EditType.RiverBorder)
        {
            Console.WriteLine((config.editMode == EditType.RiverBorder ? "river" : "main") + " borders on corners:");
            // The borders are drawn on corners, so the loops run through BoardHeight and
            // BoardWidth inclusive.
            for (int row = 0; row <= board.BoardHeight; row++)
            {
                Console.WriteLine(row.ToString().PadRight(3) + string.Concat(Enumerable.Range(0, board.BoardWidth + 1).Select(column =>
                {
                    var border = boardScene.Border(config.editMode == EditType.RiverBorder, row, column);
                    var image = border.GetComponent<Image>();
                    var rotation = border.transform.rotation;
                    // For a turn about z, atan2(z, w) is half the angle, so multiplying by 4/π
                    // gives quarter turns, and adding 4 before % 4 keeps the result non-negative:
                    // 90° gives 1 + 4 = 5, so 1, and −90° gives −1 + 4 = 3.
                    var turns = (int)Math.Round(Math.Atan2(rotation.z, rotation.w) * 4 / Math.PI + 4) % 4;
                    return (image.enabled ? image.sprite.name.Replace("sprite", "") + "/" + turns : "-").PadRight(5);
                })));
            }
        }

        var indexes = board.GetComponentsInChildren<Text>().Where(text => text.name.StartsWith("CellIndex")).ToList();
        if (indexes.Count > 0)
        {
            Console.WriteLine("cell indexes:");
            for (int row = 0; row < board.BoardHeight; row++)
            {
                Console.WriteLine(row.ToString().PadRight(3) + string.Concat(Enumerable.Range(0, board.BoardWidth).Select(column =>
                {
                    var at = boardScene.Cell(row, column).rectTransform.anchoredPosition;
                    // Each index label is found by comparing its anchored position with the
                    // cell's, so a cell with no label there shows "-".
                    var shown = indexes.FirstOrDefault(text => text.transform.AsRectTransform().anchoredPosition.Equals(at));
                    return (shown ? shown.text : "-").PadRight(4);
                })));
            }
        }
    }
}
