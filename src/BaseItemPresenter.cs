/*
 * Defines the contract every board item presenter fills: report its item type, initialise from
 * item data, react to impacts, and answer three capability queries that default to false.
 */
using System;
using UnityEngine;

public abstract class BaseItemPresenter : Base
{
    public abstract ItemType ItemType();

    public abstract BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress);

    public abstract void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay);

    public virtual bool IsFallLock()
    {
        return false;
    }

    public virtual bool IsUserMovable()
    {
        return false;
    }

    public virtual bool IsRainbowMatchable()
    {
        return false;
    }


}
