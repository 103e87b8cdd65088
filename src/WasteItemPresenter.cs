/*
 * Presents a movable waste item that counts toward the WasteItem goal. Side, explosive,
 * statue-free, hammer and rainbow hits remove it and stop the impact, and other types leave it
 * untouched. Both branches count the goal at impact time and delay the audio and visuals by
 * effectDelay. With no goal slot, the rainbow branch also spawns a particle on top of the
 * explosion.
 */
using System;
using Spine.Unity;
using UnityEngine;

public class WasteItemPresenter : BaseItemPresenter
{
    [SerializeField] private ParticleSystem rainbowDestroyParticle;

    private Func<GoalType, int> onGoalProgress;
    private SkeletonGraphic graphic;

    public override global::ItemType ItemType()
    {
        return global::ItemType.WasteItem;
    }

    public override bool IsUserMovable()
    {
        return true;
    }

    public override bool IsRainbowMatchable()
    {
        return true;
    }

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {
        this.onGoalProgress = onGoalProgress;

        graphic = GetComponent<SkeletonGraphic>();
        // The idle animation plays once, not looped.
        graphic.AnimationState.SetAnimation(0, "idle", false);

        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        // Stays -1 when there is no callback, which leads to the explosion branch.
        var goalIndex = -1;
        switch (impactType)
        {
            case ImpactType.SideImpact:
            case ImpactType.Explosive:
            case ImpactType.StatueFree:
            case ImpactType.Hammer:
                if (onGoalProgress != null)
                {
                    goalIndex = onGoalProgress(GoalType.WasteItem);
                }

                // Stopping means the items below in the holder are not hit.
                result.remove = result.stop = true;
                
                DelayCall(effectDelay, () =>
                {
                    gameManager.fxPresenter.PlayWasteItemAudio();
                    if (goalIndex >= 0)
                    {
                        gameManager.state_Game.goalCarrierManager.CreateCarrier(gameObject, goalIndex, 700f, 0f, 1f);
                        // Hidden rather than destroyed; the holder destroys it later.
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        graphic.AnimationState.SetAnimation(0, "explosion", false);
                    }
                });
                
                break;
            case ImpactType.Rainbow:
                if (onGoalProgress != null)
                {
                    goalIndex = onGoalProgress(GoalType.WasteItem);
                }

                result.remove = result.stop = true;
                
                DelayCall(effectDelay, () =>
                {
                    gameManager.fxPresenter.PlayWasteItemAudio();
                    if (goalIndex >= 0)
                    {
                        gameManager.state_Game.goalCarrierManager.CreateCarrier(gameObject, goalIndex, 700f, 0f, 1f);
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        graphic.AnimationState.SetAnimation(0, "explosion", false);
                        var cashedPosition = transform.position;
                        cashedPosition.z -= 50;
                        // The particle is offset by -50 on world z and parented to this item.
                        Instantiate(rainbowDestroyParticle, cashedPosition, Quaternion.identity, transform);
                    }
                });
                
                break;
        }
        
        // Assigned after the switch, which the out parameter requires before returning.
        result.cellPresenter = null;
    }
}
