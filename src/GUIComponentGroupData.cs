using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The groups of one layout, as a prefab would hold them.
public class GUIComponentGroupData
{
    public GUIMain.GUIComponentGroup[] _componentGroupdList = new GUIMain.GUIComponentGroup[0];

    // Reads the layouts file: a "layout NAME" line, then each of its groups as a
    // "group NAME X Y W H" line followed by a "TYPE NAME X Y W H" line for each component.
    // A component's textures are blank placeholders named after it.
    public static List<GUIMain.NonFreezableGUIComponentGroup> load(string path)
    {
        List<GUIMain.NonFreezableGUIComponentGroup> layoutList = new List<GUIMain.NonFreezableGUIComponentGroup>();
        GUIComponentGroupData data = null;
        GUIMain.GUIComponentGroup group = null;
        foreach (string line in File.ReadAllLines(path))
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            if (words[0] == "layout")
            {
                data = new GUIComponentGroupData();
                layoutList.Add(new GUIMain.NonFreezableGUIComponentGroup { _groupName = words[1], _guiComponentGroupData = data });
                continue;
            }
            Rect rect = new Rect(float.Parse(words[2]), float.Parse(words[3]), float.Parse(words[4]), float.Parse(words[5]));
            if (words[0] == "group")
            {
                group = new GUIMain.GUIComponentGroup { _groupName = words[1], _groupRect = rect };
                Array.Resize(ref data._componentGroupdList, data._componentGroupdList.Length + 1);
                data._componentGroupdList[data._componentGroupdList.Length - 1] = group;
            }
            else
            {
                group._componentList.Add(new GUIMain.GUIComponent
                {
                    _name = words[1],
                    _type = Enum.Parse<GUIMain.GUIComponentType>(words[0]),
                    _rect = rect,
                    _texture2DList = new Texture2D[] { new Texture2D(1, 1) { name = words[1] }, new Texture2D(1, 1) { name = words[1] + "Selected" } },
                });
            }
        }
        return layoutList;
    }
}
