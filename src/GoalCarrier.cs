/*
 * Flies a copy of a source object across the UI toward a target anchored position, easing its
 * scale to a target and its rotation back to identity so all three finish together. Setup clones
 * the source as a child and derives per-second speeds from one shared duration. It then starts at
 * once, or stays disabled until the delay has passed. Update moves the carrier each frame while it
 * is enabled. A coroutine waits out the duration, stops updates, fires the callback and destroys
 * the carrier.
 */
using UnityEngine;
using DG.Tweening;
using SeganX;
using System;

public class GoalCarrier : Base
{

    Action onFinish;

    Vector3 targetPosition;
    Vector3 targetScale;
    float scaleSpeed;
    float moveSpeed;

    float rotateSpeed = 1;
    Quaternion targetRotation = Quaternion.identity;

    RectTransform cloneRectTransform;

    public void Setup(GameObject sourceGameObject, Vector2 targetPosition, float speed, float delay, float targetScale = 1, Action onFinish = null)
    {
        this.onFinish = onFinish;
        this.targetPosition = targetPosition;
        cloneRectTransform = Instantiate(sourceGameObject, transform).transform as RectTransform;
        cloneRectTransform.anchoredPosition = Vector2.zero;

        this.targetScale = Vector3.one * targetScale;
        moveSpeed = speed;

        // The duration is distance divided by speed; for example, 600 units at speed 1200 gives
        // 0.5 seconds. Scale and rotation speeds are then set so they also finish in that time.
        float duration = Vector3.Distance(rectTransform.anchoredPosition, targetPosition) / moveSpeed;
        scaleSpeed = Vector3.Distance(cloneRectTransform.localScale, this.targetScale) / duration;
        rotateSpeed = Quaternion.Angle(cloneRectTransform.localRotation, targetRotation) / duration;
        if (delay > 0)
        {
            // Disabling stops Update, so the carrier stays still while the delay runs.
            enabled = false;
            DelayCall(delay, () =>
             {
                 enabled = true;
                 StartCoroutine(FinishMovement(duration));
             });
        }
        else
        {
            StartCoroutine(FinishMovement(duration));
        }
    }

    void Update()
    {
        rectTransform.anchoredPosition = Vector2.MoveTowards(rectTransform.anchoredPosition, targetPosition, moveSpeed * Time.deltaTime);
        cloneRectTransform.localScale = Vector3.MoveTowards(cloneRectTransform.localScale, targetScale, scaleSpeed * Time.deltaTime);
        cloneRectTransform.localRotation = Quaternion.RotateTowards(cloneRectTransform.localRotation, targetRotation, rotateSpeed * Time.deltaTime);
    }

    System.Collections.IEnumerator FinishMovement(float moveDuration)
    {
        // Once the duration has passed, MoveTowards has reached the target, so disabling loses no
        // movement.
        yield return new WaitForSeconds(moveDuration);
        enabled = false;
       
        onFinish?.Invoke();
        Destroy(gameObject);
    }

   
}
