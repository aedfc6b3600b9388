/*
 * Passes on every button press by returning false. It claims every DUMMY component of the
 * popupCard group and draws it from the ItemCharSupporterInfo given through
 * setItemCharSupporterInfo, so that info must be set before the group is drawn.
 */
using UnityEngine;

// Draws the "popupCard" group: the icon and the name of the card that was set.
public class GUIPopupCardStateHandler : GUIStateHandler
{
    private ItemCharSupporterInfo _itemCharSupporterInfo;

    public static GUIPopupCardStateHandler Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public override void init()
    {
    }

    public override string getName()
    {
        return "PopupCard";
    }

    public void setItemCharSupporterInfo(ItemCharSupporterInfo itemCharSupporterInfo)
    {
        _itemCharSupporterInfo = itemCharSupporterInfo;
    }

    public override bool onButtonPressed(GUIMain.GUIComponentGroup componentGroup, int listItemIndex, GUIMain.GUIComponent component)
    {
        return false;
    }

    public override bool onDummyDrawComponent(GUIMain.GUIComponentGroup componentGroup, int listItemIndex, GUIMain.GUIComponent component)
    {
        if (componentGroup._groupName != "popupCard")
        {
            // DUMMY components of other groups are left to the next handler.
            return false;
        }
        if (component._name == "icon")
        {
            GUI.DrawTexture(component._rect, _itemCharSupporterInfo.getDisplayIcon());
        }
        else if (component._name == "name")
        {
            GUI.Label(component._rect, _itemCharSupporterInfo.getDisplayName(TextResLang.textResInstance), GUIMain._middleCenterLabel);
        }
        // Returns true even for a component named neither icon nor name, so such a component draws
        // nothing and no later handler gets it.
        return true;
    }
}
