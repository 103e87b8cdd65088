/*
 * Presents a multi-level chain blocker. Its level is read from the item data on setup and picks
 * the Spine animation shown. Supported hits stop the impact, lower the level by one and report
 * removal when level 1 is struck. It reports itself as a fall lock, and its hit effects play after
 * effectDelay through DelayCall.
 */
using Spine.Unity;
using System;
using UnityEngine;

public class ChainItemPresenter : BaseItemPresenter
{
    public override ItemType ItemType()
    {
        return global::ItemType.ChainItem;
    }

    [SerializeField] ParticleSystem destroyParticlePrefab;

    int level;

    SkeletonGraphic graphic;

    public override bool IsFallLock()
    {
        return true;
    }

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {
        level = MonoEx.As<ChainItemData>(itemData).Level;

        graphic = GetComponent<SkeletonGraphic>();

        graphic.AnimationState.SetAnimation(0, "level_" + level, false);

        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        // The out parameter must be assigned on every path, so all flags start false and are
        // raised only by the cases below.
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;

        Vector3 pos = transform.position;
        // The spawn point sits 50 units lower on z than the item and is captured now, before the
        // delayed call runs.
        pos.z -= 50;
        switch (impactType)
        {
            // A StatueFree impact stops propagation without lowering the chain's level.
            case ImpactType.StatueFree:
                result.stop = true;
                break;

            case ImpactType.Match:
            case ImpactType.Explosive:
            case ImpactType.Rainbow:
            case ImpactType.Hammer:
                {
                    // Removal is judged on the level before the decrement. A chain at level 1 is
                    // removed by this hit, while higher levels only stop the impact.
                    if (level == 1)
                    {
                        result.remove = true;
                    }

                    result.stop = true;
                    // The effect is delayed, so the closure keeps the level of this hit. Example: a
                    // hit at 3 sets level to 2 and plays "level_3_to_2".
                    var hitLevel = level;
                    DelayCall(effectDelay, () =>
                    {
                        gameManager.fxPresenter.PlayChainAudio();
                        graphic.AnimationState.SetAnimation(0, "level_" + hitLevel + "_to_" + (hitLevel - 1), false);
                        Instantiate(destroyParticlePrefab, pos, Quaternion.identity, transform);
                    });
                    // The decrement happens immediately, not inside the delayed call, so a second
                    // hit arriving before the effect plays already sees the lowered level.
                    level--;
                }
                break;
        }

    }

}
