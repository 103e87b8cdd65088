using System;
using UnityEngine;

/// <summary>
/// Covers the screen while states change: the cover fades in, the change runs, the cover fades out.
/// </summary>
public class StateLoader : Base
{
    [SerializeField] private GameObject cover;
    [SerializeField] private float fadeDuration = 0.3f;

    public void Fade(Action onCovered)
    {
        cover.SetActive(true);
        DelayCall(fadeDuration, () =>
        {
            onCovered();
            DelayCall(fadeDuration, () => cover.SetActive(false));
        });
    }
}
