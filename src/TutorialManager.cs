using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows each tutorial step once in the player's life; a step stays current until it is hidden.
/// </summary>
public class TutorialManager : Base
{
    private readonly HashSet<int> shownTutorials = new HashSet<int>();

    public int CurrentTutorial { get; private set; } = -1;

    /// <summary>
    /// Shows the step after delay unless it was shown before; returns whether it will be shown.
    /// </summary>
    public bool CheckThenShowTutorial(int tutorialIndex, float delay = 0)
    {
        if (!shownTutorials.Add(tutorialIndex))
        {
            return false;
        }

        CurrentTutorial = tutorialIndex;
        DelayCall(delay, () =>
        {
            if (CurrentTutorial == tutorialIndex)
            {
                Debug.Log("tutorial " + tutorialIndex + " shown");
            }
        });
        return true;
    }

    /// <summary>
    /// Hides the step if it is the current one; returns whether it was.
    /// </summary>
    public bool CheckAndHideTutorial(int tutorialIndex)
    {
        if (CurrentTutorial != tutorialIndex)
        {
            return false;
        }

        CurrentTutorial = -1;
        Debug.Log("tutorial " + tutorialIndex + " hidden");
        return true;
    }
}
