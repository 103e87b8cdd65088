/*
 * Presents a colored match item. Setup picks the Spine graphic prefab and the goal type from the
 * data's color. OnImpact reports removal for match, explosive, statue-free and rainbow hits and
 * hands the visuals to Remove. Remove counts the goal at once, then after effectDelay either sends
 * the object off as a goal carrier or plays its explosion with a particle.
 */
using System;
using Spine.Unity;
using UnityEngine;

public class MatchItemPresenter : BaseItemPresenter
{
    [SerializeField] private ParticleSystem destroyParticle;
    [SerializeField] private ParticleSystem rainbowDestroyParticle;
    [SerializeField] private SkeletonGraphic[] graphics;
    private SkeletonGraphic graphic;
    private GoalType goalType;
    private Func<GoalType, int> onGoalProgress;
    private Vector3 particlePosition;

    public override global::ItemType ItemType()
    {
        return global::ItemType.MatchItem;
    }

    public ItemColorType ColorType { get; private set; }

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
        rectTransform.localPosition = Vector3.zero;

        ColorType = itemData.As<MatchItemData>().ColorType;

        // Indexed by the color's integer value minus one, so value 1 uses graphics[0]; the graphic
        // is spawned as a child at this item's position.
        graphic = Instantiate(graphics[((int)ColorType) - 1], transform.position, Quaternion.identity, transform);

        switch (ColorType)
        {
            case ItemColorType.Blue:
                goalType = GoalType.BlueMatchItem;
                break;
            case ItemColorType.Green:
                goalType = GoalType.GreenMatchItem;
                break;
            case ItemColorType.Pink:
                goalType = GoalType.PinkMatchItem;
                break;
            case ItemColorType.Purple:
                goalType = GoalType.PurpleMatchItem;
                break;
            case ItemColorType.Red:
                goalType = GoalType.RedMatchItem;
                break;
            case ItemColorType.Yellow:
                goalType = GoalType.YellowMatchItem;
                break;
            // None leaves goalType at its default.
            case ItemColorType.None:
                break;
        }

        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;

        // Any other impact returns all false, so the holder keeps this item.
        switch (impactType)
        {
            case ImpactType.Match:
            case ImpactType.Explosive:
            case ImpactType.StatueFree:
                result.remove = true;

               Remove(effectDelay,destroyParticle);
                break;
            case ImpactType.Rainbow:
                result.remove = true;

                Remove(effectDelay, rainbowDestroyParticle);
                break;
        }
    }

    private void Remove(float effectDelay, ParticleSystem particleSystemPrefab)
    {
        // A negative index selects the explosion branch below.
        var goalIndex = -1;

        if (onGoalProgress != null)
        {
            goalIndex = onGoalProgress(goalType);
        }

        // The goal is counted at impact time, while the visuals wait for effectDelay.
        DelayCall(effectDelay, () =>
        {
            if (goalIndex >= 0)
            {
                gameManager.state_Game.goalCarrierManager.CreateCarrier(gameObject, goalIndex, 700f, 0f, 1f);
                // The object is hidden rather than destroyed; the holder's RemoveItem destroys it
                // later.
                gameObject.SetActive(false);
            }
            else
            {
                graphic.AnimationState.SetAnimation(0, "explosion", false);
                var cashedPosition = transform.position;
                // The particle is offset by -50 on world z before being spawned as a child.
                cashedPosition.z -= 50;
                Instantiate(particleSystemPrefab, cashedPosition, Quaternion.identity, transform);
            }
        });
    }
}
