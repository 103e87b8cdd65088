using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Button of one powerup showing how many the player owns. A click selects the powerup when one is
/// owned; otherwise it only refreshes the buttons.
/// </summary>
public class PowerupSelector : Base, IPointerClickHandler
{
    [SerializeField] private int powerupIndex;
    [SerializeField] private Text countText;

    private Action onUpdateGui;
    private Action<int> onSelect;

    public void Setup(Action onUpdateGui, Action<int> onSelect)
    {
        this.onUpdateGui = onUpdateGui;
        this.onSelect = onSelect;
    }

    public void UpdateGui()
    {
        countText.text = gameManager.profiler.powerupCounts[powerupIndex].ToString();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (gameManager.profiler.powerupCounts[powerupIndex] > 0)
        {
            onSelect(powerupIndex);
        }
        else
        {
            onUpdateGui();
        }
    }
}
