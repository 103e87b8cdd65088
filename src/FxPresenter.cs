/*
 * Spawns particle prefabs as children of this presenter and plays its audio sources when the board
 * asks. Each particle is stopped and destroyed after a set lifetime through Base.DelayCall, so
 * pending removals are dropped along with this presenter. Rainbow trails work in two steps:
 * SetRainbowTrailColor stores a colour, and each later CreateRainbowTrail call reads it at the
 * moment it is called, not when the trail spawns.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the board's effects and sounds. Rainbow trails take the prefab of the colour last set
/// (index = colour value; 0 for waste). Match sounds rise with the cascade combo; a user move plays
/// the first.
/// </summary>
public class FxPresenter : Base
{
    [SerializeField] private RainbowTrailPresenter[] rainbowTrailPrefabs;
    [SerializeField] private ParticleSystem boosterCreationParticle;
    [SerializeField] private ParticleSystem swapParticle;
    [SerializeField] private ParticleSystem doubleRainbowParticle;
    [SerializeField] private AudioSource[] matchAudios;
    [SerializeField] private AudioSource swapAudio;
    [SerializeField] private AudioSource clickAudio;
    [SerializeField] private AudioSource chainAudio;
    [SerializeField] private AudioSource iceAudio;
    [SerializeField] private AudioSource itemStopAudio;
    [SerializeField] private AudioSource rockBreakAudio;
    [SerializeField] private AudioSource singleRainbowAudio;
    [SerializeField] private AudioSource wasteItemAudio;
    [SerializeField] private AudioSource woodBreakAudio;

    /// <summary>
    /// Seconds a booster-creation or swap particle lives before it is stopped and destroyed.
    /// </summary>
    private const float ParticleLifetime = 2;
    /// <summary>
    /// Shared by every later trail until set again. It starts as None (0).
    /// </summary>
    private ItemColorType rainbowTrailColor;

    public void SetRainbowTrailColor(ItemColorType colorType)
    {
        rainbowTrailColor = colorType;
    }

    public void CreateRainbowTrail(float delay, Vector3 fromPosition, Vector3 toPosition, float totalDuration)
    {
        // The prefab is chosen now, so a colour set after this call does not change a trail that
        // is already scheduled. The enum value is the index, so Blue gives 3 and None gives 0.
        var trailPrefab = rainbowTrailPrefabs[(int)rainbowTrailColor];
        DelayCall(delay, () =>
        {
            // The trail is created at fromPosition, parented to this presenter, only after the
            // delay has passed.
            Instantiate(trailPrefab, fromPosition, Quaternion.identity, transform).Setup(toPosition, delay, totalDuration);
        });
    }

    public void PlayBoosterCreationFx(Vector3 position)
    {
        PlayParticle(boosterCreationParticle, position, Quaternion.identity, ParticleLifetime);
    }

    public void PlayDoubleRainbowFx(Vector3 position, float duration)
    {
        PlayParticle(doubleRainbowParticle, position, Quaternion.identity, duration);
    }

    public void PlaySwapEffects(Vector3 position, bool isVertical)
    {
        // Vertical swaps turn the particle a quarter turn about z.
        PlayParticle(swapParticle, position, isVertical ? Quaternion.Euler(0, 0, 90) : Quaternion.identity, ParticleLifetime);
        swapAudio.Play();
    }

    public void PlayMatchAudio(int comboCounter)
    {
        // A comboCounter of -1 plays the first clip and 0 plays the second. The index is capped at
        // the last clip: with 4 clips, a combo of 5 gives min(6, 3) = 3.
        matchAudios[Math.Min(comboCounter + 1, matchAudios.Length - 1)].Play();
    }

    public void PlaySingleRainbowAudio(float delay)
    {
        // Play is passed as the callback, so the sound starts after the delay, or never if this
        // presenter is deactivated first.
        DelayCall(delay, singleRainbowAudio.Play);
    }

    public void PlayClickAudio()
    {
        clickAudio.Play();
    }

    public void PlayChainAudio()
    {
        chainAudio.Play();
    }

    public void PlayIceAudio()
    {
        iceAudio.Play();
    }

    public void PlayItemStopAudio()
    {
        itemStopAudio.Play();
    }

    public void PlayRockBreakAudio()
    {
        rockBreakAudio.Play();
    }

    public void PlayWasteItemAudio()
    {
        wasteItemAudio.Play();
    }

    public void PlayWoodBreakAudio()
    {
        woodBreakAudio.Play();
    }

    private void PlayParticle(ParticleSystem prefab, Vector3 position, Quaternion rotation, float lifetime)
    {
        // Each call makes its own instance, so overlapping effects don't cut each other off. After
        // lifetime seconds, the instance is stopped and its whole game object is destroyed.
        var particle = Instantiate(prefab, position, rotation, transform);
        DelayCall(lifetime, () =>
        {
            particle.Stop();
            Destroy(particle.gameObject);
        });
    }
}
