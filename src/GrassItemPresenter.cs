/*
 * Presents a layered grass item whose level, read from its data, names the Spine animation shown.
 * Match, Explosive and Rainbow hits stop the impact and remove it at level 1. After effectDelay
 * they play the transition from the hit level to the one below.
 */
using Spine.Unity;
using System;

public class GrassItemPresenter : BaseItemPresenter
{
    SkeletonGraphic graphic;

    int level;

    public override ItemType ItemType()
    {
        return global::ItemType.GrassItem;
    }

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {
        graphic = GetComponent<SkeletonGraphic>();
        level = MonoEx.As<GrassItemData>(itemData).Level;

        graphic.AnimationState.SetAnimation(0, level.ToString(), false);
        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;
        switch (impactType)
        {
            case ImpactType.Match:
            case ImpactType.Explosive:
            case ImpactType.Rainbow:
                {

                    // Removal is judged before the decrement, so only a hit at level 1 removes the
                    // item.
                    if (level == 1)
                    {
                        result.remove = true;
                    }

                    result.stop = true;
                    var hitLevel = level;
                    DelayCall(effectDelay, () =>
                    {
                        // Plays the level of this hit, so a hit at 2 plays "2_1".
                        graphic.AnimationState.SetAnimation(0, hitLevel + "_" + (hitLevel - 1), false);
                    });

                    // The level drops immediately, so a later hit sees the new level even before
                    // the animation plays.
                    level--;
                }
                break;
        }

    }
}
