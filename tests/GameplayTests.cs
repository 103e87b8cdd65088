/*
 * Exercises the gameplay core without a board scene: CreationUtility building cell stacks, the
 * destruction presentation handlers, the config converters, event propagation and the object pool.
 * The constructor puts a recording EventManager and the tile and cell factories into the
 * ServiceLocator. Events propagated through that manager land in events in order, so tests can
 * assert both order and count. The presentation test resets the engine and times presentations
 * with 0.1 s frames.
 */
using System.Collections.Generic;
using Match3.Foundation.Base.EventManagement;
using Match3.Foundation.Base.ServiceLocating;
using Match3.Game.Gameplay;
using Match3.Game.Gameplay.Core;
using Match3.Game.Gameplay.DestructionManagement;
using Match3.Game.Gameplay.Factories;
using Match3.Game.Gameplay.Initialization;
using Match3.Game.Gameplay.SubSystems.General;
using Match3.Foundation.Base.Pooling;
using Match3.Presentation.Gameplay;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so these start empty and the stack sits at (2,3)
    /// in every test.
    /// </summary>
    readonly List<GameEvent> events = new List<GameEvent>();
    readonly GeneratedObjectsData generated = new GeneratedObjectsData();
    readonly CellStack cellStack = new CellStack(new Vector2Int(2, 3));

    public GameplayTests()
    {
        var eventManager = new EventManager();
        eventManager.AddListener((e, sender) => events.Add(e));
        ServiceLocator.Register(eventManager);
        ServiceLocator.Register(new TileFactory());
        ServiceLocator.Register(new CellFactory());
    }

    [Fact]
    public void CreateTileOnABareCellMakesTheStackFirstAndAnnouncesBoth()
    {
        var tile = new ColoredTile(ItemColorType.Red);
        var cell = new LightCell();
        var creation = new CreationUtility(generated);
        // The tile comes before any cell or tile stack exists, so CreateTile makes the stack
        // first. The expected events are stack, then tile, then cell.
        creation.CreateTile(tile, cellStack);
        creation.CreateCell(cell, cellStack);

        var stack = cellStack.CurrentTileStack();
        Assert.Equal(new Tile[] { tile }, stack.Tiles());
        Assert.Equal(new Vector2Int(2, 3), stack.Position());
        Assert.Equal(new Cell[] { cell }, cellStack.Cells());
        Assert.Equal(new Tile[] { tile }, generated.tiles);
        Assert.Equal(new Cell[] { cell }, generated.cells);
        Assert.Same(stack, Assert.IsType<TileStackGeneratedEvent>(events[0]).tileStack);
        Assert.Same(tile, Assert.IsType<TileGeneratedEvent>(events[1]).tile);
        Assert.Same(cell, Assert.IsType<CellGeneratedEvent>(events[2]).cell);
        Assert.Equal(3, events.Count);
    }

    [Fact]
    public void CreateTileOnAnExistingStackPushesOnTopWithoutANewStack()
    {
        var creation = new CreationUtility(generated);
        creation.CreateTile(new ColoredTile(ItemColorType.Red), cellStack);
        var stack = cellStack.CurrentTileStack();
        var top = new ColoredTile(ItemColorType.Blue);
        // A second tile goes on top of the existing stack at index 1, and no second stack event is
        // raised.
        creation.CreateTile(top, cellStack);

        Assert.Same(stack, cellStack.CurrentTileStack());
        Assert.Same(top, stack.Tiles()[1]);
        Assert.Single(events, e => e is TileStackGeneratedEvent);
    }

    [Fact]
    public void CreateTileStackDestroysTheOldStackAndHoldsOnlyTheNewTile()
    {
        var creation = new CreationUtility(generated);
        creation.CreateTile(new ColoredTile(ItemColorType.Red), cellStack);
        var old = cellStack.CurrentTileStack();
        var tile = new ColoredTile(ItemColorType.Green);
        // The old stack is emptied and replaced by a new one that keeps (2,3). The new tile is the
        // second generated tile, and the new stack's event comes third, after the first stack and
        // tile.
        creation.CreateTileStack(tile, cellStack);

        Assert.Empty(old.Tiles());
        Assert.NotSame(old, cellStack.CurrentTileStack());
        Assert.Equal(new Tile[] { tile }, cellStack.CurrentTileStack().Tiles());
        Assert.Equal(new Vector2Int(2, 3), cellStack.CurrentTileStack().Position());
        Assert.Same(tile, generated.tiles[1]);
        Assert.Same(cellStack.CurrentTileStack(), Assert.IsType<TileStackGeneratedEvent>(events[2]).tileStack);
    }

    static TimedPresentation Prefab(float duration)
    {
        // The duration sets how long a presentation made from this prefab runs.
        var prefab = Engine.MakePrefab(new GameObject("Presentation", typeof(TimedPresentation))).GetComponent<TimedPresentation>();
        prefab.duration = duration;
        return prefab;
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(0.1f);
    }

    [Fact]
    public void DelegatorPlaysThePresentationThenCallsBackAndClearTearsItDown()
    {
        // The engine world is static, so it is reset to make root's child counts start clean.
        Engine.Reset();
        var root = new GameObject("root");
        var controller = new GameplayController(new BoardConfig(), new CellPresentetionFactory(Prefab(0.3f), root.transform),
            new DestructionPresentetionFactory(Prefab(0.5f), root.transform, 1));
        var delegator = controller.GetPresentationHandler<DefaultDesturctionDelegator>();
        var tile = new GasCylinder(ItemColorType.Red, 2);
        var cell = new Cell();
        var back = new List<object>();
        // Cell presentations last 0.3 s and destruction presentations 0.5 s. After four 0.1 s
        // frames only the cell has called back; after six, the tile has too.
        delegator.Destroy(tile, t => back.Add(t));
        delegator.Destroy(cell, c => back.Add(c));

        Frames(4);
        Assert.Equal(new object[] { cell }, back);
        Frames(2);
        Assert.Equal(new object[] { cell, tile }, back);
        // One presentation object remains under root, inactive. Clear removes it, and the removal
        // shows after one more frame.
        Assert.Equal(1, root.transform.childCount);
        Assert.False(root.transform.GetChild(0).gameObject.activeSelf);

        controller.GetPresentationHandler<DefaultDestructionPresentationHandler>().Clear();
        Frames(1);
        Assert.Equal(0, root.transform.childCount);
    }

    [Fact]
    public void OnlyTheDelegatorAcceptsEverything()
    {
        var handler = new DefaultDestructionPresentationHandler();
        var delegator = new DefaultDesturctionDelegator();
        // The default handler takes colored tiles and light cells but not gas cylinders or plain
        // cells. The delegator takes those as well.
        Assert.True(handler.DoesAccept(new ColoredTile(ItemColorType.Red)));
        Assert.False(handler.DoesAccept(new GasCylinder(ItemColorType.Red, 1)));
        Assert.True(handler.DoesAccept(new LightCell()));
        Assert.False(handler.DoesAccept(new Cell()));
        Assert.True(delegator.DoesAccept(new GasCylinder(ItemColorType.Red, 1)));
        Assert.True(delegator.DoesAccept(new Cell()));
    }

    [Fact]
    public void ConvertersTakeTheDynamicConfigOfTheSameCell()
    {
        var board = new BoardConfig { TEMPORARY_InBoardGasCylinderStartCountdown = 6 };
        var vacuums = new List<VacuumCleanerDynamicConfig>
        {
            new VacuumCleanerDynamicConfig(2) { targetAmount = 5, direction = Direction.Down, priority = 1 },
            new VacuumCleanerDynamicConfig(4) { targetAmount = 3, direction = Direction.Left, priority = 2 },
        };
        // Each converter uses the dynamic config whose cell index matches the index passed to
        // Convert, 4 here. The vacuum therefore gets 3, Left and priority 2, not the cell-2 entry.
        // The gas countdown of 6 comes from the board config.
        var vacuum = (VacuumCleaner)new VacuumCleanerConfigConverter(board, new TileFactory(), vacuums)
            .Convert(new VacuumCleanerConfig { targetColor = ItemColorType.Blue }, 4);
        var gas = (GasCylinder)new GasCylinderConfigConverter(board, new TileFactory(), new List<GasCylinderDynamicConfig> { new GasCylinderDynamicConfig(4) })
            .Convert(new GasCylinderConfig { color = ItemColorType.Pink }, 4);

        Assert.Equal((ItemColorType.Blue, 3, Direction.Left, 2), (vacuum.targetColor, vacuum.targetAmount, vacuum.direction, vacuum.priority));
        Assert.Equal((ItemColorType.Pink, 6), (gas.color, gas.countdown));
    }

    [Fact]
    public void ACellWithoutDynamicConfigGetsTheDefaults()
    {
        var vacuum = (VacuumCleaner)new VacuumCleanerConfigConverter(new BoardConfig(), new TileFactory(), new List<VacuumCleanerDynamicConfig>())
            .Convert(new VacuumCleanerConfig { targetColor = ItemColorType.Red }, 9);
        // No entry exists for cell 9, so the vacuum gets the defaults: amount 1, direction Up,
        // priority 1.
        Assert.Equal((1, Direction.Up, 1), (vacuum.targetAmount, vacuum.direction, vacuum.priority));
    }

    [Fact]
    public void ExtraMoveEventsReachTheListenersWithTheirValues()
    {
        var eventManager = ServiceLocator.Find<EventManager>();
        eventManager.Propagate(new LevelResumeWithExtraMoveEvent(5), this);
        eventManager.Propagate(new ExtraMoveBoughtEvent(900), this);
        // events belongs to this instance, so these two events sit at 0 and 1.
        Assert.Equal(5, Assert.IsType<LevelResumeWithExtraMoveEvent>(events[0]).extraMoveCount);
        Assert.Equal(900, Assert.IsType<ExtraMoveBoughtEvent>(events[1]).cost);
    }

    [Fact]
    public void PoolHandsOutDeactivatedObjectsLastInFirstOutAndGrowsWhenEmpty()
    {
        var pool = new BasicObjectPool();
        var active = new Dictionary<int, bool>();
        int made = 0;
        // Initial makes two objects up front. The factory marks each one active, but the pool
        // deactivates them before any is handed out.
        pool.Initial(2, () =>
        {
            int id = ++made;
            active[id] = true;
            return new GenericPoolable<int>(id, o => active[o] = true, o => active[o] = false);
        });
        Assert.Equal(new Dictionary<int, bool> { [1] = false, [2] = false }, active);

        // Acquire takes the most recently stored object first, so object 2 comes before object 1.
        // With the pool empty, the third call makes object 3, which is also handed out
        // deactivated.
        var second = (GenericPoolable<int>)pool.Acquire();
        var first = (GenericPoolable<int>)pool.Acquire();
        var third = (GenericPoolable<int>)pool.Acquire();
        Assert.Equal((2, 1, 3), (second.Object(), first.Object(), third.Object()));
        Assert.False(active[3]);

        // A released object goes back on top, so the next Acquire returns it and nothing new is
        // made.
        second.Release();
        Assert.Same(second, pool.Acquire());
        Assert.Equal(3, made);
    }
}
