using System;
using System.Collections.Generic;
using System.IO;

// The game's texts, read from Data/texts.txt: a "GROUP ID text" line each.
public class TextResLang
{
    /// <summary>
    /// Built when TextResLang is first used, so the file is read then.
    /// </summary>
    public static TextResLang textResInstance = new TextResLang(Path.Combine(AppContext.BaseDirectory, "Data", "texts.txt"));

    private Dictionary<string, string> _textDict = new Dictionary<string, string>();

    private TextResLang(string path)
    {
        foreach (string line in File.ReadAllLines(path))
        {
            // Split into at most three parts, so the text keeps its spaces: "Extra 12 Lucky Cat"
            // gives key "Extra 12" and text "Lucky Cat".
            string[] words = line.Split(' ', 3);
            if (words.Length == 3)
            {
                // Lines with fewer than three parts are skipped, and a later line with the same
                // key replaces the earlier one.
                _textDict[words[0] + " " + words[1]] = words[2];
            }
        }
    }

    public static string get(GameConfig.TextResGroupEnum group, int id)
    {
        return textResInstance.getText(group, id);
    }

    public string getText(GameConfig.TextResGroupEnum group, int id)
    {
        // The key uses the enum's name, so (Extra, 12) looks up "Extra 12"; a missing key throws
        // KeyNotFoundException.
        return _textDict[group + " " + id];
    }
}
