// Stand-in for the CM pay SDK's plugin, which can't be had here: it prints each call it gets.
using System;

public class UnityCMPlugin
{
    public static void viewMoreGame()
    {
        Console.WriteLine("UnityCMPlugin.viewMoreGame");
    }

    public static void exitGame()
    {
        Console.WriteLine("UnityCMPlugin.exitGame");
    }
}
