/*
 * Presents the horizontal wall item type, which needs no setup and ignores every impact: OnImpact
 * always reports no stop, removal or explosion.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Wall_HorizontalItemPresenter : BaseItemPresenter
{
    public override global::ItemType ItemType()
    {
        return global::ItemType.Wall_HorizontalIem;
    }

    public override BaseItemPresenter Setup(IItemData itemConfig, Func<GoalType, int> onGoalProgress)
    {
        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;
    }
}
