/*
 * Presents a fall-locking vase that blocks every impact and is never removed. Side and explosive
 * hits step it through three levels, and the next hit drops a flower symbol and resets it.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class VaseItemPresenter : BaseItemPresenter
{
    private int level = 1;
    private SkeletonGraphic graphic;

    public override global::ItemType ItemType()
    {
        return global::ItemType.VaseItem;
    }

    public override bool IsFallLock()
    {
        return true;
    }

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {
        graphic = GetComponent<SkeletonGraphic>();
        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        // Set before the switch, so every impact type blocks the items below.
        result.stop = true;
        result.remove = result.explode = false;
        result.cellPresenter = null;

        switch (impactType)
        {
            case ImpactType.SideImpact:
            case ImpactType.Explosive:
                result.stop = true;

                DelayCall(effectDelay, () =>
                {
                    // Level 1 plays "0_1" and becomes 2, and level 2 plays "1_2" and becomes 3.
                    // Level 3 creates the flower, resets to 1 and plays "0". The level changes
                    // only inside the delayed call.
                    if (level < 3)
                    {
                        graphic.AnimationState.SetAnimation(0, (level - 1) + "_" + level, false);
                        level++;
                    }
                    else
                    {
                        boardPresenter.CreateFlowerSymbol(transform.position);
                        level = 1;
                        graphic.AnimationState.SetAnimation(0, (level - 1).ToString(), false);
                    }
                });

                break;
        }
    }
}
