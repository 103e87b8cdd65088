/*
 * Presents a movable mug item that counts toward the Mug goal and leaves the holder only on a
 * MugOut impact.
 */
using System;
using UnityEngine;

public class MugItemPresenter : BaseItemPresenter
{
    private Func<GoalType, int> onGoalProgress;
    private GoalType goalType;

    public override global::ItemType ItemType()
    {
        return global::ItemType.MugItem;
    }

    public override bool IsUserMovable()
    {
        return true;
    }

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {
        this.onGoalProgress = onGoalProgress;

        goalType = GoalType.Mug;

        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;

        // Every other impact returns all false. On MugOut, the goal is counted and removal
        // reported at once. After effectDelay, a non-negative index sends a carrier and hides the
        // object; a negative index shows nothing here.
        if (impactType == ImpactType.MugOut)
        {
            var goalIndex = -1;

            if (onGoalProgress != null)
            {
                goalIndex = onGoalProgress(goalType);
            }

            result.remove = true;

            DelayCall(effectDelay, () =>
            {
                if (goalIndex >= 0)
                {
                    gameManager.state_Game.goalCarrierManager.CreateCarrier(gameObject, goalIndex, 700f, 0f, 0.5f);
                    gameObject.SetActive(false);
                }
            });
        }
    }
}
