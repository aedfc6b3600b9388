// Stand-in for Unity's immediate-mode GUI and PlayerPrefs: GUI calls are written down as the
// lines of the screen that Host prints, and a button takes the tap that Host hands it.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class GUI
    {
        public static bool enabled { get; set; } = true;

        public static Matrix4x4 matrix { get; set; }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Host.draw("label", position, text.Replace("\n", "\\n"));
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Host.draw("texture", position, image.name);
        }

        public static bool Button(Rect position, Texture image)
        {
            return Host.button(position, image.name);
        }

        // An empty text draws an invisible button.
        public static bool Button(Rect position, string text)
        {
            return Host.button(position, text);
        }

        public static void BeginGroup(Rect position)
        {
            Host._groups.Push(Host.toScreen(position));
        }

        public static void EndGroup()
        {
            Host._groups.Pop();
        }
    }

    // Keeps its values in playerprefs.txt in the current folder, a key=value a line.
    public static class PlayerPrefs
    {
        private const string FILE = "playerprefs.txt";
        private static Dictionary<string, string> _values;

        private static Dictionary<string, string> values()
        {
            if (_values == null)
            {
                _values = new Dictionary<string, string>();
                if (File.Exists(FILE))
                {
                    foreach (string line in File.ReadAllLines(FILE))
                    {
                        string[] pair = line.Split('=', 2);
                        if (pair.Length == 2)
                        {
                            _values[pair[0].Trim()] = pair[1].Trim();
                        }
                    }
                }
            }
            return _values;
        }

        public static void SetInt(string key, int value)
        {
            values()[key] = value.ToString();
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            return values().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static void Save()
        {
            File.WriteAllLines(FILE, values().Select(pair => pair.Key + "=" + pair.Value));
        }
    }
}
