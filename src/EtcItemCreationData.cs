/*
 * Per-item counters: item data from a config, the created and in-scene counts, which start at zero
 * and are changed by callers, and an InSceneMinimum and Total fixed at construction.
 */
using UnityEngine;

public class EtcItemCreationData {
    public IItemData ItemData { get; set; }
    public int ItemCreatedCount { get; set; }
    public int InSceneCount { get; set; }
    public int InSceneMinimum { get; private set; }
    public int Total { get; private set; }

    public EtcItemCreationData(BaseItemConfig itemConfig, int inSceneMinimum, int total) {
        ItemCreatedCount = InSceneCount = 0;
        ItemData = itemConfig.GetItemData();
        InSceneMinimum = inSceneMinimum;
        Total = total;
    }
}
