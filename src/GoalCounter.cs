/*
 * Tracks the remaining count for one goal type and shows it in the UI. OnGoalProgress lowers the
 * logical count as progress is accepted. The displayed count drops separately, through
 * ReduceRemainCountGui, so the text can lag behind the logic. ResetMe must run after Setup to fill
 * both counts.
 */
using UnityEngine;
using SeganX;
using TMPro;
using DG.Tweening;

public class GoalCounter : MonoBehaviour
{
    [SerializeField] ParticleSystem collectItemParticle;
    [SerializeField] GameObject[] goalImagesGameObjects;
    [SerializeField] LocalText remainGoalText;

    [SerializeField] public GameObject tickGameObject;

    int maxGoalCount;
    int remainGoalCount;

    int remainGoalCountGui;

    GoalType goalType;

    public bool IsGoalGained { get; private set; }

    float lastParticlePlayedTime;

    public void Setup(GoalType goalType, int maxGoalCount)
    {
        IsGoalGained = false;
        this.goalType = goalType;
        this.maxGoalCount = maxGoalCount;

        // The goal type's numeric value indexes the image array, so the array needs an entry for
        // each goal type used.
        goalImagesGameObjects[(int)goalType].SetActive(true);
        remainGoalText.SetText(maxGoalCount.ToString());
    }

    public void ResetMe()
    {
        IsGoalGained = false;

        remainGoalCountGui = remainGoalCount = maxGoalCount;

        remainGoalText.SetText(remainGoalCountGui.ToString());
        remainGoalText.gameObject.SetActive(true);
        tickGameObject.SetActive(false);
    }

    public bool OnGoalProgress(GoalType goalType)
    {
        // Once the goal is gained, all further progress is refused.
        if (IsGoalGained)
            return false;

        // Returns true only when the type matches and some count remains. Example: with a max of
        // 5, after three accepted calls the count remaining is 2, and the step event reports 3 of
        // 5.
        if (this.goalType == goalType && remainGoalCount > 0)
        {
            remainGoalCount--;
            AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Mission_Step(goalType, maxGoalCount - remainGoalCount, maxGoalCount));
            if (remainGoalCount == 0)
            {
                tickGameObject.SetActive(true);
                remainGoalText.gameObject.SetActive(false);
                IsGoalGained = true;
                AnalyticsManager.SendEvent(new AnalyticsData_Ingame_Mission_Done(goalType));
            }

            return true;
        }
        return false;
    }

    public void ReduceRemainCountGui()
    {
        // The particle plays at most once every 0.7 seconds, while the text still drops on every
        // call.
        if (Time.time > lastParticlePlayedTime + 0.7f)
        {
            collectItemParticle.Play();
            lastParticlePlayedTime = Time.time;
        }

        remainGoalText.SetText((--remainGoalCountGui).ToString());
       
    }
}
