/*
 * Finds a move to hint to the player and animates that cell after a pause. GetAvailableGuide scans
 * the grid and returns the first cell whose item could be moved usefully: an explosive itself, a
 * movable neighbour of a rainbow, or a same-colour item that would complete a line of three.
 * SetShowingGuide returns the previous hint to Idle and starts a two-second coroutine. The
 * coroutine plays a Guide animation only if no newer hint has arrived since, which a counter
 * tracks. Setup must supply the grid before either method runs.
 */
using UnityEngine;

public class GuidePresenter : MonoBehaviour
{
    /// <summary>
    /// These are the grid dimensions used for every bounds check. cellPresenters is indexed [row,
    /// column], and each slot is read without a null check.
    /// </summary>
    int BoardWidth;
    int BoardHeight;
    CellPresenter[,] cellPresenters;

    /// <summary>
    /// The cell currently showing the hint, or null when no hint is shown.
    /// </summary>
    CellPresenter lastGuideCellPresenter = null;

    /// <summary>
    /// Bumped for each new hint; a pending coroutine compares the value it captured with this one
    /// to tell whether it is stale.
    /// </summary>
    int playAnimationCounter = 0;

    public GuidePresenter Setup(int BoardWidth, int BoardHeight, CellPresenter[,] cellPresenters)
    {
        this.BoardWidth = BoardWidth;
        this.BoardHeight = BoardHeight;
        this.cellPresenters = cellPresenters;
        return this;
    }

    public void SetShowingGuide(CellPresenter cellPresenter, Dir dir = Dir.None)
    {
        // Unity's object truth test sends a null or destroyed presenter to the clearing branch.
        if (cellPresenter)
        {
            // Asking again for the same cell does nothing, so its pending timer is not restarted.
            if (cellPresenter != lastGuideCellPresenter)
            {
                if (lastGuideCellPresenter && lastGuideCellPresenter.CurrentItemsHolderPresenter)
                {
                    lastGuideCellPresenter.CurrentItemsHolderPresenter.PlayAnimatation("Idle");
                }
                lastGuideCellPresenter = cellPresenter;

                // Example: two hints in quick succession get counters 1 and 2. When the first
                // coroutine wakes, 1 no longer equals 2, so it plays nothing.
                StartCoroutine(PlayAnimationWithDelay(++playAnimationCounter, dir));
            }
        }
        else
        {
            if (lastGuideCellPresenter)
            {
                if (lastGuideCellPresenter.CurrentItemsHolderPresenter)
                {
                    lastGuideCellPresenter.CurrentItemsHolderPresenter.PlayAnimatation("Idle");
                }
                lastGuideCellPresenter = null;
            }
        }
    }

    System.Collections.IEnumerator PlayAnimationWithDelay(int playAnimationCounter, Dir dir = Dir.None)
    {
        yield return new WaitForSeconds(2f);
        // It also skips the animation if the hint was cleared during the wait.
        if (this.playAnimationCounter == playAnimationCounter && lastGuideCellPresenter)
        {
            // The animation name joins "Guide_" with the direction's enum name, such as
            // "Guide_Left".
            if (lastGuideCellPresenter.CurrentItemsHolderPresenter)
                lastGuideCellPresenter.CurrentItemsHolderPresenter.PlayAnimatation("Guide_" + dir.ToString());
            else
                Debug.LogWarning("erroooor");
        }
    }

    /// <summary>
    /// The result names the cell to move and guideDir the direction to move it in, with Dir.None
    /// for an explosive. It returns null when no move is found.
    /// </summary>
    public GuideItem GetAvailableGuide()
    {
        // Rows are scanned from the highest index down and columns left to right, so the first
        // qualifying cell in that order wins.
        for (int i = BoardHeight - 1; i >= 0; i--)
        {
            for (int j = 0; j < BoardWidth; j++)
            {
                CellPresenter currentCellPresenter = cellPresenters[i, j];
                if (currentCellPresenter.CurrentItemsHolderPresenter)
                {
                    // Movable special items are tried first. A rainbow with no usable neighbour
                    // falls through to the colour checks below.
                    if (currentCellPresenter.CurrentItemsHolderPresenter.UserMovable)
                    {
                        //explosive
                        if (currentCellPresenter.HasItemOfType(ItemType.ExplosiveItem))
                        {
                            return new GuideItem(i, j, Dir.None);
                        }
                        //rainbow
                        else if (currentCellPresenter.HasItemOfType(ItemType.RainbowItem))
                        {
                            GuideItem rainbowGuide = GetRainbowGuide(i, j);
                            if (rainbowGuide != null)
                            {
                                return rainbowGuide;
                            }
                        }
                    }

                    //regular
                    if (currentCellPresenter.CurrentItemsHolderPresenter.MyMatchPresenter && !currentCellPresenter.HasItemOfType(ItemType.WoodItem))
                    {
                        ItemColorType itemColorType = cellPresenters[i, j].CurrentItemsHolderPresenter.MyMatchPresenter.ColorType;

                        // The item pairs with its right neighbour; the search looks for a
                        // same-colour item that could slide into either end of that pair.
                        if (j < BoardWidth - 1 && cellPresenters[i, j + 1].HasMatchColorType(itemColorType) && !cellPresenters[i, j + 1].HasItemOfType(ItemType.WoodItem))
                        {
                            GuideItem horizontalGuide = CheckHorizontalGuide(i, j, itemColorType);
                            if (horizontalGuide != null)
                            {
                                return horizontalGuide;
                            }
                        }
                        // Same search for a pair formed with the cell at row i+1.
                        if (i < BoardHeight - 1 && cellPresenters[i + 1, j].HasMatchColorType(itemColorType) && !cellPresenters[i + 1, j].HasItemOfType(ItemType.WoodItem))
                        {
                            GuideItem verticalGuide = CheckVerticalGuide(i, j, itemColorType);
                            if (verticalGuide != null)
                            {
                                return verticalGuide;
                            }
                        }
                        // Gap pattern: the same colour sits two columns to the right, so a
                        // matching item moved into the middle column completes three.
                        if (j < BoardWidth - 2)
                        {
                            if (cellPresenters[i, j + 2].HasMatchColorType(itemColorType) && !cellPresenters[i, j + 2].HasItemOfType(ItemType.WoodItem))
                            {
                                GuideItem horizontalGapGuide = CheckHorizontalGapGuide(i, j, itemColorType);
                                if (horizontalGapGuide != null)
                                {
                                    return horizontalGapGuide;
                                }
                            }
                        }
                        // Same gap pattern along the column, with the match at row i+2.
                        if (i < BoardHeight - 2)
                        {
                            if (cellPresenters[i + 2, j].HasMatchColorType(itemColorType) && !cellPresenters[i + 2, j].HasItemOfType(ItemType.WoodItem))
                            {
                                GuideItem verticalGapGuide = CheckVerticalGapGuide(i, j, itemColorType);
                                if (verticalGapGuide != null)
                                {
                                    return verticalGapGuide;
                                }
                            }
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first movable, rainbow-matchable neighbour, checked in the order row-1, row+1,
    /// column-1, column+1. The direction points from that neighbour back toward the rainbow.
    /// Example: a match at (i-1, j) gets Dir.Down.
    /// </summary>
    GuideItem GetRainbowGuide(int i, int j)
    {
        if (i > 0 && CheckMatchableItemForRainbow(i - 1, j))
        {
            return new GuideItem(i - 1, j, Dir.Down);
        }
        if (i < BoardHeight - 1 && CheckMatchableItemForRainbow(i + 1, j))
        {
            return new GuideItem(i + 1, j, Dir.Up);
        }
        if (j > 0 && CheckMatchableItemForRainbow(i, j - 1))
        {
            return new GuideItem(i, j - 1, Dir.Right);
        }
        if (j < BoardWidth - 1 && CheckMatchableItemForRainbow(i, j + 1))
        {
            return new GuideItem(i, j + 1, Dir.Left);
        }

        return null;
    }

    /// <summary>
    /// All three tests must hold: an items holder exists, it is user movable, and the cell reports
    /// it can match a rainbow.
    /// </summary>
    private bool CheckMatchableItemForRainbow(int row, int column)
    {
        if (cellPresenters[row, column].CurrentItemsHolderPresenter
            && cellPresenters[row, column].CurrentItemsHolderPresenter.UserMovable
            && cellPresenters[row, column].IsItemsHolderRainbowMatchable())
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// For a same-colour pair at columns j and j+1, looks for a matching item that could move into
    /// column j+2 from above, from the right or from below. It then tries column j-1 from above,
    /// from the left or from below. The cell to be filled must itself hold a movable item. Example:
    /// for a pair at (3,1) and (3,2), a match at (2,3) yields GuideItem(2,3,Down).
    /// </summary>
    GuideItem CheckHorizontalGuide(int i, int j, ItemColorType color)
    {
        if (j < BoardWidth - 2)
        {
            // Without a movable item in the cell to be filled, no candidate on this side is tried.
            if (cellPresenters[i, j + 2].CurrentItemsHolderPresenter && cellPresenters[i, j + 2].CurrentItemsHolderPresenter.UserMovable)
            {
                if (i > 0)
                {
                    if (CheckMatchableMovableCell(i - 1, j + 2, color))
                    {
                        return new GuideItem(i - 1, j + 2, Dir.Down);
                    }
                }
                if (j < BoardWidth - 3)
                {
                    if (CheckMatchableMovableCell(i, j + 3, color))
                    {
                        return new GuideItem(i, j + 3, Dir.Left);
                    }
                }
                if (i < BoardHeight - 1)
                {
                    if (CheckMatchableMovableCell(i + 1, j + 2, color))
                    {
                        return new GuideItem(i + 1, j + 2, Dir.Up);
                    }
                }
            }
        }
        if (j > 0)
        {
            if (cellPresenters[i, j - 1].CurrentItemsHolderPresenter && cellPresenters[i, j - 1].CurrentItemsHolderPresenter.UserMovable)
            {
                if (i > 0)
                {
                    if (CheckMatchableMovableCell(i - 1, j - 1, color))
                    {
                        return new GuideItem(i - 1, j - 1, Dir.Down);
                    }
                }
                if (j > 1)
                {
                    if (CheckMatchableMovableCell(i, j - 2, color))
                    {
                        return new GuideItem(i, j - 2, Dir.Right);
                    }
                }
                if (i < BoardHeight - 1)
                {
                    if (CheckMatchableMovableCell(i + 1, j - 1, color))
                    {
                        return new GuideItem(i + 1, j - 1, Dir.Up);
                    }
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Does the same search for a pair in rows i and i+1. It first tries candidates beside row i+2
    /// or beyond it at i+3, then beside row i-1 or beyond it at i-2.
    /// </summary>
    GuideItem CheckVerticalGuide(int i, int j, ItemColorType color)
    {
        if (i < BoardHeight - 2)
        {
            if (cellPresenters[i + 2, j].CurrentItemsHolderPresenter && cellPresenters[i + 2, j].CurrentItemsHolderPresenter.UserMovable)
            {
                if (j > 0)
                {
                    if (CheckMatchableMovableCell(i + 2, j - 1, color))
                    {
                        return new GuideItem(i + 2, j - 1, Dir.Right);
                    }
                }
                if (j < BoardWidth - 1)
                {
                    if (CheckMatchableMovableCell(i + 2, j + 1, color))
                    {
                        return new GuideItem(i + 2, j + 1, Dir.Left);
                    }
                }
                if (i < BoardHeight - 3)
                {
                    if (CheckMatchableMovableCell(i + 3, j, color))
                    {
                        return new GuideItem(i + 3, j, Dir.Up);
                    }
                }
            }
        }
        // Up and Down here follow the row index: Down moves toward a higher row and Up toward a
        // lower one.
        if (i > 0)
        {
            if (cellPresenters[i - 1, j].CurrentItemsHolderPresenter && cellPresenters[i - 1, j].CurrentItemsHolderPresenter.UserMovable)
            {
                if (j > 0)
                {
                    if (CheckMatchableMovableCell(i - 1, j - 1, color))
                    {
                        return new GuideItem(i - 1, j - 1, Dir.Right);
                    }
                }
                if (j < BoardWidth - 1)
                {
                    if (CheckMatchableMovableCell(i - 1, j + 1, color))
                    {
                        return new GuideItem(i - 1, j + 1, Dir.Left);
                    }
                }
                if (i > 1)
                {
                    if (CheckMatchableMovableCell(i - 2, j, color))
                    {
                        return new GuideItem(i - 2, j, Dir.Down);
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// For matches at columns j and j+2, only a move into the middle column from row i-1 or i+1 can
    /// complete three. The middle cell must hold a movable item.
    /// </summary>
    GuideItem CheckHorizontalGapGuide(int i, int j, ItemColorType color)
    {
        if (cellPresenters[i, j + 1].CurrentItemsHolderPresenter && cellPresenters[i, j + 1].CurrentItemsHolderPresenter.UserMovable)
        {
            if (i > 0)
            {
                if (CheckMatchableMovableCell(i - 1, j + 1, color))
                {
                    return new GuideItem(i - 1, j + 1, Dir.Down);
                }
            }
            if (i < BoardHeight - 1)
            {
                if (CheckMatchableMovableCell(i + 1, j + 1, color))
                {
                    return new GuideItem(i + 1, j + 1, Dir.Up);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// For matches at rows i and i+2, only a move into the middle row from column j-1 or j+1 can
    /// complete three.
    /// </summary>
    GuideItem CheckVerticalGapGuide(int i, int j, ItemColorType color)
    {
        if (cellPresenters[i + 1, j].CurrentItemsHolderPresenter && cellPresenters[i + 1, j].CurrentItemsHolderPresenter.UserMovable)
        {
            if (j > 0)
            {
                if (CheckMatchableMovableCell(i + 1, j - 1, color))
                {
                    return new GuideItem(i + 1, j - 1, Dir.Right);
                }
            }
            if (j < BoardWidth - 1)
            {
                if (CheckMatchableMovableCell(i + 1, j + 1, color))
                {
                    return new GuideItem(i + 1, j + 1, Dir.Left);
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The candidate counts only if it has the wanted colour and its items holder is user movable.
    /// </summary>
    private bool CheckMatchableMovableCell(int row, int column, ItemColorType color)
    {
        if (cellPresenters[row, column].HasMatchColorType(color) && cellPresenters[row, column].CurrentItemsHolderPresenter.UserMovable)
        {
            return true;
        }
        return false;
    }
}

/// <summary>
/// A hint result: the coordinates of the cell to move and the direction to move it, as built by
/// GuidePresenter and its helpers.
/// </summary>
public class GuideItem
{
    public int row;
    public int column;
    public Dir guideDir;

    public GuideItem(int row, int column, Dir guideDir)
    {
        this.row = row;
        this.column = column;
        this.guideDir = guideDir;
    }
}
