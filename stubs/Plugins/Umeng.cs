// Stand-in for the Umeng analytics SDK, which can't be had here: it prints each call it gets.
using System;

namespace Umeng
{
    public class GA
    {
        public static void Use(string item, int amount, double price)
        {
            Console.WriteLine("Umeng.GA.Use " + item + " " + amount + " " + price);
        }
    }

    public class Analytics
    {
        public static void onKillProcess()
        {
            Console.WriteLine("Umeng.Analytics.onKillProcess");
        }
    }
}
