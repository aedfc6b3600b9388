using UnityEngine;

public class ItemCharSupporterInfo
{
    // A supporter's id is also the Extra text id of its name.
    private int _supporterId;

    private Texture2D _icon;

    public ItemCharSupporterInfo(int supporterId)
    {
        _supporterId = supporterId;
    }

    public string getDisplayName(TextResLang textRes)
    {
        return textRes.getText(GameConfig.TextResGroupEnum.Extra, _supporterId);
    }

    // A blank placeholder named after the supporter.
    public Texture2D getDisplayIcon()
    {
        if (_icon == null)
        {
            _icon = new Texture2D(1, 1) { name = getDisplayName(TextResLang.textResInstance) };
        }
        return _icon;
    }
}
