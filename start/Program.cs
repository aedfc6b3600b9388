using System;
using UnityEngine;

// Does the scene's part: puts GUIMain, the state handlers, GUIMainEventHandler and OfflineManager
// on one GameObject, opens the popup that the arguments name, the way another screen of the game
// would, and hands standard input to the player loop.
public class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 0 || (args[0] != "egg" && args.Length < 2))
        {
            Console.WriteLine("usage: egg | setting ALL|NORMAL|SOUND_ONLY|IOS|OFFLINE");
            return;
        }
        open(args);
        Host.run(Console.In);
    }

    public static void open(string[] args)
    {
        GameObject gameObject = new GameObject("GUIMain");
        gameObject.AddComponent<GUIMain>();
        gameObject.AddComponent<GUIPopupStateHandler>();
        gameObject.AddComponent<GUIPopupEggListTeamStateHandler>();
        gameObject.AddComponent<GUIPopupSettingStateHandler>();
        gameObject.AddComponent<GUIPopupCardStateHandler>();
        gameObject.AddComponent<GUIMainEventHandler>();
        gameObject.AddComponent<OfflineManager>();
        Host.frame();
        if (args[0] == "egg")
            GUIPopupEggListTeamStateHandler.Instance.display();
        else
            GUIPopupSettingStateHandler.Instance.display(Enum.Parse<GUIPopupSettingStateHandler.Mode>(args[1]));
        Host.frame();
        Host.printScreen();
    }
}
