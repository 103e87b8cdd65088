/*
 * Places a statue on the board from its config, turning the flat cell index into row and column
 * bounds. A vertical statue spans size columns and twice size rows, and a horizontal one swaps the
 * two. The bounds feed the board's position lookup and stay readable afterwards.
 */
using System;
using UnityEngine;

public class StatuePresenter : MonoBehaviour
{
    public int Size { get; private set; }
    public bool Horizontal { get; private set; }
    public int Index { get; private set; }
    public int RowStart { get; private set; }
    public int RowEnd { get; private set; }
    public int ColumnStart { get; private set; }
    public int ColumnEnd { get; private set; }

    public StatuePresenter Setup(StatueConfig statueConfig, BoardPresenter boardPresenter)
    {
        Size = statueConfig.size;
        Horizontal = statueConfig.horizontal;
        Index = statueConfig.index;

        // With width 8, index 19 and size 1 vertical: rows 2 to 4, columns 3 to 4.
        RowStart = statueConfig.index / boardPresenter.BoardWidth;
        RowEnd = RowStart + statueConfig.size * (statueConfig.horizontal ? 1 : 2);
        ColumnStart = statueConfig.index % boardPresenter.BoardWidth;
        ColumnEnd = ColumnStart + statueConfig.size * (statueConfig.horizontal ? 2 : 1);

        var statueRectTransform = transform.AsRectTransform();
        // Multiplies the prefab's existing scale, so a size of 2 doubles it.
        statueRectTransform.localScale *= statueConfig.size;

        if (statueConfig.horizontal)
        {
            // Rotates a quarter turn about the z axis to lay the statue on its side.
            statueRectTransform.rotation = Quaternion.Euler(0,0,90);
        }
        statueRectTransform.anchoredPosition =
            boardPresenter.GetStatuePosition(RowStart, RowEnd, ColumnStart, ColumnEnd);
        return this;
    }
}
