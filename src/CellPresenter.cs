/*
 * Represents one board cell: Setup builds the fixed cell items from a config, adds an optional
 * items holder and boat, and one frame later links the river exit and portal exit cells. The
 * holder and boat references are handed between cells. MoveBoat clears them here, and the target
 * cell picks them up a frame later through SetBoatAndItemsHolderDelay. OnImpact passes damage to
 * the holder first and then to the fixed items, and drops the holder once it is empty. The query
 * methods combine the holder state, the primary type and the boat, and pointer input becomes
 * click, right-click and four-way swipe callbacks supplied in Setup.
 */
using PleaseUseNameSpace;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utils;

/// <summary>
/// One board cell: fixed cell items, an optional items holder and boat, river and portal links, and
/// click and swipe input.
/// </summary>
public class CellPresenter : Base, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler {
    /// <summary>
    /// Null when the cell has no boat. Setup or SetBoatAndItemsHolderDelay sets it, and MoveBoat
    /// clears it. A river cell counts as free to enter only while it is set.
    /// </summary>
    public BoatPresenter currentBoatPresenter;
    /// <summary>
    /// Null means the cell holds nothing. Most queries below test it with Unity's object-to-bool
    /// conversion, so a destroyed holder also reads as absent.
    /// </summary>
    public ItemsHolderPresenter CurrentItemsHolderPresenter { get; set; }
    /// <summary>
    /// Keeps the enum's default value when the config lists no primary item.
    /// </summary>
    public PrimaryItemType CellPrimaryType { get; private set; }
    public bool IsMugExit { get; private set; }
    public Vector2Int CellIndex { get; private set; }
    public CellPresenter PortalExitCell { get; private set; }
    /// <summary>
    /// OnImpact and RemoveLastItemInItemsHolder set this to true when a holder empties. Reads
    /// return the backing field, so until the deferred call runs they still see the old value.
    /// </summary>
    public bool CanItemsHolderEnter {
        get => canItemsHolderEnter;
        set {
            if (value) {
                // Re-opening is deferred, while closing takes effect at once, so a holder cannot
                // enter in the same step that emptied the cell.
                DelayCall(1, () => {
                    canItemsHolderEnter = value;
                });
            }
            else {
                canItemsHolderEnter = value;
            }
        }
    }
    /// <summary>
    /// Without a holder, the getter logs an error and returns 0, and the setter does nothing.
    /// </summary>
    public float ItemsHolderFixedTime {
        get {
            if (CurrentItemsHolderPresenter) {
                return CurrentItemsHolderPresenter.FixedTime;
            }

            Debug.LogError("CurrentItemsHolderPresenter is null!");
            return 0;
        }
        set {
            if (CurrentItemsHolderPresenter) {
                CurrentItemsHolderPresenter.FixedTime = value;
            }
        }
    }

    /// <summary>
    /// Fixed items built in Setup, kept in config order. OnImpact walks from the end, so the last
    /// listed item is hit first.
    /// </summary>
    private List<BaseItemPresenter> cellItemPresenters;
    /// <summary>
    /// isEntrance is set by any entrance item, and isMugEntrance only when that entrance's data
    /// allows mugs. isDraging makes each drag fire at most one swipe.
    /// </summary>
    private bool canItemsHolderEnter, isEntrance, isMugEntrance, isDraging;
    private CellPresenter boatTargetCellPresenter;
    /// <summary>
    /// Anchored-space points: the target cell centre, the exit point past this cell's edge, and the
    /// entry point beside the target. The last two are computed only when this cell has a teleport
    /// exit direction.
    /// </summary>
    private Vector2 boatTargetCellPosition, boatTargetPositionBeforeTeleport, boatStartPositionAfterTeleport;
    /// <summary>
    /// This cell's exit side and this cell's entry side. The entry side of the target cell is read
    /// from the target in SetBoatTargetCellPresenter.
    /// </summary>
    private Dir riverTeleportExitDir, riverTeleportEnterDir;
    private Vector2 upperCellPosition;
    private System.Action<CellPresenter> cellClicked;
    private System.Action<CellPresenter> onRightClicked;
    private System.Action<CellPresenter, int> onDrag;
    private Vector2 startDragPosition = Vector2.zero;
    /// <summary>
    /// Compared against positions taken after TransformPoint, so the 12 is measured in the canvas's
    /// world space, not its local units.
    /// </summary>
    private float dragDetectValue = 12f;
    private BoardPresenter boardPresenter;

    /// <summary>
    /// Returns this so creation can be chained. The river and portal links are filled in later by
    /// SetupDelay, not during this call.
    /// </summary>
    public CellPresenter Setup(CellConfig cellConfig,
        BoardPresenter boardPresenter, int rowIndex, int columnIndex,
        Transform primaryItemsParent, Transform boatsParent, Transform itemsHolderParent,
        Action<CellPresenter> onClick, System.Action<CellPresenter> onRightClick, System.Action<CellPresenter, int> onDrag,
        Func<GoalType, int> onGoalProgress) {
        this.boardPresenter = boardPresenter;
        // Writes the backing field directly, so the deferred path of the property setter is not
        // used.
        canItemsHolderEnter = true;
        // Spawn point 64 units above the cell, where new and portal holders start before falling
        // in.
        upperCellPosition = rectTransform.anchoredPosition + new Vector2(0, BoardPresenter.CellSize);
        IsMugExit = false;

        cellItemPresenters = new List<BaseItemPresenter>();
        // cItemsArr holds the fixed cell items, while itemsArr further down holds the contents of
        // the items holder.
        for (int i = 0; i < cellConfig.cItemsArr.Length; i++) {
            IItemData itemData = cellConfig.cItemsArr[i].GetItemData();

            switch (itemData.GetItemType()) {
                case ItemType.PrimaryItem:
                    // If several primary items are listed, the last one sets the cell type.
                    CellPrimaryType = (itemData as PrimaryItemData).PrimaryType;

                    cellItemPresenters.Add(gameManager.factory.CreateItemPresenter(itemData, primaryItemsParent, onGoalProgress));
                    // Primary items are parented under a separate container, so they are placed on
                    // this cell's anchored position explicitly. The other kinds are parented to
                    // the cell itself and get no position here.
                    cellItemPresenters[cellItemPresenters.Count - 1].transform.AsRectTransform().anchoredPosition = rectTransform.anchoredPosition;
                    break;
                case ItemType.EntranceItem:
                    cellItemPresenters.Add(gameManager.factory.CreateItemPresenter(itemData, transform, onGoalProgress));
                    isEntrance = true;

                    if ((itemData as EntranceItemData).CanMugEnter) {
                        isMugEntrance = true;
                    }
                    break;
                case ItemType.MugExitItem:
                    cellItemPresenters.Add(gameManager.factory.CreateItemPresenter(itemData, transform, onGoalProgress));

                    IsMugExit = true;
                    break;
                default:
                    cellItemPresenters.Add(gameManager.factory.CreateItemPresenter(itemData, transform, onGoalProgress));
                    break;
            }
        }

        ItemsHolderPresenter itemsHolderPresenter = null;
        // An empty itemsArr leaves the cell without a holder, and CurrentItemsHolderPresenter is
        // set to null below.
        if (cellConfig.itemsArr.Length > 0) {
            List<IItemData> itemsHolder = new List<IItemData>();
            for (int i = 0; i < cellConfig.itemsArr.Length; i++) {
                itemsHolder.Add(cellConfig.itemsArr[i].GetItemData());
            }
            itemsHolderPresenter = boardPresenter.CreateItemsHolderPresenter(itemsHolder, this);
        }
        CurrentItemsHolderPresenter = itemsHolderPresenter;

        BoatPresenter boatPresenter = null;
        if (cellConfig.haveBoat) {
            boatPresenter = gameManager.factory.CreateBoatPresenter(boatsParent, transform);
        }
        currentBoatPresenter = boatPresenter;

        riverTeleportExitDir = cellConfig.riverTeleportExitDir;
        riverTeleportEnterDir = cellConfig.riverTeleportEnterDir;

        // x holds the row and y the column.
        CellIndex = new Vector2Int(rowIndex, columnIndex);
        cellClicked = onClick;
        onRightClicked = onRightClick;
        this.onDrag = onDrag;

        // Links to other cells are resolved one frame later, because the target cells may not be
        // set up yet.
        StartCoroutine(SetupDelay(boardPresenter, cellConfig));

        return this;
    }

    /// <summary>
    /// Destroys only the fixed cell items' objects; the holder and the boat are not touched.
    /// </summary>
    public void DeleteAllCellItems_Editor() {
        for (int i = 0; i < cellItemPresenters.Count; i++) {
            Destroy(cellItemPresenters[i].gameObject);
        }
    }

    public void OnClick() {
        cellClicked?.Invoke(this);
    }

    /// <summary>
    /// The references are assigned one frame later, so a cell that has just handed its boat away in
    /// MoveBoat does not see them in the same frame.
    /// </summary>
    public void SetBoatAndItemsHolder(BoatPresenter boatPresenter, ItemsHolderPresenter itemsHolderPresenter) {
        StartCoroutine(SetBoatAndItemsHolderDelay(boatPresenter, itemsHolderPresenter));
    }

    /// <summary>
    /// Has no null check, so the caller must make sure this cell has a holder.
    /// </summary>
    public void ItemsHolderFallTo(CellPresenter targetCellPresenter) {
        CurrentItemsHolderPresenter.FallTo(targetCellPresenter, true);
    }

    /// <summary>
    /// Hands the boat and its holder on to the river exit cell; this cell drops both references at
    /// once, but the target receives them only a frame later.
    /// </summary>
    public void MoveBoat() {
        // Does nothing unless a river exit cell is linked and a boat is present; the holder is
        // optional.
        if (boatTargetCellPresenter && currentBoatPresenter) {
            if (riverTeleportExitDir == Dir.None) {
                currentBoatPresenter.MoveTo(boatTargetCellPosition);
                if (CurrentItemsHolderPresenter) {
                    CurrentItemsHolderPresenter.MoveTo(boatTargetCellPresenter);
                }
            }
            else {
                // With a teleport exit, the boat and holder travel to the exit point and reappear
                // at the target's entry point.
                currentBoatPresenter.MoveTo(boatTargetCellPosition, boatTargetPositionBeforeTeleport, boatStartPositionAfterTeleport);

                if (CurrentItemsHolderPresenter) {
                    CurrentItemsHolderPresenter.MoveTo(boatTargetCellPresenter, boatTargetPositionBeforeTeleport, boatStartPositionAfterTeleport);
                }
            }

            // The current references, possibly a null holder, are passed on before being cleared
            // here. The target then adopts them, overwriting whatever it holds at that moment.
            boatTargetCellPresenter.SetBoatAndItemsHolder(currentBoatPresenter, CurrentItemsHolderPresenter);
            currentBoatPresenter = null;
            CurrentItemsHolderPresenter = null;
        }
    }

    /// <summary>
    /// Takes the new holder as this cell's own, puts it at the spawn point above and lets it fall
    /// into this cell.
    /// </summary>
    public void SetAndMoveNewItemsHolder(ItemsHolderPresenter itemsHolderPresenter) {
        CurrentItemsHolderPresenter = itemsHolderPresenter;
        CurrentItemsHolderPresenter.transform.AsRectTransform().anchoredPosition = upperCellPosition;
        CurrentItemsHolderPresenter.FallTo(this, false);
    }

    /// <summary>
    /// For a holder already assigned to this cell: it is moved up to the spawn point and falls back
    /// in. Without a holder nothing happens.
    /// </summary>
    public void MovePortalItemsHolder() {
        if (CurrentItemsHolderPresenter) {
            CurrentItemsHolderPresenter.transform
                .AsRectTransform().anchoredPosition = upperCellPosition;
            CurrentItemsHolderPresenter.FallTo(this, false);
        }
    }

    /// <summary>
    /// Example: this cell at (100,0) exiting Right and a target at (0,-200) entering Left give an
    /// exit point of (132,0) and an entry point of (-32,-200). A target with no enter direction
    /// makes the entry point its centre.
    /// </summary>
    public void SetBoatTargetCellPresenter(CellPresenter boatTargetCellPresenter) {
        this.boatTargetCellPresenter = boatTargetCellPresenter;
        boatTargetCellPosition = boatTargetCellPresenter.transform.AsRectTransform().anchoredPosition;

        if (riverTeleportExitDir != Dir.None) {
            // Exit point is 32 units past this cell's edge in the exit direction.
            boatTargetPositionBeforeTeleport = rectTransform.anchoredPosition;

            switch (riverTeleportExitDir) {
                case Dir.Left: boatTargetPositionBeforeTeleport.x -= 32f; break;
                case Dir.Right: boatTargetPositionBeforeTeleport.x += 32f; break;
                case Dir.Up: boatTargetPositionBeforeTeleport.y += 32f; break;
                case Dir.Down: boatTargetPositionBeforeTeleport.y -= 32f; break;
            }

            boatStartPositionAfterTeleport = boatTargetCellPosition;

            // Entry point is 32 units outside the target cell on its entry side, as the exit
            // offsets are on the exit side.
            switch (boatTargetCellPresenter.riverTeleportEnterDir) {
                case Dir.Left: boatStartPositionAfterTeleport.x -= 32f; break;
                case Dir.Right: boatStartPositionAfterTeleport.x += 32f; break;
                case Dir.Up: boatStartPositionAfterTeleport.y += 32f; break;
                case Dir.Down: boatStartPositionAfterTeleport.y -= 32f; break;
            }
        }
    }

    /// <summary>
    /// Hits the holder first, then cell items from last to first; any stop result ends the chain,
    /// and an emptied holder frees the cell.
    /// </summary>
    public void OnImpact(ImpactType impactType, out ImpactResult result, float effectDelay = 0) {
        // Every field of the out parameter is set first so that each early return is valid. By
        // default nothing stops, is removed or explodes.
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;

        if (CurrentItemsHolderPresenter) {
            ImpactResult itemsHolderImpactResult;
            CurrentItemsHolderPresenter.OnImpact(impactType, out itemsHolderImpactResult, effectDelay);

            // An explosion is reported together with this cell as its source.
            if (itemsHolderImpactResult.explode) {
                result.explode = true;
                result.cellPresenter = this;
            }

            // The emptied holder is released before the stop check, so it is cleared even when the
            // holder ends the chain.
            if (CurrentItemsHolderPresenter.ItemsLength == 0) {
                CanItemsHolderEnter = true;
                CurrentItemsHolderPresenter.DelayDestory();
                CurrentItemsHolderPresenter = null;
            }

            if (itemsHolderImpactResult.stop) {
                return;
            }
        }

        // Walking backwards keeps indices valid while entries are removed.
        for (int i = cellItemPresenters.Count - 1; i >= 0; i--) {
            ImpactResult impactResult;
            cellItemPresenters[i].OnImpact(boardPresenter, impactType, out impactResult, effectDelay);

            // An item can be removed and also stop the chain. Removal happens first, so the stop
            // check below still sees it removed.
            if(impactResult.remove) {
                BaseItemPresenter tempItemPresenter = cellItemPresenters[i];
                cellItemPresenters.Remove(cellItemPresenters[i]);
                // The object outlives its list entry by the effect delay plus 3 seconds, so its
                // removal effect can play out.
                DelayCall(effectDelay + 3.0f, () => {
                    Destroy(tempItemPresenter.gameObject);
                });
            }

            if (impactResult.stop) {
                return;
            }
        }
    }

    /// <summary>
    /// Requires a holder. If the removal leaves it empty, the cell is freed in the same way as in
    /// OnImpact.
    /// </summary>
    public void RemoveLastItemInItemsHolder(float effectDelay) {
        CurrentItemsHolderPresenter.RemoveLastItem(effectDelay);
        if (CurrentItemsHolderPresenter.ItemsLength == 0) {
            CanItemsHolderEnter = true;
            CurrentItemsHolderPresenter.DelayDestory();
            CurrentItemsHolderPresenter = null;
        }
    }

    /// <summary>
    /// All three outputs are -1 when the cell has no holder.
    /// </summary>
    public void CheckAndGetExplosiveOffsets(out int maxOffset, out int maxTotalOffset, out int rainbowAddValueIndex) {
        maxOffset = maxTotalOffset = -1;
        rainbowAddValueIndex = -1;

        if (CurrentItemsHolderPresenter) {
            // With a holder present, all three outputs come from the holder's values instead of
            // -1.
            CurrentItemsHolderPresenter.CheckAndGetExplosiveOffsets(out maxOffset, out maxTotalOffset, out rainbowAddValueIndex);
        }
    }

    /// <summary>
    /// Checks the holder's items first and then the fixed items, and returns on the first match.
    /// </summary>
    public bool HasItemOfType(ItemType itemType) {
        if (CurrentItemsHolderPresenter) {
            for (int i = CurrentItemsHolderPresenter.ItemsLength - 1; i >= 0; i--) {
                if (CurrentItemsHolderPresenter.GetItemPresenter(i).ItemType() == itemType) {
                    return true;
                }
            }
        }

        for (int i = cellItemPresenters.Count - 1; i >= 0; i--) {
            if (cellItemPresenters[i].ItemType() == itemType) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Free only with no holder, and only on a Normal cell or on a river cell that carries a boat.
    /// </summary>
    public bool IsFreeToEnter() {
        // Example: a River cell without a boat returns false, a River_Crossable cell with a boat
        // returns true, and a Block_Crossable cell always returns false.
        return CurrentItemsHolderPresenter == null
            && CellPrimaryType != PrimaryItemType.Block_Crossable
            && (CellPrimaryType == PrimaryItemType.Normal
            || (CellPrimaryType == PrimaryItemType.River || CellPrimaryType == PrimaryItemType.River_Crossable) && currentBoatPresenter);
    }

    public bool HasMatchColorType(ItemColorType itemColorType) {
        // False when there is no holder or when the holder has no match item.
        return CurrentItemsHolderPresenter && CurrentItemsHolderPresenter.MyMatchPresenter
            && CurrentItemsHolderPresenter.MyMatchPresenter.ColorType == itemColorType;
    }

    /// <summary>
    /// True only for the two crossable types while no boat is present.
    /// </summary>
    public bool IsEmptyCrossableCell() {
        return (CellPrimaryType == PrimaryItemType.River_Crossable || CellPrimaryType == PrimaryItemType.Block_Crossable)
            && currentBoatPresenter == null;
    }

    /// <summary>
    /// Covers plain River only. A River_Crossable cell without a boat is reported by
    /// IsEmptyCrossableCell instead.
    /// </summary>
    public bool IsEmptyRiver() {
        return CellPrimaryType == PrimaryItemType.River && currentBoatPresenter == null;
    }

    /// <summary>
    /// Used to call the falls
    /// </summary>
    public bool IsItemsHolderNotFallLockedOrIsEntrance() {
        // Counts a free holder that is not fall-locked, or an entrance or portal exit whose holder
        // is absent or not fall-locked.
        return CurrentItemsHolderPresenter && !CurrentItemsHolderPresenter.FallLock
            || (isEntrance || PortalExitCell)
            && (CurrentItemsHolderPresenter == null || !CurrentItemsHolderPresenter.FallLock);
    }

    /// <summary>
    /// True only for an entrance cell that currently has no holder.
    /// </summary>
    public bool ShouldCreateItemsHolder() {
        return isEntrance && CurrentItemsHolderPresenter == null;
    }

    public bool IsMugEntrance() {
        return isMugEntrance;
    }

    /// <summary>
    /// The holder must exist, be settled and not be fall-locked.
    /// </summary>
    public bool CouldItemsHolderFall() {
        return CurrentItemsHolderPresenter
            && CurrentItemsHolderPresenter.IsFixed
            && !CurrentItemsHolderPresenter.FallLock;
    }

    /// <summary>
    /// An empty cell counts as settled.
    /// </summary>
    public bool IsItemsHolderFixed() {
        return CurrentItemsHolderPresenter == null || CurrentItemsHolderPresenter.IsFixed;
    }

    public bool IsItemsHolderRainbowMatchable() {
        return CurrentItemsHolderPresenter && CurrentItemsHolderPresenter.RainbowMatchable;
    }

    /// <summary>
    /// Null-safe, unlike ItemsHolderFallTo and ItemsHolderMoveTo_Shuffle.
    /// </summary>
    public void ItemsHolderMoveTo(CellPresenter cellPresenter) {
        if (CurrentItemsHolderPresenter) {
            CurrentItemsHolderPresenter.MoveTo(cellPresenter);
        }
    }

    /// <summary>
    /// Requires a holder and returns whatever float the holder's MoveTo_Shuffle gives back.
    /// </summary>
    public float ItemsHolderMoveTo_Shuffle(CellPresenter cellPresenter) {
        return CurrentItemsHolderPresenter.MoveTo_Shuffle(cellPresenter);
    }

    /// <summary>
    /// Null when there is no holder. The holder's own match item may also be null.
    /// </summary>
    public MatchItemPresenter GetMatchItemPresenter() {
        if (CurrentItemsHolderPresenter) {
            return CurrentItemsHolderPresenter.MyMatchPresenter;
        }

        return null;
    }

    /// <summary>
    /// Null when there is no holder; otherwise returns the holder's explosive item, which may
    /// itself be null.
    /// </summary>
    public ExplosiveItemPresenter GetExplosiveItemPresenter() {
        if (CurrentItemsHolderPresenter) {
            return CurrentItemsHolderPresenter.MyExplosivePresenter;
        }

        return null;
    }

    /// <summary>
    /// Null when there is no holder; otherwise returns the holder's rainbow item, which may itself
    /// be null.
    /// </summary>
    public RainbowItemPresenter GetRainbowItemPresenter() {
        if (CurrentItemsHolderPresenter) {
            return CurrentItemsHolderPresenter.MyRainbowPresenter;
        }

        return null;
    }

    /// <summary>
    /// An index of -1 means no link. Any other value is passed as it is to the board's
    /// GetCellPresenter.
    /// </summary>
    private IEnumerator SetupDelay(BoardPresenter boardPresenter, CellConfig cellConfig) {
        yield return null;

        if (cellConfig.riverExitIndex > -1) {
            SetBoatTargetCellPresenter(boardPresenter.GetCellPresenter(cellConfig.riverExitIndex));
        }

        if (cellConfig.portalExitIndex > -1) {
            PortalExitCell = boardPresenter.GetCellPresenter(cellConfig.portalExitIndex);
        }
    }

    /// <summary>
    /// Overwrites both references even if this cell gained a boat or holder during the waiting
    /// frame.
    /// </summary>
    private IEnumerator SetBoatAndItemsHolderDelay(BoatPresenter boatPresenter, ItemsHolderPresenter itemsHolderPresenter) {
        yield return null;
        currentBoatPresenter = boatPresenter;
        CurrentItemsHolderPresenter = itemsHolderPresenter;
    }

    /// <summary>
    /// Converts the screen point into the canvas's local space using the canvas camera, then into
    /// world space, which is the space OnDrag compares in.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData) {
        Vector2 localPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(gameManager.canvas.transform as RectTransform,
            eventData.position, gameManager.canvas.worldCamera, out localPosition);

        startDragPosition = gameManager.canvas.transform.TransformPoint(localPosition);
        isDraging = true;
    }

    /// <summary>
    /// After a swipe has fired, isDraging stays false until the next begin-drag, so further drag
    /// events return here.
    /// </summary>
    public void OnDrag(PointerEventData eventData) {
        if (!isDraging) {
            return;
        }

        Vector2 localPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(gameManager.canvas.transform as RectTransform,
            eventData.position, gameManager.canvas.worldCamera, out localPosition);
        Vector3 endDragPosition = gameManager.canvas.transform.TransformPoint(localPosition);

        // The first axis to pass 12 units fires once: 0 when moving left, 1 right, 2 down, 3 up.
        // Horizontal is tested first, so a diagonal swipe counts as horizontal.
        if (startDragPosition.x - endDragPosition.x > dragDetectValue) {
            isDraging = false;
            onDrag.Invoke(this, 0);
        }
        else if (startDragPosition.x - endDragPosition.x < -dragDetectValue) {
            isDraging = false;
            onDrag.Invoke(this, 1);
        }
        else if (startDragPosition.y - endDragPosition.y > dragDetectValue) {
            isDraging = false;
            onDrag.Invoke(this, 2);
        }
        else if (startDragPosition.y - endDragPosition.y < -dragDetectValue) {
            isDraging = false;
            onDrag.Invoke(this, 3);
        }
    }

    /// <summary>
    /// If a swipe already fired, the repeated check returns at once and no second callback is sent.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData) {
        // A short swipe can finish between drag events, so the end position is checked once more.
        OnDrag(eventData);
        isDraging = false;
    }

    /// <summary>
    /// Left presses go through the click callback and right presses through onRightClicked; other
    /// buttons are ignored. Unlike cellClicked, onRightClicked and onDrag are invoked without a
    /// null check, so Setup needs non-null ones.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Left) {
            OnClick();
        }
        else if (eventData.button == PointerEventData.InputButton.Right) {
            onRightClicked.Invoke(this);
        }
    }
}
