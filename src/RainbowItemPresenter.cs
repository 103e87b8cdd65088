/*
 * Presents a rainbow item that loops its idle Spine animation. Rainbow and DoubleRainbow hits
 * remove it through a two-stage effect, and a StatueFree hit is blocked without removing it.
 */
using System;
using Spine;
using Spine.Unity;
using UnityEngine;

public class RainbowItemPresenter : BaseItemPresenter
{
    [SerializeField] private ParticleSystem actionParticlePrefab;
    [SerializeField] private ParticleSystem destroyParticlePrefab;
    private SkeletonGraphic graphic;
    private ParticleSystem actionParticle;
    /// <summary>
    /// The idle track is kept so PlayFx can change its playback speed.
    /// </summary>
    private TrackEntry animationTrack;
    public override global::ItemType ItemType()
    {
        return global::ItemType.RainbowItem;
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
        graphic = GetComponent<SkeletonGraphic>();
        animationTrack = graphic.AnimationState.SetAnimation(0, "idle", true);
        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;

        switch (impactType)
        {
            case ImpactType.Rainbow:
                result.remove = true;
                // Only the single Rainbow hit plays audio; DoubleRainbow runs the same effect
                // silently.
                gameManager.fxPresenter.PlaySingleRainbowAudio(effectDelay);

                PlayFx(effectDelay);
                break;

            case ImpactType.DoubleRainbow:
                result.remove = true;

                PlayFx(effectDelay);
                break;

            case ImpactType.StatueFree:
                // Stopping keeps the items below this one in the holder untouched.
                result.stop = true;
                break;
        }
    }

    /// <summary>
    /// Speeds up the idle animation 8× and spawns the action particle at once. After effectDelay it
    /// restores normal speed, plays "end", stops the particle and spawns the destroy particle at
    /// the position captured at call time, 50 lower on z.
    /// </summary>
    void PlayFx(float effectDelay)
    {
        var pos = transform.position;
        pos.z -= 50;

        animationTrack.TimeScale = 8;
        actionParticle = Instantiate(actionParticlePrefab, pos, Quaternion.identity, transform);

        DelayCall(effectDelay, () =>
        {
            animationTrack.TimeScale = 1;

            graphic.AnimationState.SetAnimation(0, "end", false);
            actionParticle.Stop();

            Instantiate(destroyParticlePrefab, pos, Quaternion.identity, transform);
        });
    }
}
