/*
 * Presents a fall-locking rock item with a level. Side and explosive hits always block the impact;
 * the rock is reported removed when a hit finds it at level 1.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class RockItemPresenter : BaseItemPresenter
{
    private int level;

    private SkeletonGraphic graphic;

    public override global::ItemType ItemType()
    {
        return global::ItemType.RockItem;
    }

    public override bool IsFallLock()
    {
        return true;
    }

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {
        level = itemData.As<RockItemData>().Level;

        graphic = GetComponent<SkeletonGraphic>();
        // The idle frame uses 3 minus the level, so level 3 shows "level_0" and level 1 shows
        // "level_2".
        graphic.AnimationState.SetAnimation(0, "level_" + (3 - level), false);

        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;

        switch (impactType)
        {
            case ImpactType.SideImpact:
                result.stop = true;

                // Side hits change nothing at levels above 1; they only stop the impact.
                if (level == 1)
                {
                    level--;

                    // The closure reads the field when it runs, after the decrement, so level 0
                    // plays "level_2_to_3".
                    DelayCall(effectDelay, () =>
                    {
                        gameManager.fxPresenter.PlayRockBreakAudio();
                        graphic.AnimationState.SetAnimation(0, "level_" + (2 - level) + "_to_" + (3 - level), false);
                    });

                    result.remove = true;
                }
                break;
            case ImpactType.Explosive:
                // Unlike side hits, explosive hits drop a level at every level.
                result.stop = true;

                if (level == 1)
                {
                    result.remove = true;
                }

                // Decremented before the delayed call, which keeps the new level of this hit: 2 -> 1
                // plays "level_1_to_2".
                level--;

                var newLevel = level;
                DelayCall(effectDelay, () =>
                {
                    gameManager.fxPresenter.PlayRockBreakAudio();
                    graphic.AnimationState.SetAnimation(0, "level_" + (2 - newLevel) + "_to_" + (3 - newLevel), false);
                });

                break;
        }
    }
}
