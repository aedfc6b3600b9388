/// <summary>
/// Holds only the enum of Android pay methods, whose value GameConfig.androidPayMethod keeps.
/// </summary>
public class ItemMallManager
{
    public enum AndroidPayMethod
    {
        none,
        PAY_360,
        PAY_CM,
    }
}
