/*
 * Sets up one special piece and reacts to hits on it. Setup reads ExplosiveItemData, stores the
 * color and kind, and creates one graphic prefab as a child. OnImpact then reacts to the hit type.
 * A hit from another blast flags the piece to explode. ExplodeItself stops the hit, removes the
 * piece, sends an analytics event for its kind and schedules the particle and destroy animation
 * after effectDelay. Board code reads GetOffsets and the static GetExplosiveItemType. Setup must
 * run before OnImpact, since the graphic and the kind are only set there.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A special piece that explodes on impact. Its kind picks the graphic, the blast offsets and the
/// particle.
/// </summary>
public class ExplosiveItemPresenter : BaseItemPresenter
{
    /// <summary>
    /// Indexed by GetSpriteIndex: 0 to 3 for Rocket, Bomb, Dynamite and TNT, 4 for Rainbow, and 5
    /// onward for RocketBucket by color.
    /// </summary>
    [SerializeField] ExplosiveGraphicPresenter[] graphics;

    /// <summary>
    /// Indexed 0 to 3 by Rocket, Bomb, Dynamite and TNT in PlayEffectWithDelay; other kinds spawn
    /// no particle.
    /// </summary>
    [SerializeField] ParticleSystem[] particles;


    /// <summary>
    /// The child created in Setup; PlayEffectWithDelay calls its destroy effect.
    /// </summary>
    ExplosiveGraphicPresenter graphic;
    public ExplosiveItemType ExplosiveType { get; private set; }

    public ItemColorType ColorType { get; private set; }

    public override ItemType ItemType()
    {
        return global::ItemType.ExplosiveItem;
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
        ExplosiveItemData explosiveItemData = MonoEx.As<ExplosiveItemData>(itemData);
        // ColorType is set before GetSpriteIndex runs because the RocketBucket index is computed
        // from it.
        ColorType = explosiveItemData.ColorType;
        graphic = Instantiate(
            graphics[GetSpriteIndex(explosiveItemData.ExplosiveType)],
            transform);

        // GetSpriteIndex takes the kind as a parameter, so storing it after the Instantiate call
        // does not affect the index.
        ExplosiveType = explosiveItemData.ExplosiveType;

        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        // Every out field is set up front, so hit types not handled below return with stop, remove
        // and explode all false.
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;
        switch (impactType)
        {
            // Being hit by another blast does not remove it here; it is flagged to explode in
            // turn.
            case ImpactType.Explosive:
                {
                    result.stop = false;
                    result.explode = true;
                }
                break;

            case ImpactType.ExplodeItself:
                {
                    // Removal is reported at once, while the visual effect waits for effectDelay.
                    result.stop = result.remove = true;

                    switch (ExplosiveType)
                    {
                        case ExplosiveItemType.Rocket:
                            AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Explosion_Rocket());

                            break;
                        case ExplosiveItemType.Bomb:
                            AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Explosion_Bomb());

                            break;
                        case ExplosiveItemType.Dynamite:
                            AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Explosion_Dynamite());

                            break;
                        case ExplosiveItemType.TNT:
                            AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Explosion_Tnt());
                            break;
                    }
                    PlayEffectWithDelay(effectDelay);
                }
                break;

            case ImpactType.StatueFree:
                {
                    // A freed statue only stops here; the piece is neither removed nor exploded.
                    result.stop = true;

                }
                break;
        }
    }

    /// <summary>
    /// Returns the blast reach and a lookup index for rainbow combos; kinds not listed get reach 1
    /// and index -1.
    /// </summary>
    public void GetOffsets(out int maxOffset, out int maxTotalOffset, out int rainbowAddValueIndex)
    {
        // Rainbow, RocketBucket, RocketPack and None are not listed, so they take the default
        // branch. The indexes 0 to 3 follow the same kind order as GetSpriteIndex.
        switch (ExplosiveType)
        {
            case ExplosiveItemType.Rocket:
                rainbowAddValueIndex = 0;
                maxOffset = 1;
                maxTotalOffset = 1;
                break;
            case ExplosiveItemType.Bomb:
                rainbowAddValueIndex = 1;
                maxOffset = 2;
                maxTotalOffset = 3;
                break;
            case ExplosiveItemType.Dynamite:
                rainbowAddValueIndex = 2;
                maxOffset = 3;
                maxTotalOffset = 4;
                break;
            case ExplosiveItemType.TNT:
                rainbowAddValueIndex = 3;
                maxOffset = 4;
                maxTotalOffset = 5;
                break;
            default:
                maxOffset = maxTotalOffset = 1;
                rainbowAddValueIndex = -1;
                break;
        }
    }

    /// <summary>
    /// Picks the reward from the counts of 3, 4 and 5+ matches made in one move. Example: one
    /// 4-match gives Rocket, two 3-matches give Bomb, a 3-match and a 4-match give Dynamite, and
    /// any other combination that passes the first test gives TNT. A single 3-match gives None.
    /// </summary>
    public static ExplosiveItemType GetExplosiveItemType(int matchesThree, int matchesFour, int matchesFiveOrMore)
    {
        if (matchesThree > 1 || matchesFour > 0 || matchesFiveOrMore > 0)
        {
            if (matchesThree == 0 && matchesFour == 1 && matchesFiveOrMore == 0)
            {
                return ExplosiveItemType.Rocket;
            }
            else if ((matchesThree == 0 && matchesFour == 0 && matchesFiveOrMore >= 1) || (matchesThree >= 2 && matchesFour == 0 && matchesFiveOrMore == 0))
            {
                // A lone 5+ match also gives Bomb, for example (0, 0, 1). A 5+ match mixed with a
                // 3-match, for example (1, 0, 1), fails every test here and falls to TNT.
                return ExplosiveItemType.Bomb;
            }
            else if (matchesThree >= 1 && matchesFour == 1 && matchesFiveOrMore == 0)
            {
                return ExplosiveItemType.Dynamite;
            }
            else
            {
                return ExplosiveItemType.TNT;
            }
        }
        // Reached for no matches at all, or for a single 3-match such as (1, 0, 0), because the
        // first test needs more than one 3-match or any larger match.
        return ExplosiveItemType.None;
    }

    int GetSpriteIndex(ExplosiveItemType explosiveItemType)
    {
        // The value starts at 0, so RocketPack and unknown kinds log an error and still return 0,
        // the Rocket graphic.
        int spriteIndex = 0;

        switch (explosiveItemType)
        {
            case ExplosiveItemType.Rocket:
                spriteIndex = 0;
                break;

            case ExplosiveItemType.Bomb:
                spriteIndex = 1;
                break;

            case ExplosiveItemType.Dynamite:
                spriteIndex = 2;
                break;

            case ExplosiveItemType.TNT:
                spriteIndex = 3;
                break;

            case ExplosiveItemType.Rainbow:
                spriteIndex = 4;
                break;

            case ExplosiveItemType.RocketBucket:
                // RocketBucket graphics start at index 5 and follow the color; this assumes the
                // first real color has enum value 1.
                spriteIndex = 5 + (int)ColorType - 1;
                // Example: a color with enum value 3 gives 5 + 3 - 1 = 7.
                break;

            case ExplosiveItemType.RocketPack:
                Debug.LogError("please add this!");
                break;

            default:
                Debug.LogError("please add this!");
                break;
        }

        return spriteIndex;
    }

    void PlayEffectWithDelay(float effectDelay)
    {
        // The position is read inside the delayed call, so the particle appears where the piece is
        // when the effect fires, not where it was when scheduled.
        DelayCall(effectDelay, () =>
        {
            Vector3 pos = transform.position;
            pos.z -= 50;
            // The value -1 means no particle. Rainbow and unlisted kinds skip the spawn below but
            // still play the graphic's destroy effect.
            int particleIndex = -1;
            switch (ExplosiveType)
            {
                case ExplosiveItemType.Rocket:
                    particleIndex = 0;
                    break;
                case ExplosiveItemType.Bomb:
                    particleIndex = 1;
                    // Bomb instantiates its particle here and again below, so it spawns two.
                    Instantiate(particles[1], pos, Quaternion.identity, transform);
                    break;
                case ExplosiveItemType.Dynamite:
                    particleIndex = 2;
                    break;
                case ExplosiveItemType.TNT:
                    particleIndex = 3;
                    break;
                case ExplosiveItemType.Rainbow:
                    break;
                default:
                    break;
            }

            if (particleIndex >= 0)
                Instantiate(particles[particleIndex], pos, Quaternion.identity, transform);
            graphic.PlayDestroyEffect();
        });
    }

}
