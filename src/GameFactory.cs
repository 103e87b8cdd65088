/*
 * Creates presenters by cloning the prefabs held in its serialized Prefabs group under a given
 * parent, then calling each clone's Setup with its data. Boat, item and border presenters each
 * have their own method, and nothing is shared between calls.
 */
using System;
using System.Collections.Generic;
using Match3.Game.Gameplay.Core;
using UnityEngine;

public class GameFactory : MonoBehaviour
{
    [Serializable]
    public class Materials
    {
    }

    [Serializable]
    public class Prefabs
    {
        public ItemsHolderPresenter itemsHolderPresenterPrefab;
        public BoatPresenter boatPresenterPrefab;
        public BorderPresenter[] borderPresenterPrefabs;
        public List<BaseItemPresenter> itemPresenters;
    }

    public Materials materials;
    public Prefabs prefabs;

    public BoatPresenter CreateBoatPresenter(Transform boatsParent, Transform cellTransform)
    {
        return prefabs.boatPresenterPrefab.Clone<BoatPresenter>(boatsParent, false).Setup(cellTransform);
    }

    public BaseItemPresenter CreateItemPresenter(IItemData itemData, Transform parent, Func<GoalType, int> onGoalProgress)
    {
        // Looks up the prefab whose item type matches the item data.
        var itemPrefab = prefabs.itemPresenters.Find(x => x.ItemType() == itemData.GetItemType());
        // With no matching prefab, the first entry is cloned instead and its Setup is skipped, so
        // itemPresenters must not be empty.
        if(itemPrefab == null)
        {
            return prefabs.itemPresenters[0].Clone<BaseItemPresenter>(parent, false);
        }

        // The goal-progress callback is passed into the presenter's Setup along with the item
        // data.
        return itemPrefab.Clone<BaseItemPresenter>(parent, false).Setup(itemData, onGoalProgress);
    }

    public BorderPresenter CreateBorderPresenter(int borderType, int spriteIndex, int dirIndex, Transform parent,
        bool enableRaycastTarget, Action<int, int> onEditSprite)
    {
        // borderType indexes the prefab array directly, so it must be between 0 and the array
        // length minus one.
        var prefab = prefabs.borderPresenterPrefabs[borderType];
        return prefab.Clone<BorderPresenter>(parent, false).Setup(spriteIndex, dirIndex, enableRaycastTarget, onEditSprite);
    }
}
