using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the game's behaviours: the game manager every presenter reaches, the rect transform,
/// and delayed calls.
/// </summary>
public class Base : MonoBehaviour
{
    public static GameManager gameManager;

    public RectTransform rectTransform
    {
        get { return transform as RectTransform; }
    }

    /// <summary>
    /// Runs callback after the given seconds of game time, as a coroutine of this behaviour, so it
    /// is dropped when this object is destroyed or deactivated first.
    /// </summary>
    public void DelayCall(float seconds, Action callback)
    {
        StartCoroutine(DelayCallCoroutine(seconds, callback));
    }

    private IEnumerator DelayCallCoroutine(float seconds, Action callback)
    {
        yield return new WaitForSeconds(seconds);
        callback();
    }
}
