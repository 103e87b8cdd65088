/*
 * Presents one board cell's stack of items as a single moving unit. Setup builds the item
 * presenters through the factory and places the holder on its cell. AddItem and RemoveItem keep
 * the aggregate flags and the typed shortcuts in step with the item list. Update drives two kinds
 * of motion that callers start: timed straight-line moves (both MoveTo overloads and
 * MoveTo_Shuffle), and gravity falls that FallTo chains cell by cell through
 * BoardPresenter.GetNextCell until no next cell is returned. OnImpact passes a hit down the stack
 * from the top item, removes the items that ask for it and halts at the first item that blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class ItemsHolderPresenter : Base
{

    /// <summary>
    /// Scales both the vertical speed and the gravity while a fall segment also changes x, so
    /// diagonal segments fall more slowly than straight ones.
    /// </summary>
    private const float MoveToSideSpeedRatio = 0.7071f;
    /// <summary>
    /// Downward acceleration added to fallSpeed.y each frame; it is negative because falling lowers
    /// anchored y.
    /// </summary>
    private const float G = -5000;

    /// <summary>
    /// Index 0 is the first item added and the last index is the top. OnImpact walks the list from
    /// the top down, and RemoveLastItem takes the top item.
    /// </summary>
    private readonly List<BaseItemPresenter> itemPresenters = new List<BaseItemPresenter>();
    
    /// <summary>
    /// Each shortcut holds the most recently added item of its type; RemoveItem clears it when an
    /// item of that type is removed.
    /// </summary>
    public MatchItemPresenter MyMatchPresenter { get; private set; }
    public ExplosiveItemPresenter MyExplosivePresenter { get; private set; }
    public RainbowItemPresenter MyRainbowPresenter { get; private set; }

    public CellPresenter TargetCell { get; private set; }
    /// <summary>
    /// Mirrors itemPresenters.Count after every add and remove.
    /// </summary>
    public int ItemsLength { get; private set; }
    public bool IsFixed { get; private set; }
    /// <summary>
    /// FallLock and RainbowMatchable are true when any item says so; UserMovable is true only while
    /// every item is movable.
    /// </summary>
    public bool FallLock { get; private set; }
    public bool UserMovable { get; private set; }
    public bool RainbowMatchable { get; private set; }
    /// <summary>
    /// Time.time at which the holder last came to rest after a move or a fall.
    /// </summary>
    public float FixedTime { get; set; }

    private float moveSpeed;
    private float shuffleMoveSpeed;
    [SerializeField] private Animation myAnimation;

    private BoardPresenter boardPresenter;
    /// <summary>
    /// Start of the current fall segment; x is interpolated between it and targetPos.
    /// </summary>
    private Vector2 startPos;
    /// <summary>
    /// Fall position tracked apart from the transform, so y can be integrated and x lerped before
    /// being applied.
    /// </summary>
    private Vector2 nextPosition;
    /// <summary>
    /// Not reset by FallTo, so speed builds up across a chain of cells; it is zeroed only on
    /// landing.
    /// </summary>
    private Vector2 fallSpeed;

    /// <summary>
    /// Update checks this mode before falling, so a timed move takes priority over a fall.
    /// </summary>
    private bool boatOrSwapMoving;
    private bool falling;
    private bool moveToSideCell;

    private Vector2 moveDir;
    private Vector2 targetPos;
    /// <summary>
    /// Cell being left during a fall. It stays closed to other holders until this holder moves on
    /// into its new target.
    /// </summary>
    private CellPresenter currentInsideCell;
    /// <summary>
    /// Absolute Time.time deadline at which Update snaps to targetPos.
    /// </summary>
    private float swapMoveStopTime;
    private Action<ItemType> onRemoveItem;

    /// <summary>
    /// Returns this so the call can be chained right after instantiation.
    /// </summary>
    public ItemsHolderPresenter Setup(BoardPresenter boardPresenter, List<IItemData> itemDatas, CellPresenter cellPresenter, Func<GoalType, int> onGoalProgress, Action<ItemType> onRemoveItem)
    {
        shuffleMoveSpeed = 2 * BoardPresenter.BoatOrSwapSpeed;

        // Must run before the loop, because AddItem can only turn UserMovable off.
        IsFixed = UserMovable = true;
        this.boardPresenter = boardPresenter;

        for (var i = 0; i < itemDatas.Count; i++)
        {
            // Items are parented under the transform of myAnimation, the component that plays
            // "Bounce" on landing.
            AddItem(gameManager.factory.CreateItemPresenter(itemDatas[i], myAnimation.transform, onGoalProgress));

            if (itemDatas[i].GetItemType() == ItemType.MugItem)
            {
                boardPresenter.AddMugItemsHolder(this);
            }
        }

        TargetCell = cellPresenter;

        // With no cell, the holder keeps its current position and only logs.
        if (cellPresenter)
        {
            rectTransform.anchoredPosition = cellPresenter.transform.AsRectTransform().anchoredPosition;
        }
        else
        {
            Debug.Log("uh-oh!");
        }

        this.onRemoveItem = onRemoveItem;
        return this;
    }

    public BaseItemPresenter GetItemPresenter(int index)
    {
        return itemPresenters[index];
    }

    /// <summary>
    /// Moves in a straight line at BoatOrSwapSpeed for a fixed duration. Update then snaps to
    /// targetPos, so any gap between speed × duration and the real distance closes at the end.
    /// </summary>
    public void MoveTo(CellPresenter cellPresenter)
    {
        boatOrSwapMoving = true;
        moveSpeed = BoardPresenter.BoatOrSwapSpeed;

        TargetCell = cellPresenter;
        targetPos = cellPresenter.transform.AsRectTransform().anchoredPosition;
        swapMoveStopTime = Time.time + BoardPresenter.Boat_Swap_MoveDuration;

        moveDir = (targetPos - rectTransform.anchoredPosition).normalized;
    }

    /// <summary>
    /// Walks to the pre-teleport point, jumps to the exit, then walks to the cell. All of this has
    /// to end within the same fixed duration that the plain MoveTo uses.
    /// </summary>
    public void MoveTo(CellPresenter cellPresenter, Vector2 targetPositionBeforeTeleport, Vector2 startPositionAfterTeleport)
    {
        TargetCell = cellPresenter;
        swapMoveStopTime = Time.time + BoardPresenter.Boat_Swap_MoveDuration;
        StartCoroutine(TeleportMove(cellPresenter.transform.AsRectTransform().anchoredPosition, targetPositionBeforeTeleport, startPositionAfterTeleport));
    }

    /// <summary>
    /// Duration is distance divided by twice the swap speed. For example, a swap speed of 1000 and
    /// a distance of 500 give 500 / 2000 = 0.25 s, which is also returned.
    /// </summary>
    public float MoveTo_Shuffle(CellPresenter cellPresenter)
    {
        boatOrSwapMoving = true;
        moveSpeed = shuffleMoveSpeed;

        TargetCell = cellPresenter;
        targetPos = cellPresenter.transform.AsRectTransform().anchoredPosition;
        swapMoveStopTime = Time.time + Vector2.Distance(targetPos, rectTransform.anchoredPosition) / shuffleMoveSpeed;

        moveDir = (targetPos - rectTransform.anchoredPosition).normalized;

        return Vector2.Distance(targetPos, rectTransform.anchoredPosition) / shuffleMoveSpeed;
    }

    /// <summary>
    /// Starts a fall segment from the current position to targetCell. When the flag is set and a
    /// target exists, the old target cell is closed until Update finds the new target open.
    /// </summary>
    public void FallTo(CellPresenter targetCell, bool setCurrenctInsideCell = false)
    {
        if (TargetCell && setCurrenctInsideCell)
        {
            currentInsideCell = TargetCell;
            currentInsideCell.CanItemsHolderEnter = false;
        }

        IsFixed = false;
        falling = true;

        startPos = nextPosition = rectTransform.anchoredPosition;
        TargetCell = targetCell;
        targetPos = targetCell.rectTransform.anchoredPosition;

        // The speed is scaled only when changing from straight to diagonal, so a run of diagonal
        // segments is scaled once. For example, a fall speed of -1000 becomes -707.1.
        if (Mathf.Abs(startPos.x - targetPos.x) > 0)
        {
            if (!moveToSideCell)
            {
                moveToSideCell = true;
                fallSpeed.y *= MoveToSideSpeedRatio;
            }
        }
        else
        {
            moveToSideCell = false;
        }
    }

    /// <summary>
    /// Recomputes all flags from the remaining items, so an empty holder ends with UserMovable true
    /// and FallLock and RainbowMatchable false.
    /// </summary>
    private void RemoveItem(BaseItemPresenter itemPresenter, float effectDelay)
    {
        if (itemPresenter.ItemType() == ItemType.MatchItem)
        {
            MyMatchPresenter = null;
        }

        if (itemPresenter.ItemType() == ItemType.ExplosiveItem)
        {
            MyExplosivePresenter = null;
        }

        if (itemPresenter.ItemType() == ItemType.RainbowItem)
        {
            MyRainbowPresenter = null;
        }

        itemPresenters.Remove(itemPresenter);
        ItemsLength = itemPresenters.Count;
        UserMovable = true;
        FallLock = RainbowMatchable = false;

        foreach (var itemPrst in itemPresenters)
        {
            if (itemPrst.IsRainbowMatchable())
            {
                RainbowMatchable = true;
            }

            if (itemPrst.IsFallLock())
            {
                FallLock = true;
            }

            if (!itemPrst.IsUserMovable())
            {
                UserMovable = false;
            }
        }

        onRemoveItem(itemPresenter.ItemType());
        // Destroys the item 5 s after effectDelay, which is when the items' own delayed effects in
        // these files run.
        DelayCall(effectDelay + 5f, () =>
        {
            Destroy(itemPresenter.gameObject);
        });
    }

    /// <summary>
    /// Removes the top item; an empty list throws from the indexer.
    /// </summary>
    public void RemoveLastItem(float effectDelay)
    {
        RemoveItem(itemPresenters[itemPresenters.Count - 1], effectDelay);
    }

    /// <summary>
    /// Removal at index i does not shift the lower indices the loop still has to visit. For
    /// example, with [Match, Wood level 2], an Explosive hit stops at the Wood item and leaves the
    /// Match item untouched. result.cellPresenter is always null here.
    /// </summary>
    public void OnImpact(ImpactType impactType, out ImpactResult result, float effectDelay = 0f)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;

        for (var i = ItemsLength - 1; i >= 0; i--)
        {
            GetItemPresenter(i).OnImpact(boardPresenter, impactType, out var itemResult, effectDelay);

            if (itemResult.explode)
            {
                result.explode = true;
            }

            if (itemResult.remove)
            {
                RemoveItem(GetItemPresenter(i), effectDelay);
            }

            if (itemResult.stop)
            {
                result.stop = true;
                break;
            }
        }
    }

    public void CheckAndGetExplosiveOffsets(out int maxOffset, out int maxTotalOffset, out int rainbowAddValueIndex)
    {
        // All three stay -1 when the holder has no explosive item.
        maxOffset = maxTotalOffset = rainbowAddValueIndex = -1;

        if (MyExplosivePresenter)
        {
            MyExplosivePresenter.GetOffsets(out maxOffset, out maxTotalOffset, out rainbowAddValueIndex);
        }
    }

    /// <summary>
    /// Negative while falling and 0 after landing.
    /// </summary>
    public float GetFallSpeed()
    {
        return fallSpeed.y;
    }

    #region Monos

    private void Update()
    {
        if (boatOrSwapMoving)
        {
            // Ends one frame early rather than overshooting. For example, with a stop time of
            // 1.00, time 0.99 and a frame of 0.016, the holder snaps now.
            if (Time.time + Time.deltaTime > swapMoveStopTime)
            {
                rectTransform.anchoredPosition = targetPos;

                boatOrSwapMoving = false;
                FixedTime = Time.time;
                IsFixed = true;
            }
            else
            {
                rectTransform.anchoredPosition += moveDir * moveSpeed * Time.deltaTime;
            }
        }
        else if (falling)
        {
            // While the target cell is closed, the holder stays still and keeps its speed.
            if (TargetCell.CanItemsHolderEnter)
            {
                if (currentInsideCell)
                {
                    currentInsideCell.CanItemsHolderEnter = true;
                    currentInsideCell = null;
                }
                
                if (moveToSideCell)
                {
                    fallSpeed.y += G * MoveToSideSpeedRatio * Time.deltaTime;
                    
                    nextPosition.y += fallSpeed.y * Time.deltaTime;

                    // x follows the fraction of vertical distance covered. For example, with start
                    // y 0, target y -100 and current y -50, x sits halfway; Mathf.Lerp clamps that
                    // fraction to 0..1.
                    nextPosition.x = Mathf.Lerp(startPos.x, targetPos.x, (nextPosition.y - startPos.y) / (targetPos.y - startPos.y));
                }
                else
                {
                    fallSpeed.y += G * Time.deltaTime;
                    nextPosition.y += fallSpeed.y * Time.deltaTime;
                }

                // Passing below the target either continues into the next cell with the current
                // speed or lands.
                if (nextPosition.y < targetPos.y)
                {
                    var nextCell = boardPresenter.GetNextCell(TargetCell);

                    // The next-cell branch keeps the overshoot below the cell, because FallTo
                    // restarts the segment from the current position.
                    if (nextCell)
                    {
                        // The board updates ownership before FallTo resets the start point at the
                        // current position.
                        boardPresenter.SetItemsHolder(TargetCell, nextCell);

                        var cellPos = nextCell.transform.AsRectTransform().anchoredPosition;

                        // If we are falling in different positions, no problem, we are placing again for better angle setting
                        if (Mathf.Abs(nextPosition.x - cellPos.x) > 0)
                        {
                            nextPosition.x = Mathf.Lerp(targetPos.x, cellPos.x, (nextPosition.y - targetPos.y) / (cellPos.y - targetPos.y));
                        }

                        rectTransform.anchoredPosition = nextPosition;

                        FallTo(nextCell, true);
                    }
                    else
                    {
                        // Landing snaps exactly onto the cell, marks the holder fixed, zeroes the
                        // speed and plays the bounce and stop sound.
                        rectTransform.anchoredPosition = targetPos;
                        FixedTime = Time.time;
                        IsFixed = true;

                        falling = false;
                        fallSpeed.x = fallSpeed.y = 0;

                        myAnimation.Play("Bounce");
                        gameManager.fxPresenter.PlayItemStopAudio();
                    }
                }
                else
                {
                    rectTransform.anchoredPosition = nextPosition;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Flags are only raised here and are recomputed in RemoveItem.
    /// </summary>
    private void AddItem(BaseItemPresenter itemPresenter)
    {
        if (itemPresenter.IsFallLock())
        {
            FallLock = true;
        }

        if (!itemPresenter.IsUserMovable())
        {
            UserMovable = false;
        }

        if (itemPresenter.IsRainbowMatchable())
        {
            RainbowMatchable = true;
        }

        if (itemPresenter.ItemType() == ItemType.MatchItem)
        {
            MyMatchPresenter = itemPresenter.As<MatchItemPresenter>();
        }

        if (itemPresenter.ItemType() == ItemType.ExplosiveItem)
        {
            MyExplosivePresenter = itemPresenter.As<ExplosiveItemPresenter>();
        }

        if (itemPresenter.ItemType() == ItemType.RainbowItem)
        {
            MyRainbowPresenter = itemPresenter.As<RainbowItemPresenter>();
        }

        itemPresenters.Add(itemPresenter);
        ItemsLength = itemPresenters.Count;
    }

    /// <summary>
    /// Movement itself runs in Update, because boatOrSwapMoving is set here. After 0.1 s the offset
    /// from the pre-teleport point carries over to the exit. For example, at (0,-90) with a target
    /// of (0,-100), the offset is (0,10); with an exit start of (300,200), the holder is placed at
    /// (300,210).
    /// </summary>
    private IEnumerator TeleportMove(Vector2 targetCellPosition, Vector2 targetPositionBeforeTeleport, Vector2 startPositionAfterTeleport)
    {
        boatOrSwapMoving = true;
        moveSpeed = BoardPresenter.BoatOrSwapSpeed;

        targetPos = targetPositionBeforeTeleport;
        moveDir = (targetPos - rectTransform.anchoredPosition);
        moveDir = moveDir.normalized;

        yield return new WaitForSeconds(0.1f);
        rectTransform.anchoredPosition = startPositionAfterTeleport + (rectTransform.anchoredPosition - targetPos);

        targetPos = targetCellPosition;
        moveDir = (targetPos - rectTransform.anchoredPosition);
        moveDir = moveDir.normalized;
    }

    public void PlayAnimatation(string animationName)
    {
        myAnimation.Play(animationName);
    }

    /// <summary>
    /// Destroys the whole holder 9 s after the call.
    /// </summary>
    public void DelayDestory()
    {
        DelayCall(9, () =>
        {
            Destroy(gameObject);
        });
    }
}
