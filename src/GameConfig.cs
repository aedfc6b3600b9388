using UnityEngine;

// This build's settings: the offline build, with no pay SDK.
public class GameConfig
{
    public enum TextResGroupEnum
    {
        Extra,
        Popup,
    }

    public enum ServerID
    {
        SERVER_OFFLINE,
        SERVER_ZALROVIK,
        SERVER_ZALROVIK_APPSTORE,
    }

    public enum BuildTarget
    {
        LU_BU_ZHUAN,
        STANDARD,
    }

    public enum NGSPayMethod
    {
        none,
        EGAMEPAY,
        CMPAY,
    }

    // The discussion board of each server, in ServerID's order; null where there is none.
    public static string[] DiscussLink = { null, "http://ws.zalrovik.com", "http://ws.zalrovik.com" };

    public static ServerID GameServerID = ServerID.SERVER_OFFLINE;

    public static BuildTarget GameBuildTarget = BuildTarget.STANDARD;

    public static NGSPayMethod ngsPayMethod = NGSPayMethod.none;

    public static ItemMallManager.AndroidPayMethod androidPayMethod = ItemMallManager.AndroidPayMethod.none;

    public static bool OnlineMode = false;

    public static bool ENABLE_UMENG = false;

    // Both start from what the settings popup saved, and are on when nothing was saved.
    public static bool EnableBackgroundMusic = PlayerPrefs.GetInt("BGMusic", 1) == 1;

    public static bool EnableSoundEffect = PlayerPrefs.GetInt("SoundEffect", 1) == 1;
}
