/*
 * Shows a border image rotated in quarter turns. When raycasts are enabled, a left click cycles
 * the sprite and a right click rotates it, and each change is reported through onEditSprite. Setup
 * must run before any click, because the image and the callback are assigned there.
 */
using PleaseUseNameSpace;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BorderPresenter : Base, IPointerClickHandler {
    [SerializeField]
    private Sprite[] sprites;

    private Image image;
    private int spriteIndex;
    private int dirIndex;
    /// <summary>
    /// Static, so every border shares the last direction chosen with a right click.
    /// </summary>
    private static int lastDir = 0;

    private Action<int, int> onEditSprite;

    public BorderPresenter Setup(int spriteIndex, int dirIndex, bool enableRaycastTarget, Action<int, int> onEditSprite) {
        this.spriteIndex = spriteIndex;
        this.dirIndex = dirIndex;
        image = GetComponent<Image>();

        // Uses the non-short-circuit OR; index 0 hides the image unless it is editable, so an
        // empty border stays clickable.
        if (spriteIndex > 0 | enableRaycastTarget) {
            image.sprite = sprites[spriteIndex];
        }
        else {
            image.enabled = false;
        }

        // Each direction step turns the image 90 degrees about z, so index 3 gives 270 degrees.
        rectTransform.rotation = Quaternion.Euler(0f, 0f, dirIndex * 90);

        if (enableRaycastTarget) {
            image.raycastTarget = true;
        }

        this.onEditSprite = onEditSprite;

        return this;
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Left) {
            // Wraps around: with three sprites, index 2 goes to 0.
            spriteIndex = (spriteIndex + 1) % sprites.Length;

            // On entering sprite 1, the border takes the shared last direction.
            if (spriteIndex == 1) {
                dirIndex = lastDir;
                rectTransform.rotation = Quaternion.Euler(0f, 0f, dirIndex * 90);
            }

            image.sprite = sprites[spriteIndex];
            onEditSprite(spriteIndex, dirIndex);

        }
        else if (eventData.button == PointerEventData.InputButton.Right) {
            dirIndex = (dirIndex + 1) % 4;
            rectTransform.rotation = Quaternion.Euler(0f, 0f, dirIndex * 90);
            onEditSprite(spriteIndex, dirIndex);
            lastDir = dirIndex;
        }
    }
}
