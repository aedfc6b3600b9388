/*
 * Holds the gold coins, read from the "goldcoin" pref when mainInstance is built and written and
 * saved to prefs on every change.
 */
using UnityEngine;

// The player's resources, kept in the saved prefs.
public class Inventory
{
    public enum QuantityResourceEnum
    {
        GOLDCOIN,
    }

    public static Inventory mainInstance = new Inventory();

    public int goldcoin = PlayerPrefs.GetInt("goldcoin", 0);

    public void removeQuantityResource(QuantityResourceEnum resource, int amount)
    {
        if (resource == QuantityResourceEnum.GOLDCOIN)
        {
            // There is no floor, so removing 120 from 100 leaves -20, and that value is saved.
            goldcoin -= amount;
            PlayerPrefs.SetInt("goldcoin", goldcoin);
            PlayerPrefs.Save();
        }
    }

    public void addQuantityResource(QuantityResourceEnum resource, int amount)
    {
        // Adding 30 removes -30, so it goes through the same save.
        removeQuantityResource(resource, -amount);
    }
}
