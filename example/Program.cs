// The host's part of the engine: it builds the scene in code, runs the player loop and turns typed
// commands into input. Each part of the game adds its commands in a file of its own.
using System;
using System.Collections.Generic;

static partial class Program
{
    static readonly Dictionary<string, Action<string[]>> commands = new Dictionary<string, Action<string[]>>();

    static partial void RegisterBoard();
    static partial void RegisterChallenge();
    static partial void RegisterGameplay();
    static partial void RegisterPlatform();
    static partial void RegisterSpecials();
    static partial void RegisterObstacles();
    static partial void RegisterEditor();

    static int Main(string[] args)
    {
        RegisterBoard();
        RegisterChallenge();
        RegisterGameplay();
        RegisterPlatform();
        RegisterSpecials();
        RegisterObstacles();
        RegisterEditor();
        if (args.Length > 0 && !Run(args))
            return 1;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            if (words[0] == "quit")
                break;
            Run(words);
        }
        return 0;
    }

    static bool Run(string[] words)
    {
        Console.WriteLine("> " + string.Join(" ", words));
        if (!commands.TryGetValue(words[0], out var command))
        {
            Console.WriteLine("unknown command: " + words[0] + " (commands: " + string.Join(", ", commands.Keys) + ")");
            return false;
        }
        command(words);
        return true;
    }
}
