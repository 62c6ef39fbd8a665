using System;
using UnityEngine;

/// <summary>
/// Confirm popup.
/// </summary>
public class BigConfirmPopup : IngamePopup
{
    /// <summary>
    /// The header.
    /// </summary>
    public UILabel Header;

    /// <summary>
    /// The confirm button.
    /// </summary>
    public UIButton ConfirmButton;

    /// <summary>
    /// The confirm label.
    /// </summary>
    public UILabel ConfirmLabel;

    internal Action secondButtonAction;

    /// <summary>
    /// Shows confirm popup.
    /// </summary>
    /// <param name="headerText">Header text.</param>    
    public static void ShowPopup(string headerText)
    {
        ShowPopup(headerText, string.Empty, null);
    }

    /// <summary>
    /// Check to see if popup exists
    /// </summary>
    /// <returns>
    /// bool
    /// </returns>
    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(BigConfirmPopup));
    }

    /// <summary>
    /// Shows confirm popup.
    /// </summary>
    /// <param name="headerText">Header text.</param>
    /// <param name="secondButtonText">Second button text.</param>
    /// <param name="secondButtonAction">Second button action.</param>
    public static void ShowPopup(string headerText, string secondButtonText, Action secondButtonAction)
    {
        if (PopupExists())
        {
            BigConfirmPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(BigConfirmPopup)) as BigConfirmPopup;
            popup.Init(headerText, secondButtonText, secondButtonAction);
            popup.StartAnimation();
        }
        else
        {
            Debug.LogError(@"No popup bigconfirmpopup found!");
            ConfirmPopup.ShowPopup(headerText, secondButtonText, secondButtonAction);
        }
    }

    internal void Init(string headerText, string secondButtonText, Action secondButtonAction)
    {
        this.Header.text = headerText;
        if (string.IsNullOrEmpty(secondButtonText) || secondButtonAction == null)
        {
            NGUITools.SetActiveSelf(this.ConfirmButton.gameObject, false);
            this.CloseButton.transform.localPosition = new Vector2(0, this.CloseButton.transform.localPosition.y);
        }
        else
        {
            this.ConfirmLabel.text = secondButtonText;
            this.secondButtonAction = secondButtonAction;
            EventDelegate.Set(this.ConfirmButton.onClick, () =>
            {
                this.Cancel();
                if (this.secondButtonAction != null)
                {
                    this.secondButtonAction();
                }
            });
        }
    }
}
