using UnityEngine;

// The base of the GUI state handlers: GUIMain inits each one at start, and asks them in turn to
// handle a pressed button or to draw a dummy component, until one returns true.
public abstract class GUIStateHandler : MonoBehaviour
{
    public abstract void init();

    public abstract string getName();

    public abstract bool onButtonPressed(GUIMain.GUIComponentGroup componentGroup, int listItemIndex, GUIMain.GUIComponent component);

    public abstract bool onDummyDrawComponent(GUIMain.GUIComponentGroup componentGroup, int listItemIndex, GUIMain.GUIComponent component);
}
