/*
 * Wires the power-up selector widgets to a check supplied by the caller. A selection goes to that
 * callback, and one power-up of that index is deducted from the profile only when the callback
 * returns true. Setup must run first so the callback is set.
 */
using System;
using UnityEngine;

public class PowerupManager : Base
{
    [SerializeField] private PowerupSelector[] powerupSelectors;

    private Func<int, bool> onUsePowerup;

    public void Setup(Func<int, bool> onUsePowerup)
    {
        this.onUsePowerup = onUsePowerup;
        foreach (var powerupSelector in powerupSelectors)
        {
            powerupSelector.Setup(UpdateGui, OnSelectPowerup);
        }

        UpdateGui();
    }

    private void UpdateGui()
    {
        foreach (var powerupSelector in powerupSelectors)
        {
            powerupSelector.UpdateGui();
        }
    }

    private void OnSelectPowerup(int powerupIndex)
    {
        if (onUsePowerup.Invoke(powerupIndex))
        {
            UsePowerup(powerupIndex);
        }
        // Refreshes even when the callback refuses, so every selector redraws after each
        // selection.
        UpdateGui();
    }

    public void UsePowerup(int powerupIndex)
    {
        gameManager.profiler.ChangePowerupCount(powerupIndex, -1);
        UpdateGui();
    }
}
