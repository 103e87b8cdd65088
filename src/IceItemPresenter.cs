/*
 * Handles an ice piece with a level. Setup reads the level and shows the animation named by that
 * number. OnImpact handles matches, blasts, rainbow hits and hammers. It lowers the level at once,
 * flags removal when the hit lands at level 1, and after effectDelay plays the ice sound and the
 * step-down animation. A freed statue only stops the hit.
 */
using Spine.Unity;
using System;
using UnityEngine;

/// <summary>
/// Ice loses one level per hit, including from a hammer, and is removed when hit at level 1.
/// </summary>
public class IceItemPresenter : BaseItemPresenter
{
    int level;
    SkeletonGraphic graphic;

    public override ItemType ItemType()
    {
        return global::ItemType.IceItem;
    }

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {
        level = MonoEx.As<IceItemData>(itemData).Level;

        graphic = GetComponent<SkeletonGraphic>();

        graphic.AnimationState.SetAnimation(0, "" + level, false);

        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;

        Vector3 pos = transform.position;
        pos.z -= 50;
        switch (impactType)
        {
            case ImpactType.StatueFree:
                result.stop = true;
                break;

            case ImpactType.Match:
            case ImpactType.Explosive:
            case ImpactType.Rainbow:
            case ImpactType.Hammer:
                {
                    // Removal is judged before the decrement below. Example: a hit at 1 sets
                    // remove, and the level becomes 0.
                    if (level == 1)
                    {
                        result.remove = true;
                    }

                    result.stop = true;
                    var hitLevel = level;
                    DelayCall(effectDelay, () =>
                    {
                        gameManager.fxPresenter.PlayIceAudio();
                        // Plays the level of this hit. Example: a hit at 3 plays "3_2".
                        graphic.AnimationState.SetAnimation(0, hitLevel + "_" + (hitLevel - 1), false);
                    });
                    // The decrement happens now, not in the delayed call, so a second hit before
                    // the first effect plays already sees the lower level.
                    level--;
                }
                break;
        }
    }

}
