// The special pieces' commands: pick boosters before a level, open a level file as one of the
// game's first levels (with its tutorial steps), and look at the board while a move is still
// running (goal carriers in flight, the rainbow meter) and once it has settled.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static partial class Program
{
    static partial void RegisterSpecials()
    {
        // Any index other than 0, 1 or 2 is passed to the array unchecked. An out-of-range one
        // throws IndexOutOfRangeException, which SpecialsCommand prints as the usage line. This
        // command only ever sets a selection to true.
        commands["booster"] = words => SpecialsCommand("booster 0|1|2 (0: two bombs, 1: a rainbow, 2: a rainbow and a dynamite)", () =>
        {
            var profiler = BoardScene().GameManager.profiler;
            profiler.isBoosterSelected[int.Parse(words[1])] = true;
            PrintBoosters();
        });
        commands["levelas"] = words => SpecialsCommand("levelas INDEX FILE.json (INDEX 0 = the first level)", () =>
        {
            BoardScene().OpenLevel(Scene.LoadLevel(words[2]), int.Parse(words[1]));
            PrintBoosters();
            // The board is printed after Settle, so it shows the level once its opening has
            // finished.
            boardScene.Settle();
            PrintBoard();
        });
        commands["peek"] = words => SpecialsCommand("peek SECONDS click ROW COLUMN | peek SECONDS drag ROW COLUMN DIR", () =>
        {
            if (boardScene == null || !boardScene.Game)
            {
                Console.WriteLine("no level open (level N)");
                return;
            }

            // The invariant culture makes "0.5" parse with a dot whatever the machine's locale.
            var seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
            // An unknown verb throws FormatException, which SpecialsCommand reports as usage.
            var reached = words[2] == "click" ? boardScene.Click(int.Parse(words[3]), int.Parse(words[4]))
                : words[2] == "drag" ? boardScene.Drag(int.Parse(words[3]), int.Parse(words[4]), words[5]) : throw new FormatException(words[2]);
            if (!reached)
            {
                Console.WriteLine("(input reached nothing: a popup covers the board)");
            }

            // The first print is taken mid-move after the given seconds; the second is taken once
            // settled.
            boardScene.Wait(seconds);
            PrintPeek();
            Console.WriteLine("... settled:");
            boardScene.Settle();
            PrintPeek();
        });
    }

    static void PrintPeek()
    {
        PrintBoard();
        // Takes the first rainbow maker, and looks only at its direct children for the one named
        // "Fill".
        var fill = boardScene.Game.GetComponentsInChildren<RainbowMakerPresenter>()[0].transform.Cast<Transform>().First(t => t.name == "Fill").GetComponent<Image>();
        Console.WriteLine("goal carriers in flight: " + boardScene.Game.goalCarrierManager.GetComponentsInChildren<GoalCarrier>().Length
            + "   rainbow meter: " + fill.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
    }

    static void PrintBoosters()
    {
        var profiler = BoardScene().GameManager.profiler;
        Console.WriteLine("boosters owned: " + string.Join(", ", profiler.boosterCounts) + "   selected for the next level: "
            + string.Join(", ", Enumerable.Range(0, profiler.isBoosterSelected.Length).Where(i => profiler.isBoosterSelected[i])));
    }

    /// <summary>
    /// Only parse, index, argument and IO errors become a usage line. Any other exception still
    /// propagates.
    /// </summary>
    static void SpecialsCommand(string usage, Action run)
    {
        try
        {
            run();
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is System.IO.IOException)
        {
            Console.WriteLine("usage: " + usage + " (" + e.Message + ")");
        }
    }
}
