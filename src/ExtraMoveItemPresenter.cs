/*
 * Presents a user-movable pickup that carries a move count and shows it as text. A Match or
 * Explosive impact stops and removes it. After effectDelay, it asks the level manager to create an
 * extra-move effect at its position, then hides itself.
 */
using System;
using SeganX;
using UnityEngine;

public class ExtraMoveItemPresenter : BaseItemPresenter
{
    public override ItemType ItemType()
    {
        return global::ItemType.ExtraMoveItem;
    }

    public override bool IsUserMovable()
    {
        return true;
    }

    [SerializeField] GoalCarrier goalCarrierPrefab;

    [SerializeField] GameObject effectParticleGameObject;


    [SerializeField] LocalText moveCountText;

    int moveCount;

    public override BaseItemPresenter Setup(IItemData itemData, Func<GoalType, int> onGoalProgress)
    {
        moveCount = MonoEx.As<ExtraMoveItemData>(itemData).MoveCount;
        moveCountText.SetText(moveCount.ToString());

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
                {
                    // Only Match and Explosive collect it; every other impact type leaves all
                    // flags false.
                    result.stop = result.remove = true;
                    DelayCall(effectDelay, () =>
                     {
                         gameManager.state_Game.levelManager.CreateExtraMoveEffect(moveCount, transform.position);
                         // The object is deactivated, not destroyed, after the effect call has
                         // read its position.
                         gameObject.SetActive(false);
                     });
                }
                break;
        }
        result.cellPresenter = null;
    }


}
