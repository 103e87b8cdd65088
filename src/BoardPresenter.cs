/*
 * Runs a match-three board on Unity UI. Setup builds borders, cells and statues from a BoardConfig
 * and places any selected boosters, then opens input. A click, a drag or a tapped explosive starts
 * DoJobsAfterMove: it impacts matched and neighbouring cells, fires explosives and rainbows,
 * creates new explosives and frees statues, then sets fallTime. While fallTime is set, Update
 * drops, spawns and teleports item holders each frame until they settle. Settling leads in turn to
 * flowers, cascade matches, rainbow creation, mug exits, a single boat move, and finally a hint or
 * a shuffle, after which userMoveTime opens input again. The cellPresenters grid is indexed [row,
 * column] with row 0 drawn at the top.
 */
using System.Collections.Generic;
using PleaseUseNameSpace;
using TooltipThing;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;


public class BoardPresenter : Base
{
    /// <summary>
    /// Seconds a swap animation is given before the board resolves it or swaps the items back. The
    /// failed-swap path waits this long twice: once before swapping back and once more before input
    /// reopens.
    /// </summary>
    public const float Boat_Swap_MoveDuration = 0.2f;
    /// <summary>
    /// Distance in anchored units between neighbouring cell centres. It is used for cells, index
    /// labels and border corners alike.
    /// </summary>
    public const float CellSize = 64;

    [SerializeField] private PowerupManager powerupManager;
    [SerializeField] private ItemsHolderPresenter itemsHolderPresenterPrefab;
    [SerializeField] private Text cellIndexTemplate;
    [SerializeField] private RectTransform cellItemsParent;
    [SerializeField] private RectTransform primaryItemsParent;
    [SerializeField] private RectTransform statuesParent;
    [SerializeField] private RectTransform boatsParent;
    [SerializeField] private RectTransform itemsHoldersParent;
    [SerializeField] private RectTransform selectedCellFrame;
    [SerializeField] private RectTransform mainBordersParent;
    [SerializeField] private RectTransform riverBordersParent;
    [SerializeField] private CellPresenter cellPresenterPrefab;
    [SerializeField] private StatuePresenter statuePresenterPrefab;
    [SerializeField] private GuidePresenter guidePresenter;
    
    /// <summary>
    /// The cell chosen by the first click of a two-click swap, or null when nothing is selected.
    /// Change it only through SetSelectedCellPresenter, so the highlight frame follows it.
    /// </summary>
    private CellPresenter selectedCellPresenter;
    private CellPresenter[,] cellPresenters;
    private List<StatuePresenter> statuePresenters;
    /// <summary>
    /// Input gate. OnCellClicked, OnCellDrag and OnUsePowerup do nothing while it is false. It is
    /// cleared when a move starts. It is set again by the booster callback in Setup, by
    /// CheckAndDoneMove, or after a failed swap has returned.
    /// </summary>
    private bool userMoveTime;
    /// <summary>
    /// Update runs the fall loop only while this is true. DoJobsAfterMove and MoveBoats set it, and
    /// Update clears it once every holder is fixed.
    /// </summary>
    private bool fallTime;
    /// <summary>
    /// Becomes true in ResetBoard when any cell config has a boat. CheckMovements uses it to decide
    /// whether MoveBoats is worth calling.
    /// </summary>
    private bool hasAnyBoat;
    /// <summary>
    /// Where the selection frame is parked when nothing is selected. It keeps the frame's starting
    /// y and moves x to 3000.
    /// </summary>
    private Vector2 outOfScreenPosition;
    /// <summary>
    /// When false, the automatic hint is not shown after a move. CheckTutorial turns it off while a
    /// scripted tutorial guide is on screen.
    /// </summary>
    private bool showAutoGuide = true;
    /// <summary>
    /// Cumulative colour weights in the order red, green, blue, pink, purple, yellow. Filled in
    /// Setup and read by GetNewItemData.
    /// </summary>
    private float[] itemCreationChances;
    /// <summary>
    /// Flower symbols waiting to be carried to board cells. CreateFlowerSymbol adds four at a time.
    /// CreateAndMoveFlowers consumes them after the board settles.
    /// </summary>
    private List<GameObject> flowerSymbols = new List<GameObject>();
    /// <summary>
    /// Mug item holders still on the board. Each pass of GetGoingOutMugItemsHolders checks whether
    /// one has reached a mug exit. DoJobsAfterMove removes a holder from this list once it has gone
    /// out.
    /// </summary>
    private List<ItemsHolderPresenter> mugItemsHolders;
    /// <summary>
    /// Border presenters sit on cell corners, so both arrays are sized (BoardHeight + 1) by
    /// (BoardWidth + 1).
    /// </summary>
    private BorderPresenter[,] mainBorderPresenters;
    private BorderPresenter[,] riverBorderPresenters;
    private RainbowMakerPresenter rainbowMakerPresenter;
    /// <summary>
    /// Called with a goal type when progress is made. In the statue path, a return value of 0 or
    /// more is passed to the goal carrier manager as an index.
    /// </summary>
    private System.Func<GoalType, int> onGoalProgress;
    private System.Action onMoveStart;
    private System.Action onMoveDone;
    /// <summary>
    /// One tracker per extra item configured for the level. Each tracker counts how many of that
    /// item were created and how many are on the board now. CreateItemsHolderPresenter and
    /// OnItemRemove keep the counts current.
    /// </summary>
    private List<EtcItemCreationData> etcItemCreationDatas;
    private int levelIndex;
    
    /// <summary>
    /// Counts cascade matches within one move and is passed to the match audio. CheckAndDoneMove
    /// resets it to 0.
    /// </summary>
    private int comboMatchCounter;
    /// <summary>
    /// The hint found after the last settle, or null. Clicks compare against it to report that the
    /// hint was used.
    /// </summary>
    private GuideItem lastGuideItem;
    /// <summary>
    /// Extra seconds added after an explosion wave, and also the delay before a chained explosive
    /// goes off in Impact.
    /// </summary>
    private float explodeFinishDuration = 0.1f;
    /// <summary>
    /// Seconds of delay per cell of Euclidean distance from a blast or double-rainbow centre. This
    /// is what makes the effect ripple outward.
    /// </summary>
    private float explodeDurationRatio = 0.06f;
    private BoardConfig boardConfig;
    private System.Func<int, bool> onUsePowerup;

    public GameObject flowerSymbolPrefab;
    public GoalCarrier flowerCarrier;

    public int BoardWidth { get; private set; }
    public int BoardHeight { get; private set; }
    public int UsedExplosiveCount { get; private set; }
    /// <summary>
    /// Static, so every presenter shares one value. Setup resets it to 320 each time a board is
    /// built.
    /// </summary>
    public static float BoatOrSwapSpeed;
    

    /// <summary>
    /// Must run once before the board is used. Order matters: borders are built first, then colour
    /// weights and extra-item trackers, then the callbacks are stored, because ResetBoard passes
    /// onGoalProgress to each cell. The guide and tutorial need the cell grid, so they come last,
    /// followed by boosters and the powerup hook. Input opens only when CreateBoosters calls back.
    /// </summary>
    public BoardPresenter Setup(int levelIndex, BoardConfig boardConfig,RainbowMakerPresenter rainbowMakerPresenter, System.Func<GoalType, int> onGoalProgress, System.Action onMoveStart, System.Action onMoveDone)
    {
        this.boardConfig = boardConfig;
        this.levelIndex = levelIndex;
        this.mugItemsHolders = new List<ItemsHolderPresenter>();
        this.rainbowMakerPresenter = rainbowMakerPresenter;

        BoardWidth = boardConfig.boardWidth;
        // The row count is derived from the flat cell array. For example, 81 cells with width 9
        // give 9 rows. Integer division drops any leftover cells.
        BoardHeight = boardConfig.cells.Length / BoardWidth;
        UsedExplosiveCount = 0;
        BoatOrSwapSpeed = 320;

        outOfScreenPosition = selectedCellFrame.anchoredPosition;
        outOfScreenPosition.x = 3000;
        // Hides the selection frame at the start, with no cell selected.
        SetSelectedCellPresenter(null);

        CreateBorders(boardConfig);

        // Each slot adds one colour's chance to the slot before it. For example, red 10, green 20
        // and blue 5 give 10, 30 and 35, so the last slot holds the total weight that
        // GetNewItemData draws against.
        itemCreationChances = new float[6];
        itemCreationChances[0] = boardConfig.itemCreationConfig.RedMatchItemChance;
        itemCreationChances[1] = itemCreationChances[0] + boardConfig.itemCreationConfig.GreenMatchItemChance;
        itemCreationChances[2] = itemCreationChances[1] + boardConfig.itemCreationConfig.BlueMatchItemChance;
        itemCreationChances[3] = itemCreationChances[2] + boardConfig.itemCreationConfig.PinkMatchItemChance;
        itemCreationChances[4] = itemCreationChances[3] + boardConfig.itemCreationConfig.PurpleMatchItemChance;
        itemCreationChances[5] = itemCreationChances[4] + boardConfig.itemCreationConfig.YellowMatchItemChance;
        
        etcItemCreationDatas = new List<EtcItemCreationData>();
        // A tracker is made only for an extra-item slot that is set in the config. Each tracker
        // carries the item, the minimum count to keep on the board and the total allowed.
        if (boardConfig.itemCreationConfig.etcItem1)
        {
            etcItemCreationDatas.Add(new EtcItemCreationData(boardConfig.itemCreationConfig.etcItem1,
                boardConfig.itemCreationConfig.inSceneMinimum1, boardConfig.itemCreationConfig.total1));
        }
        if (boardConfig.itemCreationConfig.etcItem2)
        {
            etcItemCreationDatas.Add(new EtcItemCreationData(boardConfig.itemCreationConfig.etcItem2,
                boardConfig.itemCreationConfig.inSceneMinimum2, boardConfig.itemCreationConfig.total2));
        }
        

        this.onGoalProgress = onGoalProgress;
        this.onMoveStart = onMoveStart;
        this.onMoveDone = onMoveDone;
        // Builds the cell grid and statues. The guide setup below receives that grid, so this call
        // must come first.
        ResetBoard(boardConfig);
        
        guidePresenter.Setup(BoardWidth, BoardHeight, cellPresenters);
        CheckTutorial();
        // Booster items are placed after a delay. Input opens and the first hint appears only once
        // the last one has landed, or at once when there is nothing to place.
        CreateBoosters(() => {
            userMoveTime = true;

            lastGuideItem = guidePresenter.GetAvailableGuide();
            // The hint is shown only when auto-guiding is on. CheckTutorial, called just above,
            // may have turned it off.
            if (showAutoGuide && lastGuideItem != null)
            {
                guidePresenter.SetShowingGuide(cellPresenters[lastGuideItem.row,lastGuideItem.column], lastGuideItem.guideDir);
            }
        });
        
        // PowerupManager calls OnUsePowerup with a powerup index. The returned bool reports
        // whether it was spent.
        powerupManager.Setup(OnUsePowerup);
        
        return this;
    }
    /// <summary>
    /// Spends a powerup only during input time and only on a selected cell whose holder has a match
    /// item. That holder is replaced by a rocket, and the method returns true. Every other case
    /// returns false. Outside input time nothing is shown; otherwise a confirm popup asks the
    /// player to pick a suitable cell.
    /// </summary>
    private bool OnUsePowerup(int index)
    {
        if (userMoveTime)
        {
            if (!selectedCellPresenter ||
                !selectedCellPresenter.CurrentItemsHolderPresenter ||
                !selectedCellPresenter.HasItemOfType(ItemType.MatchItem))
            {
                gameManager.OpenPopup<Popup_ConfirmBox>().Setup("یک خانه که آیتم رنگی داره انتخاب کن.", "باشه", null);
            }
            else
            {
                // The old holder's object is destroyed and a new holder is built for the same
                // cell. Going through CreateItemsHolderPresenter keeps the extra-item counters in
                // step.
                Destroy(selectedCellPresenter.CurrentItemsHolderPresenter.gameObject);
                List<IItemData> itemDatas = new List<IItemData>() { new ExplosiveItemData(ExplosiveItemType.Rocket, ItemColorType.None) };
                selectedCellPresenter.CurrentItemsHolderPresenter = CreateItemsHolderPresenter(itemDatas, selectedCellPresenter);
                // Clears the selection, so the next click starts a fresh swap.
                SetSelectedCellPresenter(null);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Turns the booster choices stored in the profiler into items. Index 2 gives a rainbow and a
    /// dynamite, index 1 a rainbow, and index 0 two bombs. Each used flag is cleared and its count
    /// lowered by one before anything is placed. onFinish runs after the last item is placed, or at
    /// once when no target cell is found.
    /// </summary>
    private void CreateBoosters(System.Action onFinish)
    {
        List<List<IItemData>> itemDatasList = new List<List<IItemData>>();

        // The loop runs from the highest booster index down, so items from index 2 come first in
        // itemDatasList.
        for (int i = gameManager.profiler.isBoosterSelected.Length-1; i >=0 ; i--)
        {
            if (gameManager.profiler.isBoosterSelected[i])
            {
                switch (i)
                {
                    case 2:
                        itemDatasList.Add(new List<IItemData>() { new RainbowItemData() });
                        itemDatasList.Add(new List<IItemData>() { new ExplosiveItemData(ExplosiveItemType.Dynamite, ItemColorType.None) });
                        break;
                    case 1:
                        itemDatasList.Add(new List<IItemData>() { new RainbowItemData() });
                        break;
                    case 0:
                        itemDatasList.Add(new List<IItemData>() { new ExplosiveItemData(ExplosiveItemType.Bomb, ItemColorType.None) });
                        itemDatasList.Add(new List<IItemData>() { new ExplosiveItemData(ExplosiveItemType.Bomb, ItemColorType.None) });
                        break;
                }

                gameManager.profiler.isBoosterSelected[i] = false;
                gameManager.profiler.ChangeBoosterCount(i, -1);
            }
        }

        // Fewer cells than items may come back. Items past the last cell are never placed, because
        // the loop below only walks the cells found.
        var targetCellPresenters = GetRandomTargetCells(itemDatasList.Count);
        if (targetCellPresenters.Count > 0)
        {
            for (int i = 0; i < targetCellPresenters.Count; i++)
            {
                // Copied into a local so each closure keeps its own index rather than the loop
                // variable.
                int index = i;
                // Placements are staggered. Item i gets its effect at 1 + 0.5·i seconds and its
                // new holder 0.3 s later, so three items land at 1.3, 1.8 and 2.3 s.
                DelayCall(1 + index * 0.5f, () => {
                    gameManager.fxPresenter.PlayBoosterCreationFx(targetCellPresenters[index].transform.position);

                    DelayCall(0.3f, () =>
                    {
                        Destroy(targetCellPresenters[index].CurrentItemsHolderPresenter.gameObject);
                        targetCellPresenters[index].CurrentItemsHolderPresenter = CreateItemsHolderPresenter(itemDatasList[index], targetCellPresenters[index]);
                        // The last index is scheduled latest, so reaching it means every earlier
                        // placement has already run.
                        if (index == targetCellPresenters.Count - 1)
                        {
                            onFinish();
                        }
                    });
                });
            }
        }
        else
        {
            onFinish();
        }
    }

    /// <summary>
    /// Rebuilds all cells and statues from the config, destroying any from an earlier build first.
    /// Borders are left as they are. BoardHeight must already be set, because the grid size and the
    /// vertical offset read it.
    /// </summary>
    public void ResetBoard(BoardConfig boardConfig)
    {
        if(cellPresenters!=null)
            for (int row = 0; row < cellPresenters.GetLength(0); row++)
            {
                for (int column = 0; column < cellPresenters.GetLength(1); column++)
                {
                    Destroy(cellPresenters[row, column].gameObject);
                }
            }

        if(statuePresenters!=null)
            foreach (var statuePresenter in statuePresenters)
            {
                Destroy(statuePresenter.gameObject);
            }

        // Centres the grid on the parent. With width 9, xOffset is 64·4 = 256, so column 0 sits at
        // x = −256, column 4 at 0 and column 8 at +256. The same rule on rows places row 0 at the
        // top.
        var xOffset = CellSize * (boardConfig.boardWidth / 2f - 0.5f);
        var yOffset = CellSize * (BoardHeight / 2f - 0.5f);
        cellPresenters = new CellPresenter[BoardHeight, boardConfig.boardWidth];
        for (int row = 0; row < BoardHeight; row++)
        {
            for (int column = 0; column < boardConfig.boardWidth; column++)
            {
                cellPresenters[row, column] = Instantiate(cellPresenterPrefab, cellItemsParent, false);
                cellPresenters[row, column].transform.AsRectTransform().anchoredPosition = new Vector3(column * CellSize - xOffset, -row * CellSize + yOffset);
                cellPresenters[row, column].Setup(boardConfig.GetCellConfig(row, column), this, row, column, primaryItemsParent
                , boatsParent, itemsHoldersParent, OnCellClicked, OnRightClicked, OnCellDrag, onGoalProgress);

                // Once one cell with a boat is seen, later cells skip the check.
                if (!hasAnyBoat && boardConfig.GetCellConfig(row, column).haveBoat)
                {
                    hasAnyBoat = true;
                }

                // In the border edit modes, the cells stop taking raycasts, so clicks reach the
                // border presenters instead.
                if (boardConfig.editMode == EditType.MainBorder || boardConfig.editMode == EditType.RiverBorder)
                {
                    cellPresenters[row, column].GetComponent<NonDrawingGraphic>().raycastTarget = false;
                }

                if (boardConfig.showIndexes)
                {
                    var indexText = Instantiate(cellIndexTemplate, transform);
                    // The label is the row-major flat index, the same one GetCellPresenter and the
                    // editor calls use. For example, row 2, column 3 on a width-9 board shows 21.
                    indexText.text = ((row * boardConfig.boardWidth) + column).ToString();
                    indexText.transform.AsRectTransform().anchoredPosition = cellPresenters[row, column].transform.AsRectTransform().anchoredPosition;
                }
            }
        }

        
        this.statuePresenters = new List<StatuePresenter>();
        foreach (var statueConfig in boardConfig.statues)
        {
            this.statuePresenters.Add(Instantiate(statuePresenterPrefab, statuesParent, false));
            this.statuePresenters[this.statuePresenters.Count - 1].Setup(statueConfig, this);
        }
    }

    /// <summary>
    /// Picks the cell the holder in currentCell should move to in this fall step, or returns null
    /// to keep it in place. The order is: straight down; two rows down over an empty crossable
    /// cell; then a diagonal slide, left before right. A slide is allowed only when the side column
    /// cannot be fed from above. Nothing falls off the bottom row.
    /// </summary>
    public CellPresenter GetNextCell(CellPresenter currectCell)
    {
        var row = currectCell.CellIndex.x;
        var column = currectCell.CellIndex.y;
        CellPresenter nextCell = null;
        if (row + 1 < BoardHeight)
        {
            if (cellPresenters[row + 1, column].IsFreeToEnter())
            {
                nextCell = cellPresenters[row + 1, column];
            }
            else if (cellPresenters[row + 1, column].IsEmptyCrossableCell() && row + 2 < BoardHeight
                                                                              && cellPresenters[row + 2, column]
                                                                                  .IsFreeToEnter())
            {
                nextCell = cellPresenters[row + 2, column];
            }
            else
            {
                // Stays at −1 when neither lower neighbour is free. The left side is tried first,
                // so when both are free, the slide goes left.
                int sideColumn = -1;
                if (column > 0
                    && cellPresenters[row + 1, column - 1].IsFreeToEnter())
                {
                    sideColumn = column - 1;
                }
                else if (column + 1 < BoardWidth &&
                         cellPresenters[row + 1, column + 1].IsFreeToEnter())
                {
                    sideColumn = column + 1;
                }

                if (sideColumn >= 0)
                {
                    var targetRow = row;
                    // Walks up the side column from the current row. An entrance or a holder that is
                    // not fall-locked means the column will refill itself, so no diagonal slide happens.
                    while (targetRow >= 0)
                    {
                        if (cellPresenters[targetRow, sideColumn].IsItemsHolderNotFallLockedOrIsEntrance())
                            break;
                        // Because && binds tighter than ||, the last part reads as "a fall-locked
                        // holder" or "two stacked empty crossable cells". Any of these conditions
                        // blocks refill from above.
                        if (cellPresenters[targetRow, sideColumn].CellPrimaryType == PrimaryItemType.Block
                            || cellPresenters[targetRow, sideColumn].IsEmptyRiver()
                            || (cellPresenters[targetRow, sideColumn].CurrentItemsHolderPresenter &&
                                cellPresenters[targetRow, sideColumn].CurrentItemsHolderPresenter.FallLock
                                || cellPresenters[targetRow, sideColumn].IsEmptyCrossableCell()
                                && cellPresenters[targetRow + 1, sideColumn].IsEmptyCrossableCell()))
                        {
                            // The slide target is always the side cell one row below the current
                            // cell, not the blocking row that was found above.
                            nextCell = cellPresenters[row + 1, sideColumn];
                            break;
                        }

                        targetRow--;
                    }
                }
            }
        }

        return nextCell;
    }

    /// <summary>
    /// Moves only the holder reference from one cell to the other and leaves the source empty. Any
    /// move animation has to be started separately, as Update does before this call.
    /// </summary>
    public void SetItemsHolder(CellPresenter currentCellPresenter, CellPresenter targetCellPresenter)
    {
        targetCellPresenter.CurrentItemsHolderPresenter = currentCellPresenter.CurrentItemsHolderPresenter;
        currentCellPresenter.CurrentItemsHolderPresenter = null;
    }

    /// <summary>
    /// End bounds are exclusive. The check stops at the first cell holding grass. DoJobsAfterMove
    /// frees a statue once its area returns false.
    /// </summary>
    public bool FoundAnyGrass(int rowStart, int rowEnd, int columnStart, int columnEnd)
    {
        for (int row = rowStart; row < rowEnd; row++)
        {
            for (int column = columnStart; column < columnEnd; column++)
            {
                if (cellPresenters[row, column].HasItemOfType(ItemType.GrassItem))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Picks up to count distinct random cells holding a movable match item, excluding cells where
    /// rainbows are forbidden.
    /// </summary>
    public List<CellPresenter> GetRandomTargetCells(int count)
    {
        // The chosen cells, returned to the caller.
        List<CellPresenter> targetCellPresenters = new List<CellPresenter>();
        // The candidate pool. Each pick is removed from it, so no cell is returned twice.
        List<CellPresenter> spaceCellPresenters = new List<CellPresenter>();
        for (int row = 0; row < BoardHeight; row++)
        {
            for (int column = 0; column < BoardWidth; column++)
            {
                if (cellPresenters[row, column].CurrentItemsHolderPresenter
                    && cellPresenters[row, column].HasItemOfType(ItemType.MatchItem)
                    && !cellPresenters[row, column].CurrentItemsHolderPresenter.FallLock
                    && !cellPresenters[row, column].HasItemOfType(ItemType.Forbidden_Rainbow))
                    spaceCellPresenters.Add(cellPresenters[row, column]);
            }
        }

        // Draws count cells without replacement. If the pool runs out, a warning is logged for
        // each missing pick and the list comes back shorter than count. Callers rely on its actual
        // Count.
        for (int i = 0; i < count; i++)
        {
            if (spaceCellPresenters.Count > 0)
            {
                // The integer overload of Random.Range excludes its upper bound, so the index
                // always stays inside the pool.
                var cellPresenter = spaceCellPresenters[Random.Range(0, spaceCellPresenters.Count)];
                targetCellPresenters.Add(cellPresenter);
                spaceCellPresenters.Remove(cellPresenter);
            }
            else
            {
                Debug.LogWarning("no space for item creation!");
            }
        }

        return targetCellPresenters;
    }

    /// <summary>
    /// Like GetRandomTargetCells, but it skips cells that are already pink, because each chosen
    /// cell becomes a pink match item in CreateAndMoveFlowers. This version does not exclude
    /// rainbow-forbidden cells.
    /// </summary>
    public List<CellPresenter> GetRandomTargetCellsForFlowers(int count)
    {
        List<CellPresenter> targetCellPresenters = new List<CellPresenter>();
        List<CellPresenter> spaceCellPresenters = new List<CellPresenter>();
        for (int row = 0; row < BoardHeight; row++)
        {
            for (int column = 0; column < BoardWidth; column++)
            {
                if (cellPresenters[row, column].CurrentItemsHolderPresenter
                    && cellPresenters[row, column].HasItemOfType(ItemType.MatchItem)
                    && !cellPresenters[row, column].HasMatchColorType(ItemColorType.Pink)
                    && !cellPresenters[row, column].CurrentItemsHolderPresenter.FallLock)
                    spaceCellPresenters.Add(cellPresenters[row, column]);
            }
        }

        for (int i = 0; i < count; i++)
        {
            if (spaceCellPresenters.Count > 0)
            {
                var cellPresenter = spaceCellPresenters[Random.Range(0, spaceCellPresenters.Count)];
                targetCellPresenters.Add(cellPresenter);
                spaceCellPresenters.Remove(cellPresenter);
            }
            else
            {
                Debug.LogWarning("no space for item creation!");
            }
        }

        return targetCellPresenters;
    }

    /// <summary>
    /// Four symbols are created at the given world position and parented to the board. Each one can
    /// later turn one cell pink.
    /// </summary>
    public void CreateFlowerSymbol(Vector3 position)
    {
        for (var i = 0; i < 4; i++)
        {
            flowerSymbols.Add(Instantiate(flowerSymbolPrefab, position, Quaternion.identity, transform));
        }
    }

    /// <summary>
    /// Bounds are exclusive, so the bottom-right cell is [rowEnd−1, columnEnd−1]. A statue over
    /// rows 2–3 and columns 4–5 (rowEnd 4, columnEnd 6) gets the midpoint of cells [2,4] and [3,5].
    /// </summary>
    public Vector2 GetStatuePosition(int rowStart, int rowEnd, int columnStart, int columnEnd)
    {
        var topLeftCellRectTransform = cellPresenters[rowStart, columnStart].transform.AsRectTransform();
        var bottomRightCellRectTransform = cellPresenters[rowEnd - 1, columnEnd - 1].transform.AsRectTransform();
        return (topLeftCellRectTransform.anchoredPosition + bottomRightCellRectTransform.anchoredPosition) * 0.5f;
    }
    
    
    /// <summary>
    /// Splits a row-major flat index. On a width-9 board, index 20 gives row 2 and column 2.
    /// </summary>
    public CellPresenter GetCellPresenter(int index)
    {
        return cellPresenters[index / BoardWidth, index % BoardWidth];
    }

    public void AddMugItemsHolder(ItemsHolderPresenter itemsHolder)
    {
        mugItemsHolders.Add(itemsHolder);
    }
    
    
    /// <summary>
    /// Each frame during fallTime, one fall step runs over the whole board. The board is considered
    /// settled when no holder moved, spawned or teleported, and every cell reports a fixed holder.
    /// </summary>
    private void Update()
    {
        if (fallTime)
        {
            bool allItemsHolderFixed = true;
            // Scanning from the bottom row up lets a lower holder leave its cell before the one
            // above is checked, so a whole column can shift in one frame. A holder that moves
            // lands in a row already scanned, so it is not moved twice in the same frame.
            for (int row = BoardHeight-1; row >= 0; row--)
            {
                for (int column = 0; column < BoardWidth; column++)
                {
                    if (cellPresenters[row, column].CouldItemsHolderFall())
                    {
                        var targetCell = GetNextCell(cellPresenters[row, column]);
                        if (targetCell)
                        {
                            // The fall animation starts while the source cell still holds the
                            // holder; only then is the reference moved.
                            cellPresenters[row, column].ItemsHolderFallTo(targetCell);
                            SetItemsHolder(cellPresenters[row, column], targetCell);
                            allItemsHolderFixed = false;
                        }
                    }

                    // Spawning cells make a new holder. At a mug entrance, GetNewItemData may
                    // choose a mug item.
                    if (cellPresenters[row, column].ShouldCreateItemsHolder())
                    {
                        allItemsHolderFixed = false;
                        List<IItemData> itemDatas = new List<IItemData>
                                                    {GetNewItemData(cellPresenters[row, column].IsMugEntrance())};
                        var itemsHolder = CreateItemsHolderPresenter(itemDatas, cellPresenters[row, column]);
                        cellPresenters[row, column].SetAndMoveNewItemsHolder(itemsHolder);
                    }

                    // A portal sends the holder straight to its exit cell, but only when that exit
                    // is empty and the holder could fall.
                    var exitCell = cellPresenters[row, column].PortalExitCell;
                    if (exitCell && exitCell.CurrentItemsHolderPresenter == null &&
                        cellPresenters[row, column].CouldItemsHolderFall())
                    {
                        allItemsHolderFixed = false;
                        SetItemsHolder(cellPresenters[row, column], exitCell);
                        exitCell.MovePortalItemsHolder();
                    }

                    if (!cellPresenters[row, column].IsItemsHolderFixed())
                    {
                        allItemsHolderFixed = false;
                    }
                }
            }

            // Any pending flowers land before matches are checked, so pink items created by
            // flowers can take part in the next match check.
            if (allItemsHolderFixed)
            {
                fallTime = false;

                if (flowerSymbols.Count > 0)
                {
                    CreateAndMoveFlowers(ContinueMovements);
                }
                else
                {
                    ContinueMovements();
                }
            }
        }
    }

    /// <summary>
    /// First settle step: any cascade match starts another resolve pass; otherwise the board checks
    /// for earned rainbows.
    /// </summary>
    private void ContinueMovements()
    {
        List<Match> allMatches = GetMatches();
        if (allMatches.Count > 0)
        {
            DoJobsAfterMove(allMatches);
        }
        else
        {
            CheckCreateRainbow();
        }
    }

    /// <summary>
    /// Takes the rainbow count from ClrearAndGetRainbowCount. When it is above zero, that many
    /// rainbows are placed before CheckMovements runs.
    /// </summary>
    private void CheckCreateRainbow()
    {
        int rainbowCount = rainbowMakerPresenter.ClrearAndGetRainbowCount();
        if (rainbowCount > 0)
        {
            CreateRainbows(rainbowCount, CheckMovements);
        }
        else
        {
            CheckMovements();
        }
    }

    /// <summary>
    /// onFinish runs after the last rainbow lands, or at once when no target cell was found.
    /// </summary>
    private void CreateRainbows(int rainbowCount, System.Action onFinish)
    {
        // The analytics event is sent on every call, even when no target cell is found.
        AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Create_Rainbow());

        var targetCellPresenters = GetRandomTargetCells(rainbowCount);
        if (targetCellPresenters.Count == 0)
        {
            onFinish();
        }
        // Shared by all the closures below. onFinish fires only when the last landing brings it up
        // to the number of targets.
        var finishCount = 0;
        for (var i = 0; i < targetCellPresenters.Count; i++)
        {
            int index = i;
            // Rainbow launches are 0.05 s apart. The landing order depends on
            // rainbowMakerPresenter, which is why a counter is used rather than the index.
            DelayCall(index * 0.05f, () =>
            {
                rainbowMakerPresenter.CreateRainbow(targetCellPresenters[index].transform.position,()=>{

                    // The target cell's current holder is destroyed before the rainbow holder is
                    // put in its place. If there is no holder, debug output is written instead.
                    if(targetCellPresenters[index].CurrentItemsHolderPresenter)
                    {
                        Destroy(targetCellPresenters[index].CurrentItemsHolderPresenter.gameObject);
                    }
                    else
                    {
                        print(index);
                        print(targetCellPresenters[index]);
                        print(targetCellPresenters[index].CurrentItemsHolderPresenter);

                        Debug.LogError("important error!");
                        
                    }

                    var itemDatas = new List<IItemData> {new RainbowItemData()};
                    targetCellPresenters[index].CurrentItemsHolderPresenter = CreateItemsHolderPresenter(itemDatas, targetCellPresenters[index]);
                    
                    if (++finishCount == targetCellPresenters.Count)
                    {
                        onFinish();
                    }
                });
            });
        }
    }

    /// <summary>
    /// Iterates backwards because each flower symbol is removed from the list inside the loop.
    /// Symbols beyond the number of target cells are kept for the next settle; with no target cell
    /// onFinish runs at once.
    /// </summary>
    private void CreateAndMoveFlowers(System.Action onFinish)
    {
        // Asks for as many cells as there are symbols. Fewer may come back.
        var targetCellPresenters = GetRandomTargetCellsForFlowers(flowerSymbols.Count);
        if (targetCellPresenters.Count == 0)
        {
            onFinish();
        }
        var finishCount = 0;
        for (var i = targetCellPresenters.Count - 1; i >= 0; i--)
        {
            int index = i;
            // Symbol i is carried to target cell i. The carrier's completion callback replaces
            // that cell's holder with a pink match item.
            Instantiate(flowerCarrier, flowerSymbols[i].transform.position, Quaternion.identity, transform)
                .Setup(flowerSymbols[i], targetCellPresenters[i].transform.position, 500, 0, 1, () =>
                       {
                           if(targetCellPresenters[index].CurrentItemsHolderPresenter)
                           {
                               Destroy(targetCellPresenters[index].CurrentItemsHolderPresenter.gameObject);
                           }
                           var itemDatas = new List<IItemData> { new MatchItemData(ItemColorType.Pink) };
                           targetCellPresenters[index].CurrentItemsHolderPresenter = CreateItemsHolderPresenter(itemDatas, targetCellPresenters[index]);
                           
                           // Carriers can finish in any order, so the shared counter decides when
                           // onFinish runs.
                           if (++finishCount == targetCellPresenters.Count)
                           {
                               onFinish();
                           }
                       });
            // The symbol object is destroyed and dropped from the list just after its carrier is
            // set up.
            Destroy(flowerSymbols[i]);
            flowerSymbols.Remove(flowerSymbols[i]);
        }

    }

    /// <summary>
    /// Second settle step, after any rainbow creation. It resolves matches or mugs at exits;
    /// otherwise it moves boats once per move; otherwise it ends the move. Mug exits are collected
    /// before matches, and both go to DoJobsAfterMove together.
    /// </summary>
    private void CheckMovements()
    {
        var goingOutMugItemsHolders = GetGoingOutMugItemsHolders();
        List<Match> allMatches = GetMatches();
        if (allMatches.Count > 0 || goingOutMugItemsHolders.Count > 0)
        {
            DoJobsAfterMove(allMatches, goingOutMugItemsHolders);
        }
        else if (!didMoveBoats && hasAnyBoat)
        {
            MoveBoats();
        }
        else
        {
            CheckAndDoneMove();
        }
    }

    /// <summary>
    /// Ends a move when a hint exists: the hint is shown, boat state, the input flag and the combo
    /// counter are reset, and onMoveDone is called. With no possible move, the board shuffles
    /// instead. Shuffle returns here afterwards, so shuffling repeats until a move exists.
    /// </summary>
    private void CheckAndDoneMove()
    {

        lastGuideItem = guidePresenter.GetAvailableGuide();
        if (lastGuideItem == null)
        {
            print("no move! shuffle...");
            AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Blocked());
            Shuffle();
        }
        else
        {
            if (showAutoGuide && lastGuideItem != null)
            {
                guidePresenter.SetShowingGuide(cellPresenters[lastGuideItem.row, lastGuideItem.column],
                    lastGuideItem.guideDir);
            }

            didMoveBoats = false;
            userMoveTime = true;
            comboMatchCounter = 0;
            onMoveDone();
        }
    }

    /// <summary>
    /// Randomly pairs user-movable cells with match items and swaps their holders. With an odd
    /// count, one cell keeps its holder. After the move time, a match found by the shuffle is
    /// resolved as a normal cascade; otherwise the move is re-checked.
    /// </summary>
    private void Shuffle()
    {
        var matchCellPresenters = new List<CellPresenter>();
        for (int row = 0; row < BoardHeight; row++)
        {
            for (int column = 0; column < BoardWidth; column++)
            {
                if (cellPresenters[row, column].CurrentItemsHolderPresenter
                    && cellPresenters[row, column].HasItemOfType(ItemType.MatchItem)
                    && cellPresenters[row, column].CurrentItemsHolderPresenter.UserMovable)
                    matchCellPresenters.Add(cellPresenters[row, column]);
            }
        }

        
        float maxMoveDuration = 0;
        // Each pass removes two cells from the pool, so the loop always ends.
        while (matchCellPresenters.Count > 1)
        {
            var cellPresenter1 = matchCellPresenters[Random.Range(0, matchCellPresenters.Count)];
            matchCellPresenters.Remove(cellPresenter1);
            var cellPresenter2 = matchCellPresenters[Random.Range(0, matchCellPresenters.Count)];
            matchCellPresenters.Remove(cellPresenter2);
            
            // Both move animations start before the references are swapped, so each call still
            // sees its own original holder.
            var firstDuration = cellPresenter1.ItemsHolderMoveTo_Shuffle(cellPresenter2);
            var secondDuration = cellPresenter2.ItemsHolderMoveTo_Shuffle(cellPresenter1);
            maxMoveDuration = Mathf.Max(maxMoveDuration, firstDuration);

            var temp = cellPresenter1.CurrentItemsHolderPresenter;
            cellPresenter1.CurrentItemsHolderPresenter = cellPresenter2.CurrentItemsHolderPresenter;
            cellPresenter2.CurrentItemsHolderPresenter = temp;
        }

        // The check waits maxMoveDuration, which is taken from the first move of each pair.
        DelayCall(maxMoveDuration, () => {
            var allMatches = GetMatches();
            if (allMatches.Count > 0)
            {
                DoJobsAfterMove(allMatches);
            }
            else
            {
                CheckAndDoneMove();
            }
        });

    }

    /// <summary>
    /// Chooses what a spawning cell creates. Extra-item trackers come first, in config order. A
    /// tracker wins while it is under its total and its on-board count is below its minimum. A mug
    /// item is given only at a mug entrance. Otherwise a colour is drawn by weight.
    /// </summary>
    private IItemData GetNewItemData(bool isMugEntrance)
    {
        EtcItemCreationData etcItemCreationData;
        for (int i = 0; i < etcItemCreationDatas.Count; i++)
        {
            etcItemCreationData = etcItemCreationDatas[i];
            if (etcItemCreationData.ItemCreatedCount < etcItemCreationData.Total && etcItemCreationData.InSceneCount < etcItemCreationData.InSceneMinimum)
            {
                if (etcItemCreationData.ItemData.GetItemType() == ItemType.MugItem)
                {
                    if (isMugEntrance)
                        return etcItemCreationData.ItemData;
                }
                else
                    return etcItemCreationData.ItemData;
            }
        }

        IItemData itemData;
        // The draw is made over the total weight. With cumulative slots 10, 30 and 35 and so on, a
        // value of 12 fails the red test (12 < 10 is false) and passes the green test (12 < 30),
        // so green is chosen.
        var randomValue = Random.Range(0, itemCreationChances[itemCreationChances.Length - 1]);
        if (randomValue < itemCreationChances[0])
        {
            itemData = new MatchItemData(ItemColorType.Red);
        }
        else if (randomValue < itemCreationChances[1])
        {
            itemData = new MatchItemData(ItemColorType.Green);
        }
        else if (randomValue < itemCreationChances[2])
        {
            itemData = new MatchItemData(ItemColorType.Blue);
        }
        else if (randomValue < itemCreationChances[3])
        {
            itemData = new MatchItemData(ItemColorType.Pink);
        }
        else if (randomValue < itemCreationChances[4])
        {
            itemData = new MatchItemData(ItemColorType.Purple);
        }
        else
        {
            itemData = new MatchItemData(ItemColorType.Yellow);
        }

        return itemData;
    }

    /// <summary>
    /// Set by MoveBoats and cleared by CheckAndDoneMove, so boats move at most once per player
    /// move.
    /// </summary>
    private bool didMoveBoats;
    /// <summary>
    /// Asks every cell to move its boat, then waits 0.5 s. Any matches made by the boats are
    /// resolved; otherwise fallTime is set, so holders drop into any gaps the boats left.
    /// </summary>
    private void MoveBoats()
    {
        didMoveBoats = true;

        for (int row = 0; row < BoardHeight; row++)
        {
            for (int column = 0; column < BoardWidth; column++)
            {
                cellPresenters[row, column].MoveBoat();
            }
        }

        DelayCall(0.5f, () => {
            var allMatches = GetMatches();
            if (allMatches.Count > 0)
            {
                DoJobsAfterMove(allMatches);
            }
            else
            {
                fallTime = true;
            }
        });


    }

    /// <summary>
    /// Main resolve pass. Mugs at exits go out, cells beside matches are impacted, matched cells
    /// are impacted, then explosives and rainbows on the swapped cells fire, and matches that earn
    /// one create a new explosive. allMatches is null when a tapped explosive starts the pass.
    /// minDuration adds up the effect times. For example, mug 0.3 + match 0.1 + explosion 0.27
    /// gives a 0.67 s wait before statues are checked and falling begins.
    /// </summary>
    private void DoJobsAfterMove(List<Match> allMatches, List<ItemsHolderPresenter> goingOutMugItemsHolders = null, bool isUserMove = false, CellPresenter swapedCellA = null, CellPresenter swapedCellB = null)
    {
        float minDuration = 0;

        if (goingOutMugItemsHolders != null)
        {
            foreach (var mugItemsHolder in goingOutMugItemsHolders)
            {
                mugItemsHolder.TargetCell.OnImpact(ImpactType.MugOut, out _, 0);
                // Removed from the tracked list so the same mug is not sent out again.
                mugItemsHolders.Remove(mugItemsHolder);
            }

            if (goingOutMugItemsHolders.Count > 0)
            {
                minDuration += 0.3f;
            }
        }

        // Colours and the waste flag of the two swapped holders are captured before any impact
        // runs. They are then passed to CheckAndActiveRainbow.
        bool hasWasteInSwap = false;
        ItemColorType colorTypeA = ItemColorType.None;
        if (swapedCellA && swapedCellA.CurrentItemsHolderPresenter)
        {
            // A holder with a match presenter reports its colour. Only a holder without one is
            // checked for waste.
            if (swapedCellA.CurrentItemsHolderPresenter.MyMatchPresenter)
            {
                colorTypeA = swapedCellA.CurrentItemsHolderPresenter.MyMatchPresenter.ColorType;
            }
            else if (swapedCellA.HasItemOfType(ItemType.WasteItem))
            {
                hasWasteInSwap = true;
            }
        }

        ItemColorType colorTypeB = ItemColorType.None;
        if (swapedCellB && swapedCellB.CurrentItemsHolderPresenter)
        {
            if (swapedCellB.CurrentItemsHolderPresenter.MyMatchPresenter)
            {
                colorTypeB = swapedCellB.CurrentItemsHolderPresenter.MyMatchPresenter.ColorType;
            }
            else if (swapedCellB.HasItemOfType(ItemType.WasteItem))
            {
                hasWasteInSwap = true;
            }
        }

        if (allMatches != null)
        {
            // Neighbours of each match are impacted first, once each, since the set drops
            // duplicates.
            var sideCells = GetMatchSideCells(allMatches);
            foreach (var sideCell in sideCells)
            {
                Impact(sideCell, ImpactType.SideImpact);
            }
        }

        // GetConnectedMatches removes entries from allMatches, so the list is not used after this
        // call.
        var connectedMatchesList = GetConnectedMatches(allMatches);
        RemoveConnectedMatchs(connectedMatchesList);

        if (connectedMatchesList.Count > 0)
        {
            minDuration += 0.1f;
        }

        // Each swapped cell is checked for an explosive and fires with no extra delay. A null cell
        // adds 0.
        minDuration += CheckAndActiveExplosive(swapedCellA, 0, out _);
        
        minDuration += CheckAndActiveExplosive(swapedCellB, 0, out _);

        minDuration += CheckAndActiveRainbow(swapedCellA, swapedCellB, colorTypeA, colorTypeB, hasWasteInSwap);

        var isExplosiveCreated = false;
        for (int i = 0; i < connectedMatchesList.Count; i++)
        {
            // Each connected group is checked on its own, so one move can create more than one
            // explosive.
            if (CheckMatchesThenCreateExplosive(connectedMatchesList[i], isUserMove))
            {
                isExplosiveCreated = true;
            }
        }

        if (connectedMatchesList.Count > 0)
        {
            if (isUserMove)
            {
                // A player move plays the match sound with −1. Cascade matches pass a rising combo
                // count instead.
                gameManager.fxPresenter.PlayMatchAudio(-1);
                if (isExplosiveCreated)
                {
                    AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Special_Move());
                }
                else
                {
                    AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Normal_Success());
                }
            }
            else
            {
                gameManager.fxPresenter.PlayMatchAudio(comboMatchCounter++);
            }
        }

        DelayCall(minDuration, () =>
        {
            // The loop runs backwards because freed statues are removed from the list inside it.
            for (int i = statuePresenters.Count - 1; i >= 0; i--)
            {
                var statuePresenter = statuePresenters[i];
                // A statue is freed once no grass is left under its area. Its cells get a
                // StatueFree impact, the goal is reported, and a carrier may fly the statue to the
                // goal display.
                if (!FoundAnyGrass(statuePresenter.RowStart, statuePresenter.RowEnd, statuePresenter.ColumnStart,
                    statuePresenter.ColumnEnd))
                {
                    for (int row = statuePresenter.RowStart; row < statuePresenter.RowEnd; row++)
                    {
                        for (int column = statuePresenter.ColumnStart; column < statuePresenter.ColumnEnd; column++)
                        {
                            Impact(cellPresenters[row, column], ImpactType.StatueFree);
                        }
                    }

                    var index = onGoalProgress(GoalType.Statue);
                    if (index >= 0)
                    {
                        gameManager.state_Game.goalCarrierManager.CreateCarrier(statuePresenter.gameObject, index, 700,
                            0.7f, 0.5f);
                    }

                    Destroy(statuePresenter.gameObject);
                    statuePresenters.Remove(statuePresenter);
                }
            }

            // Falling starts only after the effects have had minDuration. Update then leads back
            // to ContinueMovements.
            fallTime = true;
        });
    }

    /// <summary>
    /// Collects the cells around each match: both long sides along its span, plus the cell just
    /// past each end. The set drops duplicates. For a horizontal match in row 2 over columns 3–5
    /// (EndIndex 6), that means rows 1 and 3 at columns 3–5, plus cells [2,2] and [2,6], each kept
    /// only if inside the board.
    /// </summary>
    private HashSet<CellPresenter> GetMatchSideCells(List<Match> allMatches)
    {
        var sideCells = new HashSet<CellPresenter>();
        foreach (var match in allMatches)
        {
            // For a horizontal match, SeriesIndex is the row and Start/EndIndex are columns. For a
            // vertical match, they swap roles. EndIndex is exclusive in both cases.
            if (match.Horizontal)
            {
                if (match.SeriesIndex > 0)
                {
                    for (var index = match.StartIndex; index < match.EndIndex; index++)
                    {
                        sideCells.Add(cellPresenters[match.SeriesIndex - 1, index]);
                    }
                }

                if (match.SeriesIndex + 1 < BoardHeight)
                {
                    for (var index = match.StartIndex; index < match.EndIndex; index++)
                    {
                        sideCells.Add(cellPresenters[match.SeriesIndex + 1, index]);
                    }
                }

                if (match.StartIndex > 0)
                {
                    sideCells.Add(cellPresenters[match.SeriesIndex, match.StartIndex - 1]);
                }

                if (match.EndIndex < BoardWidth)
                {
                    sideCells.Add(cellPresenters[match.SeriesIndex, match.EndIndex]);
                }
            }
            else
            {
                if (match.SeriesIndex > 0)
                {
                    for (var index = match.StartIndex; index < match.EndIndex; index++)
                    {
                        sideCells.Add(cellPresenters[index, match.SeriesIndex - 1]);
                    }
                }

                if (match.SeriesIndex + 1 < BoardWidth)
                {
                    for (var index = match.StartIndex; index < match.EndIndex; index++)
                    {
                        sideCells.Add(cellPresenters[index, match.SeriesIndex + 1]);
                    }
                }

                if (match.StartIndex > 0)
                {
                    sideCells.Add(cellPresenters[match.StartIndex - 1, match.SeriesIndex]);
                }

                if (match.EndIndex < BoardHeight)
                {
                    sideCells.Add(cellPresenters[match.EndIndex, match.SeriesIndex]);
                }
            }
        }

        return sideCells;
    }

    /// <summary>
    /// Returns the seconds the rainbow effect needs, or 0. When two rainbows are swapped, every
    /// cell on the board is hit after a 2 s delay plus 0.06 s per cell of distance from cell A, and
    /// the duration is 3 s. A single rainbow uses the other cell's colour if it has one, then
    /// waste. Otherwise nothing happens.
    /// </summary>
    private float CheckAndActiveRainbow(CellPresenter swapedCellA, CellPresenter swapedCellB, ItemColorType itemColorA, ItemColorType itemColorB, bool isOneOfThemWaste)
    {
        float duration = 0;
        bool swappedWithRainbowA = swapedCellA && swapedCellA.HasItemOfType(ItemType.RainbowItem);
        bool swappedWithRainbowB = swapedCellB && swapedCellB.HasItemOfType(ItemType.RainbowItem);
        if (swappedWithRainbowA && swappedWithRainbowB)
        {
            AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Use_Double_Rainbow());
            float effectDelay = 2;
            swapedCellA.OnImpact(ImpactType.DoubleRainbow, out _, effectDelay);
            swapedCellB.OnImpact(ImpactType.DoubleRainbow, out _, effectDelay);

            gameManager.fxPresenter.PlayDoubleRainbowFx((swapedCellA.transform.position + swapedCellB.transform.position) / 2, effectDelay);

            int firstSelectedRow = swapedCellA.CellIndex.x;
            int firstSelectedColumn = swapedCellA.CellIndex.y;
            for (int row = 0; row < BoardHeight; row++)
            {
                for (int column = 0; column < BoardWidth; column++)
                {
                    // The delay grows with Euclidean distance from cell A. A cell 3 rows and 4
                    // columns away is 5 cells off, so it is hit at 2 + 5 × 0.06 = 2.3 s.
                    Impact(cellPresenters[row, column], ImpactType.Explosive, effectDelay + Mathf.Pow((firstSelectedRow - row) * (firstSelectedRow - row) + (firstSelectedColumn - column) * (firstSelectedColumn - column), 0.5f) * explodeDurationRatio);
                }
            }

            duration = 1 + effectDelay;
        }
        else if (swappedWithRainbowA)
        {
            if (itemColorB != ItemColorType.None)
            {
                duration = ActiveRainbowOnMatchItems(itemColorB, swapedCellA);
            }
            else if (isOneOfThemWaste)
            {
                duration = ActiveRainbowOnWasteItems(swapedCellA);
            }
        }
        else if (swappedWithRainbowB)
        {
            if (itemColorA != ItemColorType.None)
            {
                duration = ActiveRainbowOnMatchItems(itemColorA, swapedCellB);
            }
            else if (isOneOfThemWaste)
            {
                duration = ActiveRainbowOnWasteItems(swapedCellB);
            }
        }

        return duration;
    }

    /// <summary>
    /// Clears every cell of the given colour. The rainbow cell and the cells around the cleared
    /// ones are impacted at the same delay as the colour hits. The returned time adds 0.5 s to that
    /// delay.
    /// </summary>
    private float ActiveRainbowOnMatchItems(ItemColorType itemColor, CellPresenter swapedCell)
    {
        AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Use_Rainbow("MatchIitem_" + itemColor));

        var removedCells = RemoveAllCellWithColor(itemColor, swapedCell, out var duration);
        swapedCell.OnImpact(ImpactType.Rainbow, out _, duration);
        foreach (var cellPresenter in removedCells)
        {
            cellPresenter.OnImpact(ImpactType.SideImpact, out _, duration);
        }

        duration += 0.5f;
        return duration;
    }

    /// <summary>
    /// Same pattern as the match-colour rainbow, but aimed at waste cells with a colourless trail.
    /// </summary>
    private float ActiveRainbowOnWasteItems(CellPresenter swapedCell)
    {
        AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Use_Rainbow("WasteItem"));

        var duration = ImpactOnWastes(swapedCell);
        swapedCell.OnImpact(ImpactType.Rainbow, out _, duration);
        duration += 0.5f;
        return duration;
    }

    private float ImpactOnWastes(CellPresenter swapedCell)
    {
        return ImpactRainbowTargetCells(getAllCellsOfType(ItemType.WasteItem), ItemColorType.None, swapedCell);
    }

    /// <summary>
    /// Collects cells holding a WasteItem and no WoodItem, scanning in row-major order.
    /// </summary>
    private List<CellPresenter> getAllCellsOfType(ItemType itemType)
    {
        List<CellPresenter> presenters = new List<CellPresenter>();
        for (int row = 0; row < BoardHeight; row++)
        {
            for (int column = 0; column < BoardWidth; column++)
            {
                if (cellPresenters[row, column].HasItemOfType(ItemType.WasteItem) && !cellPresenters[row, column].HasItemOfType(ItemType.WoodItem))
                {
                    presenters.Add(cellPresenters[row, column]);
                }
            }
        }

        return presenters;
    }

    /// <summary>
    /// Every cell of the colour that has no wood becomes a target. Their four neighbours, and those
    /// of the rainbow cell, are gathered into a set. Targets can also land in that set, where they
    /// later get a SideImpact. The out value is the delay from ImpactRainbowTargetCells.
    /// </summary>
    private HashSet<CellPresenter> RemoveAllCellWithColor(ItemColorType itemColorType, CellPresenter swapedCell, out float duration)
    {
        duration = 0;
        var sideCellPresenters = new HashSet<CellPresenter>();
        var targetCellPresenters = new List<CellPresenter>();
        for (int row = 0; row < BoardHeight; row++)
        {
            for (int column = 0; column < BoardWidth; column++)
            {
                if (!cellPresenters[row, column].HasItemOfType(ItemType.WoodItem) && cellPresenters[row, column].HasMatchColorType(itemColorType))
                {
                    targetCellPresenters.Add(cellPresenters[row, column]);

                    if (row > 0)
                    {
                        sideCellPresenters.Add(cellPresenters[row - 1, column]);
                    }

                    if (row + 1 < BoardHeight)
                    {
                        sideCellPresenters.Add(cellPresenters[row + 1, column]);
                    }

                    if (column > 0)
                    {
                        sideCellPresenters.Add(cellPresenters[row, column - 1]);
                    }

                    if (column + 1 < BoardWidth)
                    {
                        sideCellPresenters.Add(cellPresenters[row, column + 1]);
                    }
                }
            }
        }

        // The targets are hit before the rainbow cell's own neighbours are added.
        duration = ImpactRainbowTargetCells(targetCellPresenters, itemColorType, swapedCell);

        if (swapedCell.CellIndex.x > 0)
        {
            sideCellPresenters.Add(cellPresenters[swapedCell.CellIndex.x - 1, swapedCell.CellIndex.y]);
        }

        if (swapedCell.CellIndex.x + 1 < BoardHeight)
        {
            sideCellPresenters.Add(cellPresenters[swapedCell.CellIndex.x + 1, swapedCell.CellIndex.y]);
        }

        if (swapedCell.CellIndex.y > 0)
        {
            sideCellPresenters.Add(cellPresenters[swapedCell.CellIndex.x, swapedCell.CellIndex.y - 1]);
        }

        if (swapedCell.CellIndex.y + 1 < BoardWidth)
        {
            sideCellPresenters.Add(cellPresenters[swapedCell.CellIndex.x, swapedCell.CellIndex.y + 1]);
        }

        return sideCellPresenters;
    }

    /// <summary>
    /// All targets are hit at one shared delay: 0.05 s per target plus 1.5 s, so 8 targets give 1.9
    /// s. Trails start 0.05 s apart from 0.5 s. The trail colour is set once for the whole batch.
    /// </summary>
    private float ImpactRainbowTargetCells(List<CellPresenter> targetCellPresenters, ItemColorType itemColorType, CellPresenter swapedCell)
    {
        float delay = targetCellPresenters.Count * 0.05f + 1.5f;
        gameManager.fxPresenter.SetRainbowTrailColor(itemColorType);
        for (int i = 0; i < targetCellPresenters.Count; i++)
        {
            Impact(targetCellPresenters[i], ImpactType.Rainbow, delay);
            gameManager.fxPresenter.CreateRainbowTrail(0.5f + 0.05f * i, swapedCell.transform.position, targetCellPresenters[i].transform.position, delay);
        }

        return delay;
    }

    /// <summary>
    /// Fires the explosive in cellPresenter, if it has one. The method returns the seconds from
    /// start until the last hit cell finishes, and gives that end as an absolute time in endTime. A
    /// null cell, or a maxOffset of −1, returns 0. Explosives caught in the blast chain through
    /// Impact.
    /// </summary>
    private float CheckAndActiveExplosive(CellPresenter cellPresenter, float effectDelay, out float endTime)
    {
        int maxOffset = -1;
        int explosionRange = -1;
        // Stays at −1 unless the explosive reports a rainbow resource. It indexes the level's
        // rainbow add values.
        int usedRainbowResourceIndex = -1;

        if (cellPresenter)
            cellPresenter.CheckAndGetExplosiveOffsets(out maxOffset, out explosionRange, out usedRainbowResourceIndex);

        float duration = 0;
        endTime = 0;
        if (maxOffset > -1)
        {
            UsedExplosiveCount++;
            // Time for the wave to reach the farthest cell inside both the square and the diamond,
            // plus the finish time. For example, range 3 and offset 2 give sqrt(9-1) ≈ 2.83, then
            // ×0.06 + 0.1 ≈ 0.27 s.
            var radiusEndTime = Mathf.Pow(explosionRange * explosionRange - (explosionRange - maxOffset) * (explosionRange - maxOffset), 0.5f) * explodeDurationRatio + explodeFinishDuration;
            // Times are absolute Time.time values. Duration is worked out from them at the end.
            var startTime = Time.time + effectDelay;
            endTime = startTime + radiusEndTime + explodeFinishDuration;

            cellPresenter.OnImpact(ImpactType.ExplodeItself, out _, effectDelay);

            // An explosive tied to a rainbow resource adds 1.4 times the level's value for that
            // resource to the rainbow maker, at the explosion's position.
            if (rainbowMakerPresenter != null &&
                usedRainbowResourceIndex > -1)
            {
                rainbowMakerPresenter.AddValue(boardConfig.levelConfig.rainbowAddValues[usedRainbowResourceIndex] * 1.4f, cellPresenter.transform.position);
            }

            // Covers a square of half-size maxOffset clipped by Manhattan distance
            // explosionRange. Each cell's delay grows with Euclidean distance, so the blast
            // ripples outward.
            for (int row = -maxOffset; row <= maxOffset; row++)
            {
                var absRow = cellPresenter.CellIndex.x + row;

                if (absRow < 0 || absRow >= BoardHeight)
                    continue;

                for (int column = -maxOffset; column <= maxOffset; column++)
                {
                    var absColumn = cellPresenter.CellIndex.y + column;
                    var distance = Mathf.Abs(row) + Mathf.Abs(column);

                    if (absColumn < 0 || absColumn >= BoardWidth || distance > explosionRange)
                        continue;

                    // Impact returns the end time of any explosive it chained, or 0. Keeping the
                    // maximum stretches the duration to cover chains.
                    var sideCellEndTime = Impact(cellPresenters[absRow, absColumn], ImpactType.Explosive, effectDelay + Mathf.Pow(row * row + column * column, 0.5f) * explodeDurationRatio);
                    endTime = Mathf.Max(endTime, sideCellEndTime);
                }
            }

            duration = endTime - startTime;
        }

        return duration;
    }

    /// <summary>
    /// Turns a drag on the selected cell into a click on its neighbour. Directions are 0 left, 1
    /// right, 2 down (row + 1) and 3 up. OnCellClicked then does the swap. It does nothing outside
    /// input time, without a selection, or toward the board edge.
    /// </summary>
    private void OnCellDrag(CellPresenter draggedCellPresenter, int dragDirIndex)
    {
        if (!userMoveTime || !selectedCellPresenter)
            return;

        CellPresenter cellToSwap = null;
        switch (dragDirIndex)
        {
            case 0:
                if (draggedCellPresenter.CellIndex.y > 0)
                    cellToSwap = cellPresenters[draggedCellPresenter.CellIndex.x, draggedCellPresenter.CellIndex.y - 1];
                break;
            case 1:
                if (draggedCellPresenter.CellIndex.y < BoardWidth - 1)
                    cellToSwap = cellPresenters[draggedCellPresenter.CellIndex.x, draggedCellPresenter.CellIndex.y + 1];
                break;
            case 2:
                if (draggedCellPresenter.CellIndex.x < BoardHeight - 1)
                    cellToSwap = cellPresenters[draggedCellPresenter.CellIndex.x + 1, draggedCellPresenter.CellIndex.y];
                break;
            case 3:
                if (draggedCellPresenter.CellIndex.x > 0)
                    cellToSwap = cellPresenters[draggedCellPresenter.CellIndex.x - 1, draggedCellPresenter.CellIndex.y];
                break;
        }

        if (!cellToSwap)
            return;

        // The drag goes through only when the neighbour is a plain cell or has a holder, and that
        // holder (if any) is user-movable.
        if (cellToSwap.CellPrimaryType == PrimaryItemType.None || cellToSwap.CurrentItemsHolderPresenter != null)
        {
            if (cellToSwap.CurrentItemsHolderPresenter == null || cellToSwap.CurrentItemsHolderPresenter.UserMovable)
            {
                
                OnCellClicked(cellToSwap);
            }
        }
    }

    /// <summary>
    /// Editor-only. Adds or removes an item in the config at the cell's flat index. It then
    /// destroys the cell and its holder and rebuilds the cell at the same position from the updated
    /// config.
    /// </summary>
    private void EditCellPresenter(CellPresenter cellPresenter, bool add)
    {
        int row = cellPresenter.CellIndex.x;
        int column = cellPresenter.CellIndex.y;
        var currentPosition = cellPresenters[row, column].transform.AsRectTransform().anchoredPosition;

        if (add)
        {
            boardConfig.AddItem_Editor(row * boardConfig.boardWidth + column);
        }
        else
        {
            boardConfig.RemoveItem_Editor(row * boardConfig.boardWidth + column);
        }
        
        if (cellPresenters[row, column].CurrentItemsHolderPresenter)
        {
            Destroy(cellPresenters[row, column].CurrentItemsHolderPresenter.gameObject);
        }

        cellPresenters[row, column].DeleteAllCellItems_Editor();
        Destroy(cellPresenters[row, column].gameObject);
        cellPresenters[row, column] = Instantiate(cellPresenterPrefab, cellItemsParent, false);

        cellPresenters[row, column].transform.AsRectTransform().anchoredPosition = currentPosition;
        cellPresenters[row, column].Setup(boardConfig.GetCellConfig(row, column), this, row, column, primaryItemsParent
        , boatsParent, itemsHoldersParent, OnCellClicked, OnRightClicked, OnCellDrag, onGoalProgress);
    }

    /// <summary>
    /// In item edit mode, a right click removes an item.
    /// </summary>
    private void OnRightClicked(CellPresenter clickedCellPresenter)
    {
        if (boardConfig.editMode == EditType.Items)
            EditCellPresenter(clickedCellPresenter, false);
    }

    /// <summary>
    /// In item edit mode, a click adds an item. Otherwise, during input time, the first click
    /// selects a movable cell. Clicking it again fires its explosive, if it has one. Clicking an
    /// orthogonal neighbour swaps the two. Any other movable cell becomes the new selection.
    /// </summary>
    private void OnCellClicked(CellPresenter clickedCellPresenter)
    {
        if (boardConfig.editMode == EditType.Items)
        {
            EditCellPresenter(clickedCellPresenter, true);
            return;
        }

        if (!userMoveTime)
            return;

        // A non-plain cell with no holder, or one whose holder cannot be moved by the user, clears
        // the selection.
        if ((clickedCellPresenter.CellPrimaryType != PrimaryItemType.None &&
             clickedCellPresenter.CurrentItemsHolderPresenter == null) ||
            (clickedCellPresenter.CurrentItemsHolderPresenter &&
             !clickedCellPresenter.CurrentItemsHolderPresenter.UserMovable))
        {
            SetSelectedCellPresenter(null);
            return;
        }

        if (selectedCellPresenter == null)
        {
            if (clickedCellPresenter.CurrentItemsHolderPresenter)
                SetSelectedCellPresenter(clickedCellPresenter);
            else
                SetSelectedCellPresenter(null);
        }
        else
        {
            // A second click on the same cell with an explosive starts a resolve pass with no
            // matches. DoJobsAfterMove then fires the explosive through its swapped-cell path.
            if (selectedCellPresenter.CellIndex.x == clickedCellPresenter.CellIndex.x
                && selectedCellPresenter.CellIndex.y == clickedCellPresenter.CellIndex.y
                && selectedCellPresenter.GetExplosiveItemPresenter())
            {
                userMoveTime = false;
                DoJobsAfterMove(null, null, true, clickedCellPresenter);
                SetSelectedCellPresenter(null);
                onMoveStart();

                if (lastGuideItem != null)
                {
                    if (clickedCellPresenter.CellIndex.x == lastGuideItem.row &&
                        clickedCellPresenter.CellIndex.y == lastGuideItem.column)
                    {
                        AnalyticsManager.SendEvent(new AnalyticsData_Ingame_UseHint());
                    }
                }

                CheckTutorial();

                guidePresenter.SetShowingGuide(null, Dir.None);
            }
            else if (Mathf.Abs(selectedCellPresenter.CellIndex.x - clickedCellPresenter.CellIndex.x) == 1 &&
                     selectedCellPresenter.CellIndex.y - clickedCellPresenter.CellIndex.y == 0
                     || Mathf.Abs(selectedCellPresenter.CellIndex.y - clickedCellPresenter.CellIndex.y) == 1 &&
                     selectedCellPresenter.CellIndex.x - clickedCellPresenter.CellIndex.x == 0)
            {
                userMoveTime = false;
                var swapPosition = (selectedCellPresenter.transform.position +
                    clickedCellPresenter.transform.position) / 2;
                var isVerticalSwap = selectedCellPresenter.CellIndex.y - clickedCellPresenter.CellIndex.y == 0;
                gameManager.fxPresenter.PlaySwapEffects(swapPosition, isVerticalSwap);
                // The swap happens at once, so GetMatches below sees the new layout.
                SwapCells(selectedCellPresenter, clickedCellPresenter);

                var allMatches = GetMatches();
                // A swap counts as a valid move if it makes a match, moves an explosive, or brings
                // a rainbow next to a holder it can match.
                if (allMatches.Count > 0 ||
                    clickedCellPresenter.GetExplosiveItemPresenter() ||
                    selectedCellPresenter.GetExplosiveItemPresenter() ||
                    (clickedCellPresenter.GetRainbowItemPresenter() && selectedCellPresenter.IsItemsHolderRainbowMatchable()
                    || selectedCellPresenter.GetRainbowItemPresenter() && clickedCellPresenter.IsItemsHolderRainbowMatchable()))
                {
                    selectedCellPresenter.ItemsHolderFixedTime = clickedCellPresenter.ItemsHolderFixedTime = Time.time;

                    if (lastGuideItem != null)
                    {
                        if (selectedCellPresenter.CellIndex.x == lastGuideItem.row &&
                            selectedCellPresenter.CellIndex.y == lastGuideItem.column)
                        {
                            AnalyticsManager.SendEvent(new AnalyticsData_Ingame_UseHint());
                        }
                    }

                    guidePresenter.SetShowingGuide(null, Dir.None);

                    
                    // The resolve pass waits for the swap animation. Mug exits are collected at
                    // that time.
                    DelayCall(Boat_Swap_MoveDuration, () =>
                    {
                        CheckTutorial();
                        onMoveStart();
                        DoJobsAfterMove(allMatches, GetGoingOutMugItemsHolders(), true, selectedCellPresenter,
                            clickedCellPresenter);
                        SetSelectedCellPresenter(null);
                    });
                }
                else
                {
                    // An invalid move swaps back after the animation. Input reopens one more
                    // animation time later.
                    DelayCall(Boat_Swap_MoveDuration, () =>
                    {
                        gameManager.fxPresenter.PlaySwapEffects(swapPosition, isVerticalSwap);

                        AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Move_Failed());
                        SwapCells(selectedCellPresenter, clickedCellPresenter);
                        SetSelectedCellPresenter(null);
                        DelayCall(Boat_Swap_MoveDuration, () => {
                                userMoveTime = true;
                        });
                    });
                }
            }
            else if (clickedCellPresenter.CurrentItemsHolderPresenter)
            {
                SetSelectedCellPresenter(clickedCellPresenter);
            }
            else
            {
                SetSelectedCellPresenter(null);
            }
        }
    }

    /// <summary>
    /// Level-specific tutorial chains. At each call, the first branch whose check passes moves the
    /// chain along, hiding the current step and showing the next. In the multi-step levels, the
    /// opening step turns off the auto hint and the closing step turns it back on. Level 6 turns it
    /// off for good. The guide arrows point at fixed cells, so they assume those levels' board
    /// layouts.
    /// </summary>
    private void CheckTutorial()
    {
        switch (levelIndex)
        {
            case 0:
                if (gameManager.tutorialManager.CheckAndHideTutorial(5))
                {
                    showAutoGuide = true;
                    gameManager.tutorialManager.CheckThenShowTutorial(6, 0.5f);
                }
                else if (gameManager.tutorialManager.CheckThenShowTutorial(5))
                {
                    showAutoGuide = false;
                    guidePresenter.SetShowingGuide(cellPresenters[3, 5], Dir.Left);
                }
                break;
            case 1:
                if (gameManager.tutorialManager.CheckAndHideTutorial(16))
                {
                    showAutoGuide = true;
                    gameManager.tutorialManager.CheckThenShowTutorial(17, 0.5f);
                }
                else if (gameManager.tutorialManager.CheckAndHideTutorial(7))
                {
                    if (gameManager.tutorialManager.CheckThenShowTutorial(16, 0.5f))
                    {
                        guidePresenter.SetShowingGuide(cellPresenters[4, 3], Dir.Up);
                    }
                }
                else if (gameManager.tutorialManager.CheckThenShowTutorial(7))
                {
                    showAutoGuide = false;
                    guidePresenter.SetShowingGuide(cellPresenters[3, 2], Dir.Right);
                }
                break;
            case 2:
                if (gameManager.tutorialManager.CheckAndHideTutorial(20))
                {
                    showAutoGuide = true;
                    gameManager.tutorialManager.CheckThenShowTutorial(21, 0.5f);
                }
                else if (gameManager.tutorialManager.CheckAndHideTutorial(19))
                {
                    if (gameManager.tutorialManager.CheckThenShowTutorial(20, 0.5f))
                    {
                        guidePresenter.SetShowingGuide(cellPresenters[6, 6], Dir.None);
                    }
                }
                else if (gameManager.tutorialManager.CheckAndHideTutorial(8))
                {
                    if (gameManager.tutorialManager.CheckThenShowTutorial(19, 0.5f))
                    {
                        guidePresenter.SetShowingGuide(cellPresenters[6, 7], Dir.Left);
                    }
                }
                else if (gameManager.tutorialManager.CheckAndHideTutorial(18))
                {
                    if (gameManager.tutorialManager.CheckThenShowTutorial(8, 0.5f))
                    {
                        guidePresenter.SetShowingGuide(cellPresenters[3, 4], Dir.Left);
                    }
                }
                else if (gameManager.tutorialManager.CheckThenShowTutorial(18))
                {
                    showAutoGuide = false;
                    guidePresenter.SetShowingGuide(cellPresenters[0, 9], Dir.Down);
                }
                break;
            case 3:
                if (gameManager.tutorialManager.CheckAndHideTutorial(24))
                {
                    showAutoGuide = true;
                    gameManager.tutorialManager.CheckThenShowTutorial(14, 1);
                }
                else if (gameManager.tutorialManager.CheckAndHideTutorial(23))
                {
                    if (gameManager.tutorialManager.CheckThenShowTutorial(24, 0.5f))
                    {
                        guidePresenter.SetShowingGuide(cellPresenters[4, 2], Dir.None);
                    }
                }
                else if (gameManager.tutorialManager.CheckThenShowTutorial(23))
                {
                    showAutoGuide = false;
                    guidePresenter.SetShowingGuide(cellPresenters[3, 3], Dir.Left);
                }
                break;
            case 4:
                if (gameManager.tutorialManager.CheckAndHideTutorial(9))
                {
                    showAutoGuide = true;
                    gameManager.tutorialManager.CheckThenShowTutorial(25, 1);
                }
                else if (gameManager.tutorialManager.CheckThenShowTutorial(9))
                {
                    showAutoGuide = false;
                    guidePresenter.SetShowingGuide(cellPresenters[6, 9], Dir.Down);
                }

                break;
            case 5:
                gameManager.tutorialManager.CheckThenShowTutorial(26, 1);
                break;
            case 6:
                showAutoGuide = false;
                gameManager.tutorialManager.CheckThenShowTutorial(36, 1);
                break;
            case 8:
                gameManager.tutorialManager.CheckThenShowTutorial(10, 1);
                break;
            case 10:
                gameManager.tutorialManager.CheckThenShowTutorial(11, 1);
                break;
            case 11:
                gameManager.tutorialManager.CheckThenShowTutorial(15, 1);
                break;
            case 17:
                gameManager.tutorialManager.CheckThenShowTutorial(12, 1);
                break;
            case 25:
                gameManager.tutorialManager.CheckThenShowTutorial(13, 1);
                break;
            case 50:
                gameManager.tutorialManager.CheckThenShowTutorial(31, 1);
                break;
            case 70:
                gameManager.tutorialManager.CheckThenShowTutorial(33, 1);
                break;
            case 100:
                gameManager.tutorialManager.CheckThenShowTutorial(35, 1);
                break;
        }
        
    }

    /// <summary>
    /// The frame follows the selected cell, or is parked off screen when none is selected.
    /// </summary>
    private void SetSelectedCellPresenter(CellPresenter cellPresenter)
    {
        selectedCellPresenter = cellPresenter;
        selectedCellFrame.anchoredPosition = cellPresenter
            ? cellPresenter.transform.AsRectTransform().anchoredPosition
            : outOfScreenPosition;
    }

    /// <summary>
    /// Both move animations start before the references are swapped, so each call moves its own
    /// original holder.
    /// </summary>
    private void SwapCells(CellPresenter cellA, CellPresenter cellB)
    {
        cellA.ItemsHolderMoveTo(cellB);
        cellB.ItemsHolderMoveTo(cellA);
        var itemsHolderPresenter = cellA.CurrentItemsHolderPresenter;
        cellA.CurrentItemsHolderPresenter = cellB.CurrentItemsHolderPresenter;
        cellB.CurrentItemsHolderPresenter = itemsHolderPresenter;
    }

    /// <summary>
    /// Groups matches into clusters of crossing horizontal and vertical runs, such as L and T
    /// shapes. A cluster grows by testing each of its members against the remaining matches until
    /// nothing new joins. A null list gives an empty result. The first Remove acts on the caller's
    /// list. For example, row 2 over columns 1–3 and column 2 over rows 0–2 form one group.
    /// </summary>
    private List<ConnectedMatches> GetConnectedMatches(List<Match> allMatches)
    {
        List<ConnectedMatches> connectedMatchesList = new List<ConnectedMatches>();
        while (allMatches?.Count > 0)
        {
            var connectedMatches = new ConnectedMatches();

            connectedMatches.AddMatch(allMatches[0]);
            allMatches.Remove(allMatches[0]);
            var index = 0;
            var copiedRemainingMatches = CloneMatchList(allMatches);
            while (index < connectedMatches.MatchesLength)
            {
                for (int i = 0; i < allMatches.Count; i++)
                {
                    if (IsMatchCollide(connectedMatches.GetMatch(index), allMatches[i]))
                    {
                        connectedMatches.AddMatch(allMatches[i]);
                        copiedRemainingMatches.Remove(allMatches[i]);
                    }
                }

                // Matches that joined during this pass are removed from the pool, so later members
                // are tested only against matches that are still unassigned.
                allMatches = CloneMatchList(copiedRemainingMatches);
                index++;
            }

            connectedMatchesList.Add(connectedMatches);
        }

        return connectedMatchesList;
    }

    /// <summary>
    /// Gives a Match impact to every cell of every grouped match whose holder is still present.
    /// </summary>
    private void RemoveConnectedMatchs(List<ConnectedMatches> connectedMatchesList)
    {
        for (int i = 0; i < connectedMatchesList.Count; i++)
        {
            for (int j = 0; j < connectedMatchesList[i].MatchesLength; j++)
            {
                var match = connectedMatchesList[i].GetMatch(j);
                foreach (var cellPresenter in match.MatchCells)
                {
                    if (cellPresenter.CurrentItemsHolderPresenter)
                    {
                        Impact(cellPresenter, ImpactType.Match);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Impacts one cell. If the result asks for an explosion and the cell holds an explosive, it
    /// fires after a further explodeFinishDuration, which is how chains form. The return value is
    /// that explosion's absolute end time, or 0.
    /// </summary>
    private float Impact(CellPresenter cellPresenter, ImpactType impactType, float effectDelay = 0)
    {
        cellPresenter.OnImpact(impactType, out var impactResult, effectDelay);
        float endTime = 0;
        if (impactResult.explode)
        {
            if (impactResult.cellPresenter.GetExplosiveItemPresenter())
                CheckAndActiveExplosive(cellPresenter, effectDelay + explodeFinishDuration, out endTime);
        }

        return endTime;
    }

    /// <summary>
    /// Counts the group's runs by length: 3, 4, or 5 and up. ExplosiveItemPresenter chooses the
    /// explosive type from those counts. When it is not None, the new explosive is placed in the
    /// group's RecentryFixedCell, and the method returns true.
    /// </summary>
    private bool CheckMatchesThenCreateExplosive(ConnectedMatches connectedMatches, bool isUserMove)
    {
        var _3MatchNumber = 0;
        var _4MatchNumber = 0;
        var _5MatchNumber = 0;

        for (int i = 0; i < connectedMatches.MatchesLength; i++)
        {
            // EndIndex is exclusive, so a run over columns 2–5 has EndIndex 6 and a length of 4.
            var length = connectedMatches.GetMatch(i).EndIndex - connectedMatches.GetMatch(i).StartIndex;
            if (length == 3)
            {
                _3MatchNumber++;
            }
            else if (length == 4)
            {
                _4MatchNumber++;
            }
            else if (length >= 5)
            {
                _5MatchNumber++;
            }
        }

        var explosiveType = ExplosiveItemPresenter.GetExplosiveItemType(_3MatchNumber, _4MatchNumber, _5MatchNumber);

        if (explosiveType != ExplosiveItemType.None)
        {
            AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Create_Booster(explosiveType, isUserMove));

            var itemDatas = new List<IItemData>
                               {new ExplosiveItemData(explosiveType, ItemColorType.None)};
            if (connectedMatches.RecentryFixedCell)
            {
                var itemsHolder = CreateItemsHolderPresenter(itemDatas, connectedMatches.RecentryFixedCell);
                connectedMatches.RecentryFixedCell.CurrentItemsHolderPresenter = itemsHolder;
            }
            else
            {
                Debug.LogError("uh-oh! no RecentryFixedCell");
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Makes a new list with the same Match references, so removing from one list does not change
    /// the other.
    /// </summary>
    private List<Match> CloneMatchList(List<Match> matchList)
    {
        List<Match> match = new List<Match>();
        foreach (var item in matchList)
        {
            match.Add(item);
        }

        return match;
    }

    /// <summary>
    /// Only a horizontal and a vertical run can collide. Each one's series index must fall within
    /// the other's span, with end indexes exclusive. Row 2 over columns 1–3 meets column 2 over
    /// rows 0–2, because 2 lies in [1,4) and in [0,3). Parallel runs never collide.
    /// </summary>
    private bool IsMatchCollide(Match matchA, Match matchB)
    {
        if (matchA.Horizontal != matchB.Horizontal &&
            matchB.StartIndex <= matchA.SeriesIndex && matchA.SeriesIndex < matchB.EndIndex &&
            matchA.StartIndex <= matchB.SeriesIndex && matchB.SeriesIndex < matchA.EndIndex)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Two scans, first down the columns (forTime 0), then along the rows. The index one past the
    /// end gives a null cell, which closes the last run in each line. A run of 3 or more
    /// same-coloured cells with no wood becomes a Match holding its own list of cells.
    /// </summary>
    private List<Match> GetMatches()
    {
        List<Match> matches = new List<Match>();
        List<CellPresenter> instantMatchList = new List<CellPresenter>();

        for (int forTime = 0; forTime < 2; forTime++)
        {
            bool horizontal = forTime % 2 == 1;
            int firstForMaxCounter = cellPresenters.GetLength(horizontal ? 0 : 1);
            int secondForMaxCounter = cellPresenters.GetLength(horizontal ? 1 : 0);
            for (int firstForCounter = 0; firstForCounter < firstForMaxCounter; firstForCounter++)
            {
                var lastTypeChangeIndex = 0;
                var lastType = ItemColorType.None;

                for (int secondForCounter = 0; secondForCounter < secondForMaxCounter + 1; secondForCounter++)
                {
                    CellPresenter currentCell = null;
                    if (secondForCounter < secondForMaxCounter)
                    {
                        currentCell = horizontal
                            ? cellPresenters[firstForCounter, secondForCounter]
                            : cellPresenters[secondForCounter, firstForCounter];
                    }

                    // A null cell, a colour change or wood ends the current run. In a row of red,
                    // red, red, green, the green cell at index 3 closes a run from 0 to 3 (length
                    // 3).
                    if (currentCell == null || !currentCell.HasMatchColorType(lastType) ||
                        currentCell.HasItemOfType(ItemType.WoodItem))
                    {
                        if (lastType != ItemColorType.None && secondForCounter - lastTypeChangeIndex >= 3)
                        {
                            matches.Add(new Match(horizontal, lastType, firstForCounter,
                                lastTypeChangeIndex, secondForCounter, instantMatchList));
                        }

                        // The breaking cell becomes the start of the next run when it holds a
                        // match item and no wood; otherwise the run restarts as colourless.
                        lastTypeChangeIndex = secondForCounter;
                        lastType = ItemColorType.None;

                        instantMatchList = new List<CellPresenter>();
                        if (currentCell && currentCell.GetMatchItemPresenter() && !currentCell.HasItemOfType(ItemType.WoodItem))
                        {
                            instantMatchList.Add(currentCell);
                            lastType = currentCell.GetMatchItemPresenter().ColorType;
                        }
                    }
                    else
                    {
                        instantMatchList.Add(currentCell);
                    }
                }
            }
        }

        return matches;
    }

    /// <summary>
    /// Lists the tracked mug holders whose target cell is a mug exit.
    /// </summary>
    private List<ItemsHolderPresenter> GetGoingOutMugItemsHolders()
    {
        var goingOutMugItemsHolders = new List<ItemsHolderPresenter>();
        foreach (var mugItemsHolder in mugItemsHolders)
        {
            if (mugItemsHolder.TargetCell.IsMugExit)
            {
                goingOutMugItemsHolders.Add(mugItemsHolder);
            }
        }

        return goingOutMugItemsHolders;
    }

    /// <summary>
    /// Builds the main and river border grids on cell corners, with the flat index i·(BoardWidth +
    /// 1) + j. The offsets use a full half-board, not half minus half a cell, so corner 0 of a
    /// width-9 board sits at x = −288, half a cell left of column 0's centre at −256. Each border's
    /// edit callback writes the chosen sprite and direction back into the config entry taken for
    /// that index.
    /// </summary>
    private void CreateBorders(BoardConfig boardConfig)
    {
        // Must run first, because the loop reads the main and river border config arrays.
        boardConfig.FillBorderConfigs();
        mainBorderPresenters = new BorderPresenter[BoardHeight + 1, BoardWidth + 1];
        riverBorderPresenters = new BorderPresenter[BoardHeight + 1, BoardWidth + 1];

        var xOffset = CellSize * (boardConfig.boardWidth / 2f - 0f);
        var yOffset = CellSize * (BoardHeight / 2f - 0f);
        for (int i = 0; i < BoardHeight + 1; i++)
        {
            for (int j = 0; j < BoardWidth + 1; j++)
            {
                var borderIndex = i * (BoardWidth + 1) + j;
                var mainBorderConfig = boardConfig.mainBorderConfigs[borderIndex];
                mainBorderPresenters[i, j] = gameManager.factory.CreateBorderPresenter(0,boardConfig.mainBorderConfigs[borderIndex].spriteIndex, boardConfig.mainBorderConfigs[borderIndex].dirIndex, mainBordersParent,
                    boardConfig.editMode == EditType.MainBorder, (spriteIndex, dirIndex) =>
                                                                {
                                                                    mainBorderConfig.spriteIndex = spriteIndex;
                                                                    mainBorderConfig.dirIndex = dirIndex;
                                                                });
                mainBorderPresenters[i, j].transform.AsRectTransform().anchoredPosition = new Vector3(j * CellSize - xOffset, -i * CellSize + yOffset);

                var riverBorderConfig = boardConfig.riverBorderConfigs[borderIndex];
                riverBorderPresenters[i, j] = gameManager.factory.CreateBorderPresenter(1,boardConfig.riverBorderConfigs[borderIndex].spriteIndex, boardConfig.riverBorderConfigs[borderIndex].dirIndex, riverBordersParent,
                    boardConfig.editMode == EditType.RiverBorder, (spriteIndex, dirIndex) =>
                                                                  {
                                                                      riverBorderConfig.spriteIndex = spriteIndex;
                                                                      riverBorderConfig.dirIndex = dirIndex;
                                                                  });
                riverBorderPresenters[i, j].transform.AsRectTransform().anchoredPosition = new Vector3(j * CellSize - xOffset, -i * CellSize + yOffset);
            }
        }
    }
    
    /// <summary>
    /// Passed to every holder. When an item leaves the board, the on-board count of the first
    /// tracker with the same item type goes down by one.
    /// </summary>
    private void OnItemRemove(ItemType itemType)
    {
        for (int i = 0; i < etcItemCreationDatas.Count; i++)
        {
            var etcItemCreationData = etcItemCreationDatas[i];
            if (itemType == etcItemCreationData.ItemData.GetItemType())
            {
                etcItemCreationData.InSceneCount--;
                break;
            }
        }
    }
    
    /// <summary>
    /// All holder creation goes through here, so tracker counts stay right. Each tracker is raised
    /// at most once per call, however many of its items the list holds. The holder is then cloned
    /// under itemsHoldersParent and set up with OnItemRemove.
    /// </summary>
    public ItemsHolderPresenter CreateItemsHolderPresenter(List<IItemData> itemDatas, CellPresenter cellPresenter)
    {
        for (int i = 0; i < etcItemCreationDatas.Count; i++)
        {
            var etcItemCreationData = etcItemCreationDatas[i];
            for (int j = 0; j < itemDatas.Count; j++)
            {
                if (etcItemCreationData.ItemData.GetItemType() == itemDatas[j].GetItemType())
                {
                    etcItemCreationData.InSceneCount++;
                    etcItemCreationData.ItemCreatedCount++;
                    break;
                }
            }
        }

        return GameObjectEx.Clone<ItemsHolderPresenter>(itemsHolderPresenterPrefab, itemsHoldersParent, false).Setup(this, itemDatas, cellPresenter, onGoalProgress, OnItemRemove);
    }
}
