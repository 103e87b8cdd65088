/*
 * Presents a fall-locking, colored wood item with a level. Side and explosive hits remove one
 * level and report removal at level 1, and StatueFree hits are blocked without damage.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class WoodItemPresenter : BaseItemPresenter
{
    private int level;
    private SkeletonGraphic graphic;

    public ItemColorType ColorType { get; private set; }

    public override global::ItemType ItemType()
    {
        return global::ItemType.WoodItem;
    }

    public override bool IsFallLock()
    {
        return true;
    }

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {
        level = itemData.As<WoodItemData>().Level;
        ColorType = itemData.As<WoodItemData>().ColorType;
        graphic = GetComponent<SkeletonGraphic>();
        // The frame name uses the level directly, so level 2 shows "level_2".
        graphic.AnimationState.SetAnimation(0, "level_"+level, false);
        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;

        switch (impactType)
        {
            case ImpactType.SideImpact:
            case ImpactType.Explosive:
                if (level == 1)
                {
                    result.remove = true;
                }

                result.stop = true;

                // Captured before the decrement below, so the delayed animation uses the level
                // this hit found.
                var hitLevel = level;
                DelayCall(effectDelay, () =>
                {
                    gameManager.fxPresenter.PlayWoodBreakAudio();
                    // Plays the level of this hit, so a hit at 2 plays "level_2_to_1".
                    graphic.AnimationState.SetAnimation(0, "level_" + hitLevel + "_to_" + (hitLevel - 1), false);
                });

                // Decremented after scheduling; a level 1 hit drops to 0 while reporting removal.
                level--;
                break;

            case ImpactType.StatueFree:
                result.stop = true;
                break;
        }
    }
}
