using System;
using SeganX;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A message with one button; clicking the box confirms: it closes and runs the confirm action.
/// </summary>
public class Popup_ConfirmBox : GameState, IPointerClickHandler
{
    [SerializeField] private Text messageText;
    [SerializeField] private Text confirmText;

    private Action onConfirm;

    public Popup_ConfirmBox Setup(string message, string confirm, Action onConfirm)
    {
        messageText.text = message;
        confirmText.text = confirm;
        this.onConfirm = onConfirm;
        return this;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Base.gameManager.ClosePopup();
        onConfirm?.Invoke();
    }
}
