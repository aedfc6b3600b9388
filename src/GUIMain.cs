/*
 * Draws the screen from text layouts. Awake loads every layout from Data/layouts.txt, and Start
 * collects the GUIStateHandler components on the same GameObject and inits them. Each OnGUI draws
 * the groups of the layout picked through setNonFreezableComponentGroup, but only while _freezeGUI
 * is set, and then draws the popup on top. Presses of buttons and toggles, and the drawing of
 * DUMMY components, go to the handlers in the order GetComponents returns them, stopping at the
 * first that returns true. Handlers reach this class through the static Instance, which Awake
 * sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GUIMain : MonoBehaviour
{
    public enum GUIComponentType
    {
        BUTTON,
        TOGGLE,
        DUMMY,
    }

    public class GUIComponent
    {
        public string _name;
        public GUIComponentType _type;
        public Rect _rect;
        // [0] is drawn normally, [1] while the component is selected.
        public Texture2D[] _texture2DList;
        public bool _selected;
    }

    public class GUIComponentGroup
    {
        public string _groupName;
        public Rect _groupRect;
        public bool _visible = true;
        public List<GUIComponent> _componentList = new List<GUIComponent>();
    }

    public class NonFreezableGUIComponentGroup
    {
        public string _groupName;
        public GUIComponentGroupData _guiComponentGroupData;
    }

    public static GUIStyle _middleCenterLabel = new GUIStyle();

    public bool _freezeGUI;

    private List<NonFreezableGUIComponentGroup> _nonFreezableGroupList;

    private NonFreezableGUIComponentGroup _nonFreezableGroup;

    /// <summary>
    /// Filled in Start, so it is null until then; OnGUI walks it through drawComponent.
    /// </summary>
    private GUIStateHandler[] _stateHandlers;

    public static GUIMain Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        // Loading in Awake means the layout list exists before any handler's init runs in Start.
        _nonFreezableGroupList = GUIComponentGroupData.load(Path.Combine(AppContext.BaseDirectory, "Data", "layouts.txt"));
    }

    private void Start()
    {
        // GUIPopupStateHandler is a plain MonoBehaviour and not a GUIStateHandler, so it is not in
        // this array and is reached only through its Instance.
        _stateHandlers = GetComponents<GUIStateHandler>();
        foreach (GUIStateHandler stateHandler in _stateHandlers)
        {
            stateHandler.init();
        }
    }

    // While the GUI is frozen, only the non-freezable group that was set is drawn. A popup of
    // GUIPopupStateHandler is drawn over it, and only the popup takes input while it shows.
    private void OnGUI()
    {
        GUI.enabled = !GUIPopupStateHandler.Instance.hasPopup();
        if (_freezeGUI && _nonFreezableGroup != null)
        {
            foreach (GUIComponentGroup componentGroup in _nonFreezableGroup._guiComponentGroupData._componentGroupdList)
            {
                if (componentGroup._visible)
                {
                    // Component rects are relative to the group rect from here until EndGroup.
                    GUI.BeginGroup(componentGroup._groupRect);
                    foreach (GUIComponent component in componentGroup._componentList)
                    {
                        drawComponent(componentGroup, component);
                    }
                    GUI.EndGroup();
                }
            }
        }
        GUI.enabled = true;
        GUIPopupStateHandler.Instance.drawPopup();
    }

    private void drawComponent(GUIComponentGroup componentGroup, GUIComponent component)
    {
        if (component._type == GUIComponentType.DUMMY)
        {
            foreach (GUIStateHandler stateHandler in _stateHandlers)
            {
                // Every handler gets -1 as the list item index here.
                if (stateHandler.onDummyDrawComponent(componentGroup, -1, component))
                    return;
            }
        }
        else if (GUI.Button(component._rect, component._texture2DList[component._selected ? 1 : 0]))
        {
            // The toggle flips before the handlers run, so they see its new state; its other
            // texture shows from the next OnGUI.
            if (component._type == GUIComponentType.TOGGLE)
                component._selected = !component._selected;
            foreach (GUIStateHandler stateHandler in _stateHandlers)
            {
                if (stateHandler.onButtonPressed(componentGroup, -1, component))
                    return;
            }
        }
    }

    /// <summary>
    /// An empty-text button; it returns true in the frame it is pressed.
    /// </summary>
    public bool drawDummyButton(Rect rect)
    {
        return GUI.Button(rect, "");
    }

    public void setFreezeGUI(bool freeze)
    {
        _freezeGUI = freeze;
    }

    public void setNonFreezableComponentGroup(string groupName)
    {
        // An unknown name stores null, and then OnGUI draws nothing from the layouts.
        _nonFreezableGroup = getNonFreezableGUIComponentGroup(groupName);
    }

    public NonFreezableGUIComponentGroup getNonFreezableGUIComponentGroup(string groupName)
    {
        // Gives the first layout with that name, or null if there is none.
        return _nonFreezableGroupList.Find(group => group._groupName == groupName);
    }

    public GUIComponent getGUIComponent(GUIComponentGroup componentGroup, string componentName)
    {
        return componentGroup._componentList.Find(component => component._name == componentName);
    }
}
