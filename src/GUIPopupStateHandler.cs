/*
 * Popups are drawn in the order addPopup received them, and a duplicate is queued again. hasPopup
 * is what GUIMain checks to block input to the layout. A press removes the popup before its
 * handler is called.
 */
using System.Collections.Generic;
using UnityEngine;

// The queue of text popups: GUIMain draws the oldest over everything, and a press of one of its
// buttons closes it.
public class GUIPopupStateHandler : MonoBehaviour
{
    private List<PopupInfo> _popupList = new List<PopupInfo>();

    public static GUIPopupStateHandler Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void addPopup(PopupInfo popupInfo)
    {
        _popupList.Add(popupInfo);
    }

    public bool hasPopup()
    {
        return _popupList.Count > 0;
    }

    public void drawPopup()
    {
        if (_popupList.Count == 0)
        {
            return;
        }
        PopupInfo popupInfo = _popupList[0];
        // Fixed screen positions: the text above, the left and right buttons side by side below
        // it.
        GUI.Label(new Rect(200, 120, 400, 160), popupInfo._text, GUIMain._middleCenterLabel);
        drawPopupButton(popupInfo, popupInfo._leftButton, new Rect(250, 300, 120, 50));
        drawPopupButton(popupInfo, popupInfo._rightButton, new Rect(430, 300, 120, 50));
    }

    private void drawPopupButton(PopupInfo popupInfo, PopupButtonType popupButton, Rect rect)
    {
        // NONE hides that button; a shown button is labelled with its enum name, such as "OK".
        if (popupButton != PopupButtonType.NONE && GUI.Button(rect, popupButton.ToString()))
        {
            // Removing the popup first means a popup the handler adds waits behind any others
            // already queued; the handler's return value is not used.
            _popupList.Remove(popupInfo);
            if (popupInfo._handler != null)
                popupInfo._handler.onPopupButtonPressed(popupInfo._popupId, popupButton);
        }
    }
}
