/*
 * Collects matches and tracks, across all their cells, the cell with the highest
 * ItemsHolderFixedTime.
 */
using PleaseUseNameSpace;
using System.Collections.Generic;
using UnityEngine;

public class ConnectedMatches {
    public CellPresenter RecentryFixedCell { get; private set; }
    public float MaxFixedTime { get; private set; }

    private List<Match> matches;

    public ConnectedMatches() {
        matches = new List<Match>();
    }

    public int MatchesLength { get; private set; }

    public void AddMatch(Match match) {
        matches.Add(match);
        MatchesLength = matches.Count;

        // cell settings
        for (int i = 0; i < match.MatchCells.Count; i++) {
            // The comparison is strict and MaxFixedTime starts at 0, so ties keep the earlier
            // cell, and cells with a time of 0 or less leave RecentryFixedCell null.
            if (match.MatchCells[i].ItemsHolderFixedTime > MaxFixedTime) {
                RecentryFixedCell = match.MatchCells[i];
                MaxFixedTime = RecentryFixedCell.ItemsHolderFixedTime;
            }
        }
    }

    /// <summary>
    /// The index must be below MatchesLength.
    /// </summary>
    public Match GetMatch(int index) {
        return matches[index];
    }
}
