// Stand-in for the EGAMEPAY pay SDK's plugin, which can't be had here: it prints each call it gets.
using System;

public class EGamePayPlugin
{
    public static void moreGame()
    {
        Console.WriteLine("EGamePayPlugin.moreGame");
    }

    public static void exitGame()
    {
        Console.WriteLine("EGamePayPlugin.exitGame");
    }
}
