// The neighborhood challenge's commands: point the server setting at the stand-in server, enter the
// challenge from the map, register a name, play, go back, wait. After each, frames run with the
// real time elapsed (as the engine does, so requests and their timeout behave) until nothing has
// changed for a second, then the screen, the challenge's user info, lives and the log are printed.
using System;
using System.Linq;
using Match3.Presentation.NeighborhoodChallenge;
using UnityEngine;

static partial class Program
{
    static partial void RegisterChallenge()
    {
        commands["server"] = words => ChallengeCommand(words, "server PORT | server URL", scene => scene.SetServer(words[1]));
        commands["challenge"] = words => ChallengeCommand(words, "challenge", scene => scene.EnterChallenge());
        commands["register"] = words => ChallengeCommand(words, "register NAME", scene =>
        {
            var popup = scene.GameManager.CurrentPopup as Popup_UsernameRegisteration;
            if (!popup)
            {
                Console.WriteLine("(no registration popup open)");
                return;
            }

            popup.Submit(words[1]);
        });
        commands["lobby"] = words => ChallengeCommand(words, "lobby", scene => { });
        commands["play"] = words => ChallengeCommand(words, "play", scene => Lobby(scene)?.Play());
        commands["back"] = words => ChallengeCommand(words, "back", scene => Lobby(scene)?.Back());
        var boardWait = commands["wait"];
        commands["wait"] = words =>
        {
            boardWait(words);
            if (BoardScene().Challenge != null)
            {
                Console.Write(BoardScene().ChallengeScreen());
            }
        };
    }

    static LobbyPresentationState Lobby(Scene scene)
    {
        var lobby = scene.GameManager.CurrentState as LobbyPresentationState;
        if (!lobby)
        {
            Console.WriteLine("(the lobby is not open)");
        }

        return lobby;
    }

    static void ChallengeCommand(string[] words, string usage, Action<Scene> input)
    {
        var scene = BoardScene();
        if (scene.Challenge == null)
        {
            Engine.Step(0);
        }

        try
        {
            input(scene);
        }
        catch (IndexOutOfRangeException)
        {
            Console.WriteLine("usage: " + usage);
            return;
        }

        RunUntilQuiet(scene);
        Console.Write(scene.Screen());
        Console.Write(scene.ChallengeScreen());
        foreach (var line in scene.NewLog())
        {
            Console.WriteLine("log: " + line);
        }
    }

    // Steps frames with the real time elapsed until the open state, popup and challenge (the lives'
    // countdown aside) have not changed for a second, at most 20 seconds.
    static void RunUntilQuiet(Scene scene)
    {
        double quietSince = 0;
        var before = Shown(scene);
        RunRealTime(elapsed =>
        {
            var screen = Shown(scene);
            if (screen != before)
            {
                before = screen;
                quietSince = elapsed;
            }

            return elapsed - quietSince >= 1 || elapsed >= 20;
        });
    }

    static string Shown(Scene scene)
    {
        return scene.Screen().Split('\n')[0] + string.Join("\n", scene.ChallengeScreen().Split('\n').Where(line => !line.StartsWith("lives")));
    }
}
