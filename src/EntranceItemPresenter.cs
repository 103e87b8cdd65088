/*
 * An entrance item that needs no data and ignores every impact: OnImpact clears all result flags,
 * so it is never stopped, removed or exploded.
 */
using System;

public class EntranceItemPresenter : BaseItemPresenter
{
    public override ItemType ItemType()
    {
        return global::ItemType.EntranceItem;
    }

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {

        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;
        return;
    }
}
