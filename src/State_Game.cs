using System;
using SeganX;
using UnityEngine;

/// <summary>
/// The level screen: the board, the goal counters, the moves, and the carriers that fly collected
/// pieces to their goal. The level is won when every goal is gained and lost when no move is left,
/// both checked when a move has settled.
/// </summary>
public class State_Game : GameState
{
    public GoalCarrierManager goalCarrierManager;
    public LevelManager levelManager;

    /// <summary>
    /// Called once when the level ends, with true when it was won.
    /// </summary>
    public Action<bool> onLevelEnd;

    [SerializeField] private BoardPresenter boardPresenter;
    [SerializeField] private RainbowMakerPresenter rainbowMakerPresenter;
    [SerializeField] private GoalCounter[] goalCounters;

    public LevelConfig Level { get; private set; }
    public bool IsOver { get; private set; }

    public BoardPresenter BoardPresenter
    {
        get { return boardPresenter; }
    }

    /// <summary>
    /// Starts the level: one goal counter per goal (the rest hidden), the moves, the rainbow meter
    /// and the board. levelIndex picks the level's tutorial steps.
    /// </summary>
    public State_Game Setup(LevelConfig level, int levelIndex)
    {
        Level = level;
        IsOver = false;
        level.boardConfig.levelConfig = level;

        var goalPositions = new Vector2[level.goals.Count];
        for (int i = 0; i < goalCounters.Length; i++)
        {
            goalCounters[i].gameObject.SetActive(i < level.goals.Count);
            if (i < level.goals.Count)
            {
                goalCounters[i].Setup(level.goals[i].goalType, level.goals[i].count);
                goalCounters[i].ResetMe();
                goalPositions[i] = (Vector2)goalCounters[i].transform.position - (Vector2)goalCarrierManager.transform.position;
            }
        }

        goalCarrierManager.Setup(goalPositions, goalIndex => goalCounters[goalIndex].ReduceRemainCountGui());
        levelManager.Setup(level.moves);
        rainbowMakerPresenter.Setup();
        boardPresenter.Setup(levelIndex, level.boardConfig, rainbowMakerPresenter, OnGoalProgress, levelManager.UseMove, OnMoveDone);
        return this;
    }

    /// <summary>
    /// Hands the collected piece to the first goal that takes it and returns that goal's index, or
    /// -1 when no goal takes it.
    /// </summary>
    private int OnGoalProgress(GoalType goalType)
    {
        for (int i = 0; i < Level.goals.Count; i++)
        {
            if (goalCounters[i].OnGoalProgress(goalType))
            {
                return i;
            }
        }

        return -1;
    }

    private void OnMoveDone()
    {
        if (IsOver)
        {
            return;
        }

        var allGoalsGained = true;
        for (int i = 0; i < Level.goals.Count; i++)
        {
            if (!goalCounters[i].IsGoalGained)
            {
                allGoalsGained = false;
            }
        }

        if (allGoalsGained)
        {
            EndLevel(true);
        }
        else if (levelManager.Moves <= 0)
        {
            EndLevel(false);
        }
    }

    private void EndLevel(bool won)
    {
        IsOver = true;
        Debug.Log(won ? "level won" : "level lost: no move left");
        // Confirming the result closes the level.
        Base.gameManager.OpenPopup<Popup_ConfirmBox>().Setup(won ? "Level complete!" : "Out of moves!", "OK",
            () => Base.gameManager.CloseState());
        onLevelEnd?.Invoke(won);
    }
}
