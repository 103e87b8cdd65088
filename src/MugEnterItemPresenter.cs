/*
 * Presents the mug-enter item type, which needs no setup and ignores every impact: OnImpact always
 * reports no stop, removal or explosion.
 */
using System;
using UnityEngine;

public class MugEnterItemPresenter : BaseItemPresenter
{
    public override global::ItemType ItemType()
    {
        return global::ItemType.MugEnterItem;
    }

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {
        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;
    }
}
