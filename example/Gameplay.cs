// The gameplay framework's commands: each runs one job of Match3.Game.Gameplay and prints what it
// made, what its EventManager listeners were told, and what came back.
using System;
using System.Collections.Generic;
using System.Linq;
using Match3.Foundation.Base.EventManagement;
using Match3.Foundation.Base.Pooling;
using Match3.Foundation.Base.ServiceLocating;
using Match3.Game.Gameplay;
using Match3.Game.Gameplay.Core;
using Match3.Game.Gameplay.DestructionManagement;
using Match3.Game.Gameplay.Factories;
using Match3.Game.Gameplay.Initialization;
using Match3.Game.Gameplay.SubSystems.General;
using Match3.Presentation.Gameplay;
using UnityEngine;

static partial class Program
{
    /// <summary>
    /// Cell stacks are kept by (X, Y) across create commands, so later calls add to the same stack.
    /// </summary>
    static readonly Dictionary<(int, int), CellStack> gameplayCellStacks = new Dictionary<(int, int), CellStack>();
    /// <summary>
    /// One shared record for every create command, so the generated counts keep growing from one
    /// command to the next.
    /// </summary>
    static readonly GeneratedObjectsData generatedObjects = new GeneratedObjectsData();
    /// <summary>
    /// Stays null until GameplayServices first registers the services.
    /// </summary>
    static EventManager gameplayEvents;

    static partial void RegisterGameplay()
    {
        commands["create"] = CreateCommand;
        commands["destroy"] = DestroyCommand;
        commands["convert"] = ConvertCommand;
        commands["event"] = words =>
        {
            // "resume" builds a LevelResumeWithExtraMoveEvent with the number as its extra move
            // count; any other word builds an ExtraMoveBoughtEvent with it as its cost.
            GameEvent gameEvent = words[1] == "resume" ? new LevelResumeWithExtraMoveEvent(int.Parse(words[2])) : new ExtraMoveBoughtEvent(int.Parse(words[2]));
            // The sender is a string, so the listener prints "by example".
            GameplayServices().Propagate(gameEvent, "example");
        };
        commands["pool"] = PoolCommand;
    }

    // The services CreationUtility finds, registered once; the listener prints every event.
    static EventManager GameplayServices()
    {
        // Services are registered once only; later calls return the same event manager.
        if (gameplayEvents != null) return gameplayEvents;
        gameplayEvents = new EventManager();
        // A string sender is printed as it is, and any other sender is printed by its type name.
        gameplayEvents.AddListener((e, sender) => Console.WriteLine("announced " + DescribeEvent(e) + " by " + (sender as string ?? sender.GetType().Name)));
        ServiceLocator.Register(gameplayEvents);
        ServiceLocator.Register(new TileFactory());
        ServiceLocator.Register(new CellFactory());
        return gameplayEvents;
    }

    // create tile|stack|cell|light X Y [COLOR]: one CreationUtility call on the cell stack at (X, Y).
    static void CreateCommand(string[] words)
    {
        GameplayServices();
        // Words 2 and 3 are X and Y, and the stack is created on the first use of that position.
        var key = (int.Parse(words[2]), int.Parse(words[3]));
        if (!gameplayCellStacks.TryGetValue(key, out var cellStack))
            gameplayCellStacks[key] = cellStack = new CellStack(new Vector2Int(key.Item1, key.Item2));
        // A new utility is made per command but writes into the shared generatedObjects record.
        var creation = new CreationUtility(generatedObjects);
        // An unknown kind matches no case, so nothing is created, but the stacks and counts are
        // still printed.
        switch (words[1])
        {
            case "tile": creation.CreateTile(new ColoredTile(ColorNamed(words[4])), cellStack); break;
            case "stack": creation.CreateTileStack(new ColoredTile(ColorNamed(words[4])), cellStack); break;
            case "cell": creation.CreateCell(new Cell(), cellStack); break;
            case "light": creation.CreateCell(new LightCell(), cellStack); break;
        }
        // Every stack created so far is listed, not just the one at (X, Y).
        foreach (var pair in gameplayCellStacks)
            Console.WriteLine("cell stack " + pair.Value.Position() + ": cells [" + string.Join(", ", pair.Value.Cells().Select(c => c.GetType().Name))
                + "] tiles [" + (pair.Value.HasTileStack() ? string.Join(", ", pair.Value.CurrentTileStack().Tiles().Select(DescribeTile)) : "no stack") + "]");
        Console.WriteLine("generated: " + generatedObjects.cells.Count + " cells, " + generatedObjects.tiles.Count + " tiles");
    }

    // destroy ITEM...: a colour (ColoredTile), "light" (LightCell) or "cell" (Cell), each handed to the
    // destruction delegator; frames run until every one has come back, then the handlers are cleared.
    static void DestroyCommand(string[] words)
    {
        var root = new GameObject("Presentations");
        // A fresh controller, presentation root and prefabs are built for each command; cell
        // presentations last 0.25 s and destruction presentations 0.4 s.
        var controller = new GameplayController(new BoardConfig(),
            new CellPresentetionFactory(PresentationPrefab("CellPresentation", 0.25f), root.transform),
            new DestructionPresentetionFactory(PresentationPrefab("DestructionPresentation", 0.4f), root.transform, 1));
        var delegator = controller.GetPresentationHandler<DefaultDesturctionDelegator>();
        // Return times are printed relative to this start, for example 0.40 s for an item that
        // comes back when its presentation ends.
        var start = Time.time;
        int pending = 0;
        foreach (var word in words.Skip(1))
        {
            // Each item is counted here, and its callback takes one off, so the wait below ends
            // when every item has come back.
            pending++;
            if (word == "light" || word == "cell")
                delegator.Destroy(word == "light" ? new LightCell() : new Cell(), c => { pending--; Console.WriteLine($"{Time.time - start:0.00} s: back {c.GetType().Name}"); });
            else
                delegator.Destroy(new ColoredTile(ColorNamed(word)), t => { pending--; Console.WriteLine($"{Time.time - start:0.00} s: back {DescribeTile(t)}"); });
        }
        Console.WriteLine("playing: " + PresentationObjects(root));
        // Frames run until no item is still pending, or for 10 seconds at most.
        RunRealTime(elapsed => pending == 0 || elapsed >= 10);
        Console.WriteLine("played: " + PresentationObjects(root));
        controller.GetPresentationHandler<DefaultDestructionPresentationHandler>().Clear();
        // A condition that is always true still steps exactly one frame, because RunRealTime
        // checks its condition only after the first step; the objects are then listed again.
        RunRealTime(elapsed => true);
        Console.WriteLine("cleared: " + PresentationObjects(root));
        UnityEngine.Object.Destroy(root);
    }

    static TimedPresentation PresentationPrefab(string name, float duration)
    {
        // The prefab's duration is what each presentation made from it uses.
        var prefab = Engine.MakePrefab(new GameObject(name, typeof(TimedPresentation))).GetComponent<TimedPresentation>();
        prefab.duration = duration;
        return prefab;
    }

    static string PresentationObjects(GameObject root)
    {
        var names = new List<string>();
        // Only the root's direct children are listed, with their own activeSelf.
        foreach (Transform child in root.transform)
            names.Add(child.name + (child.gameObject.activeSelf ? " (active)" : " (inactive)"));
        return names.Count == 0 ? "none" : string.Join(", ", names);
    }

    // convert gas COLOR CELL COUNTDOWN [CELL:STARTCOUNTDOWN...]
    // convert vacuum COLOR CELL [CELL:AMOUNT:DIRECTION:PRIORITY...]
    // COUNTDOWN is the board's gas cylinder countdown; the rest are the dynamic configs of the board.
    static void ConvertCommand(string[] words)
    {
        var tileFactory = new TileFactory();
        int cell = int.Parse(words[3]);
        Tile tile;
        if (words[1] == "gas")
        {
            // Word 4 sets the board's shared gas cylinder countdown; a pair such as "5:3" gives
            // cell 5 its own start countdown of 3.
            var board = new BoardConfig { TEMPORARY_InBoardGasCylinderStartCountdown = int.Parse(words[4]) };
            var dynamics = words.Skip(5).Select(w => w.Split(':')).Select(p => new GasCylinderDynamicConfig(int.Parse(p[0])) { startCountdown = int.Parse(p[1]) }).ToList();
            tile = new GasCylinderConfigConverter(board, tileFactory, dynamics).Convert(new GasCylinderConfig { color = ColorNamed(words[2]) }, cell);
        }
        else
        {
            // Each word is split into cell, target amount, direction and priority; the direction
            // is parsed case-sensitively, and too few parts throw IndexOutOfRangeException.
            var dynamics = words.Skip(4).Select(w => w.Split(':')).Select(p => new VacuumCleanerDynamicConfig(int.Parse(p[0]))
                { targetAmount = int.Parse(p[1]), direction = Enum.Parse<Direction>(p[2]), priority = int.Parse(p[3]) }).ToList();
            // The vacuum cleaner is converted with a fresh, default BoardConfig.
            tile = new VacuumCleanerConfigConverter(new BoardConfig(), tileFactory, dynamics).Convert(new VacuumCleanerConfig { targetColor = ColorNamed(words[2]) }, cell);
        }
        Console.WriteLine("cell " + cell + ": " + DescribeTile(tile));
    }

    // pool SIZE acquire|release...: a BasicObjectPool of game objects; release gives back the last taken.
    static void PoolCommand(string[] words)
    {
        // A new pool is made for each command, so nothing is kept between calls.
        var pool = new BasicObjectPool();
        var taken = new Stack<GenericPoolable<GameObject>>();
        int made = 0;
        // The factory numbers each object it makes, so the printed "made" lines show how many the
        // pool built.
        pool.Initial(int.Parse(words[1]), () =>
        {
            Console.WriteLine("made Object " + ++made);
            // Activating an object sets it active, and deactivating sets it inactive.
            return new GenericPoolable<GameObject>(new GameObject("Object " + made), o => o.SetActive(true), o => o.SetActive(false));
        });
        foreach (var word in words.Skip(2))
        {
            GenericPoolable<GameObject> poolable;
            if (word == "acquire")
            {
                taken.Push(poolable = (GenericPoolable<GameObject>)pool.Acquire());
                poolable.Activate();
            }
            else
            {
                // Objects are given back in last-taken order; a release with nothing taken makes
                // Stack.Pop throw InvalidOperationException.
                poolable = taken.Pop();
                poolable.Deactivate();
                poolable.Release();
            }
            Console.WriteLine(word + " " + poolable.Object().name + ", active: " + poolable.Object().activeSelf);
        }
    }

    /// <summary>
    /// Colour names are matched case-sensitively, and an unknown name throws ArgumentException.
    /// </summary>
    static ItemColorType ColorNamed(string name) => Enum.Parse<ItemColorType>(name);

    static string DescribeTile(Tile tile)
    {
        // Types not listed here are described by their type name only.
        switch (tile)
        {
            case ColoredTile t: return "ColoredTile " + t.color;
            case GasCylinder t: return "GasCylinder " + t.color + " countdown " + t.countdown;
            case VacuumCleaner t: return "VacuumCleaner " + t.targetColor + " amount " + t.targetAmount + " " + t.direction + " priority " + t.priority;
            default: return tile.GetType().Name;
        }
    }

    static string DescribeEvent(GameEvent gameEvent)
    {
        switch (gameEvent)
        {
            case TileGeneratedEvent e: return "TileGeneratedEvent (" + DescribeTile(e.tile) + " on the stack at " + e.tileStack.Position() + ")";
            case CellGeneratedEvent e: return "CellGeneratedEvent (" + e.cell.GetType().Name + " on " + e.cellStack.Position() + ")";
            case LevelResumeWithExtraMoveEvent e: return "LevelResumeWithExtraMoveEvent (extraMoveCount " + e.extraMoveCount + ")";
            case ExtraMoveBoughtEvent e: return "ExtraMoveBoughtEvent (cost " + e.cost + ")";
            default: return gameEvent.GetType().Name;
        }
    }
}
