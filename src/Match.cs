using System.Collections.Generic;

/// <summary>
/// A run of three or more pieces of one colour: SeriesIndex is its row (horizontal) or column, and
/// it spans StartIndex up to EndIndex, exclusive.
/// </summary>
public class Match
{
    public bool Horizontal { get; private set; }
    public ItemColorType ColorType { get; private set; }
    public int SeriesIndex { get; private set; }
    public int StartIndex { get; private set; }
    public int EndIndex { get; private set; }
    public List<CellPresenter> MatchCells { get; private set; }

    public Match(bool horizontal, ItemColorType colorType, int seriesIndex, int startIndex, int endIndex, List<CellPresenter> matchCells)
    {
        Horizontal = horizontal;
        ColorType = colorType;
        SeriesIndex = seriesIndex;
        StartIndex = startIndex;
        EndIndex = endIndex;
        MatchCells = matchCells;
    }
}
