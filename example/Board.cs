// The board's commands: open a level, tap, right-tap or swipe a cell, use a powerup, confirm the
// popup, wait. After each, the game runs until the board is still and the screen is printed with
// what the game logged.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

static partial class Program
{
    static Scene boardScene;

    // The scene with the game, built on first use (Random seeded with 1); the player owns 3
    // powerups and 2 of each booster.
    static Scene BoardScene()
    {
        if (boardScene == null)
        {
            UnityEngine.Debug.logToConsole = false;
            boardScene = Scene.Build(1);
            boardScene.GameManager.profiler.powerupCounts[0] = 3;
            boardScene.GameManager.profiler.boosterCounts = new[] { 2, 2, 2 };
        }

        return boardScene;
    }

    static partial void RegisterBoard()
    {
        commands["level"] = words => BoardCommand(words, "level N | level FILE.json", () =>
        {
            var scene = BoardScene();
            var levels = scene.GameManager.levelConfigs;
            if (int.TryParse(words[1], out var number))
            {
                scene.OpenLevel(levels[number - 1], number - 1);
            }
            else
            {
                scene.OpenLevel(Scene.LoadLevel(words[1]), -1);
            }

            return true;
        });
        commands["click"] = words => BoardCommand(words, "click ROW COLUMN", () => BoardScene().Click(int.Parse(words[1]), int.Parse(words[2])));
        commands["rclick"] = words => BoardCommand(words, "rclick ROW COLUMN", () => BoardScene().Click(int.Parse(words[1]), int.Parse(words[2]), true));
        commands["drag"] = words => BoardCommand(words, "drag ROW COLUMN left|right|up|down", () => BoardScene().Drag(int.Parse(words[1]), int.Parse(words[2]), words[3]));
        commands["powerup"] = words => BoardCommand(words, "powerup INDEX", () => BoardScene().ClickPowerup(int.Parse(words[1])));
        commands["ok"] = words => BoardCommand(words, "ok", () => BoardScene().ClickPopup());
        commands["wait"] = words =>
        {
            // Real time passes: frames are stepped with the time really elapsed, as the engine does.
            var seconds = double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
            BoardScene();
            RunRealTime(elapsed => elapsed >= seconds);
            PrintBoard();
        };
    }

    // Steps frames with the real time elapsed, as the engine does: at least one, then until done
    // says so, given the seconds passed.
    static void RunRealTime(Func<double, bool> done)
    {
        var clock = Stopwatch.StartNew();
        var last = 0.0;
        do
        {
            Thread.Sleep(15);
            var now = clock.Elapsed.TotalSeconds;
            Engine.Step((float)(now - last));
            last = now;
        }
        while (!done(last));
    }

    // Runs one board command: needs a level open except for "level"; false from the input means it
    // reached nothing (blocked by a popup, or no such button).
    static void BoardCommand(string[] words, string usage, Func<bool> input)
    {
        try
        {
            if (words[0] != "level" && (boardScene == null || !boardScene.Game))
            {
                Console.WriteLine("no level open (level N)");
                return;
            }

            if (!input())
            {
                Console.WriteLine("(input reached nothing: " + (boardScene.GameManager.CurrentPopup ? "a popup covers the board, ok closes it)" : "no target)"));
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is IOException)
        {
            Console.WriteLine("usage: " + usage + " (" + e.Message + ")");
            return;
        }

        boardScene.Settle();
        PrintBoard();
    }

    static void PrintBoard()
    {
        Console.Write(boardScene.Screen());
        foreach (var line in boardScene.NewLog())
        {
            Console.WriteLine("log: " + line);
        }
    }
}
