/*
 * Launches goal carriers from source objects toward stored goal positions and reports, by goal
 * index, when each one arrives. Setup copies the positions and must run before CreateCarrier,
 * which indexes them and spawns the prefab at the source's world position.
 */
using UnityEngine;
using System;

public class GoalCarrierManager : MonoBehaviour
{

    public GoalCarrier goalCarrierPrefab;

    Vector2[] goalPositions;
    Action<int> onFinishMovement;
    public void Setup(Vector2[] goalPositions, Action<int> onFinishMovement)
    {
        this.onFinishMovement = onFinishMovement;
        this.goalPositions = new Vector2[goalPositions.Length];
        for (int i = 0; i < goalPositions.Length; i++)
        {
            this.goalPositions[i] = goalPositions[i];
        }
    }

    public void CreateCarrier(GameObject sourceGameObject, int goalIndex, float speed, float delay = 0, float targetScale = 1)
    {
        Instantiate(goalCarrierPrefab, sourceGameObject.transform.position, Quaternion.identity, transform).Setup
        (
            sourceGameObject,
            goalPositions[goalIndex],
            speed,
            delay,
            targetScale,
            () => onFinishMovement(goalIndex)
        );
    }

}
