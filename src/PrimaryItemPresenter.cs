/*
 * Presents a primary cell item whose only work is choosing its image in Setup; it never reacts to
 * an impact.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PrimaryItemPresenter : BaseItemPresenter
{
    [SerializeField] private Sprite[] imagesArr;

    public PrimaryItemType PrimaryType { get; private set; }

    public override global::ItemType ItemType()
    {
        return global::ItemType.PrimaryItem;
    }

    public override BaseItemPresenter Setup(IItemData itemConfig, Func<GoalType, int> onGoalProgress)
    {
        PrimaryType = itemConfig.As<PrimaryItemData>().PrimaryType;
        // Block and Block_Crossable get no visible image. Any other type uses the sprite at its
        // enum integer value, so value 2 shows imagesArr[2].
        if (PrimaryType == PrimaryItemType.Block || PrimaryType == PrimaryItemType.Block_Crossable)
        {
            GetComponent<Image>().enabled = false;
        }
        else
        {
            GetComponent<Image>().sprite = imagesArr[(int)PrimaryType];
        }

        return this;
    }

    public override void OnImpact(BoardPresenter boardPresenter, ImpactType impactType, out ImpactResult result, float effectDelay)
    {
        result.stop = result.remove = result.explode = false;
        result.cellPresenter = null;
    }
}
