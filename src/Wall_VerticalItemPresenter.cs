/*
 * Presents the vertical wall item type, which needs no setup and ignores every impact: OnImpact
 * always reports no stop, removal or explosion.
 */
using System;

public class Wall_VerticalItemPresenter : BaseItemPresenter
{
    public override global::ItemType ItemType()
    {
        return global::ItemType.Wall_VerticalItem;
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
