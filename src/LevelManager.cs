using SeganX;
using UnityEngine;

/// <summary>
/// Keeps the level's moves: one is spent per move, and extra-move pieces add theirs, shown when
/// their symbol reaches the move counter.
/// </summary>
public class LevelManager : Base
{
    [SerializeField] private LocalText movesText;
    [SerializeField] private GoalCarrier carrierPrefab;
    [SerializeField] private GameObject extraMoveSymbolPrefab;

    public int Moves { get; private set; }

    public void Setup(int moves)
    {
        Moves = moves;
        UpdateGui();
    }

    public void UseMove()
    {
        Moves--;
        UpdateGui();
    }

    public void CreateExtraMoveEffect(int moveCount, Vector3 position)
    {
        Moves += moveCount;
        var target = (Vector2)movesText.transform.position - (Vector2)transform.position;
        Instantiate(carrierPrefab, position, Quaternion.identity, transform)
            .Setup(extraMoveSymbolPrefab, target, 700, 0, 1, UpdateGui);
    }

    private void UpdateGui()
    {
        movesText.SetText(Moves.ToString());
    }
}
