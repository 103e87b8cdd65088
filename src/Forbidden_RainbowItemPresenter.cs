/*
 * An item of type Forbidden_Rainbow that needs no data and leaves every impact flag false, so
 * impacts neither stop at, remove nor explode it.
 */
using System;

public class Forbidden_RainbowItemPresenter : BaseItemPresenter
{
    public override ItemType ItemType()
    {
        return global::ItemType.Forbidden_Rainbow;
    }

    public override BaseItemPresenter Setup(IItemData itemData,  Func<GoalType, int> onGoalProgress)
    {
        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;
    }
}
