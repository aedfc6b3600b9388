/// <summary>
/// Types for the text popups that GUIPopupStateHandler queues. PopupInfo.Create fills every field
/// at once. The two button types pick which of the popup's two fixed buttons show, with NONE hiding
/// one. A handler, when given, gets the popup's id and the pressed button after the popup is
/// removed from the queue.
/// </summary>
public enum PopupType
{
    MANUAL_CANCEL,
}

public enum PopupButtonType
{
    NONE,
    OK,
    CANCEL,
}

public interface PopupHandler
{
    bool onPopupButtonPressed(string popupId, PopupButtonType popupButton);
}

// A text popup: its handler, when it has one, hears which button closed it.
public class PopupInfo
{
    public PopupHandler _handler;
    public string _popupId;
    public string _text;
    public PopupType _popupType;
    public PopupButtonType _leftButton;
    public PopupButtonType _rightButton;

    public static PopupInfo Create(PopupHandler handler, string popupId, string text, PopupType popupType, PopupButtonType leftButton, PopupButtonType rightButton)
    {
        return new PopupInfo
        {
            _handler = handler,
            _popupId = popupId,
            _text = text,
            _popupType = popupType,
            _leftButton = leftButton,
            _rightButton = rightButton,
        };
    }
}
