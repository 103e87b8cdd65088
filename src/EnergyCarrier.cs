/*
 * Waits 0.5 s, then moves the object in anchored space toward a target at 600 units per second,
 * stops its particles, calls onFinish 0.1 s later, and destroys itself after a further 2 s. Update
 * is switched off during the first delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnergyCarrier : Base {
    private ParticleSystem myParticleSystem;
    private System.Action onFinish;
    private Vector3 targetPosition;
    private float moveSpeed;
    private RectTransform cloneRectTransform;

    public void Setup(Vector2 targetPosition, System.Action onFinish = null) {
        myParticleSystem = GetComponent<ParticleSystem>();
        this.onFinish = onFinish;
        this.targetPosition = targetPosition;
        moveSpeed = 600;

        // Travel time for a constant speed: a distance of 300 takes 0.5 s.
        float duration = Vector3.Distance(rectTransform.anchoredPosition, targetPosition) / moveSpeed;

        enabled = false;
        DelayCall(0.5f, () => {
            enabled = true;
            StartCoroutine(FinishMovement(duration));
        });
    }

    private void Update() {
        rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, targetPosition, moveSpeed * Time.deltaTime);
    }

    private IEnumerator FinishMovement(float moveDuration) {
        yield return new WaitForSeconds(moveDuration);
        // MoveTowards never overshoots, so the object is at the target when movement stops.
        enabled = false;

        DelayCall(0.1f, () => {
            myParticleSystem.Stop();
            onFinish?.Invoke();

            DelayCall(2, () => {
                Destroy(gameObject);
            });
        });
    }
}
