/*
 * Moves a UI element in anchored space at a constant speed toward a cell position and snaps it
 * there once a deadline passes, optionally as two legs joined by a jump. Awake caches the
 * RectTransform, which Setup needs to place the element on a cell. MoveTo stores the target, the
 * unit direction and the deadline, and Update advances the element each frame. The teleport
 * overload starts the first leg, then a coroutine moves the element to a new start and retargets
 * it; stopTime is not reset, so both legs share the first deadline.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoatPresenter : MonoBehaviour {
    private bool moving;
    private Vector2 targetPos;
    private Vector2 moveDir;
    private float stopTime;

    private RectTransform rectTransform;

    public BoatPresenter Setup(Transform cellTransform) {
        rectTransform.anchoredPosition = cellTransform.AsRectTransform().anchoredPosition;
        return this;
    }

    public void MoveTo(Vector3 targetCellPos) {
        moving = true;
        targetPos = targetCellPos;
        moveDir = (targetPos - rectTransform.anchoredPosition).normalized;
        // The deadline comes from a fixed duration, not from the distance, so a long move can be
        // cut short by the snap in Update.
        stopTime = Time.time + BoardPresenter.Boat_Swap_MoveDuration;
    }

    public void MoveTo(Vector3 targetCellPos, Vector3 targetPositionBeforeTeleport, Vector3 startPositionAfterTeleport) {
        MoveTo(targetPositionBeforeTeleport);
        StartCoroutine(TeleportMove(targetCellPos, startPositionAfterTeleport));
    }

    private void Awake() {
        rectTransform = transform.AsRectTransform();
    }

    private void Update() {
        if (moving) {
            // Snaps once the next frame would pass the deadline, so the last step never overshoots
            // the target.
            if (Time.time + Time.deltaTime > stopTime) {
                rectTransform.anchoredPosition = targetPos;
                moving = false;
            }
            else {
                rectTransform.anchoredPosition += moveDir * BoardPresenter.BoatOrSwapSpeed * Time.deltaTime;
            }
        }
    }

    private IEnumerator TeleportMove(Vector2 targetCellPosition, Vector2 startPositionAfterTeleport) {
        yield return new WaitForSeconds(0.1f);
        // Carries the leftover offset across the jump: target (100,0), current (80,0) gives offset
        // (-20,0), and a new start of (0,0) places the element at (-20,0).
        rectTransform.anchoredPosition = startPositionAfterTeleport + (rectTransform.anchoredPosition - targetPos);
        targetPos = targetCellPosition;

        moveDir = targetPos - rectTransform.anchoredPosition;
        moveDir = moveDir.normalized;
    }
}
