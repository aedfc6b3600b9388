/*
 * Runs the settings popup. display(mode) freezes the GUI with PopupSetting as the live group and
 * shows the one layout, out of five, that matches the mode. It caches that layout's four music and
 * sound buttons, and syncToggleButton saves both switches to PlayerPrefs and sets the buttons'
 * selected marks from them. One name check handles the buttons of every layout, opening links,
 * platform plugin screens or popups queued on GUIPopupStateHandler. onPopupButtonPressed answers
 * the popups this handler owns, and only the exit popup's OK does more than close.
 */
using System.Diagnostics;
using UnityEngine;

public class GUIPopupSettingStateHandler : GUIStateHandler, PopupHandler 
{
    /// <summary>
    /// Awake destroys the GameObject of any later copy, and OnDestroy clears this field only while
    /// it still points at this handler.
    /// </summary>
    private static GUIPopupSettingStateHandler _instance;

    /// <summary>
    /// Each value selects one of the five layout groups that display() shows.
    /// </summary>
    public enum Mode
    { 
        ALL,
        NORMAL,
        SOUND_ONLY,
        IOS,
        OFFLINE,
    }
    /// <summary>
    /// _popupSettingGroup is the layout chosen by the last display(); the other five fields are the
    /// layouts themselves, found once by name.
    /// </summary>
    private GUIMain.GUIComponentGroup _popupSettingGroup;
    private GUIMain.GUIComponentGroup _popupSettingAllGroup;
    private GUIMain.GUIComponentGroup _popupSettingNormalGroup;
    private GUIMain.GUIComponentGroup _popupSettingSoundOnlyGroup;
    private GUIMain.GUIComponentGroup _popupSettingIOSGroup;
    private GUIMain.GUIComponentGroup _popupSettingOfflineGroup;

    /// <summary>
    /// Taken from the chosen layout on each display() call; syncToggleButton needs all four to be
    /// set.
    /// </summary>
    private GUIMain.GUIComponent _btnOpenBGMusic;
    private GUIMain.GUIComponent _btnCloseBGMusic;
    private GUIMain.GUIComponent _btnOpenSoundEffect;
    private GUIMain.GUIComponent _btnCloseSoundEffect;

    private Mode _mode;

    private void Awake()
    {
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static GUIPopupSettingStateHandler Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Group lookup happens lazily in display() instead.
    /// </summary>
    public override void init()
    {
    }
    
    public override string getName()
    {
        return "PopupSetting";
    }

    public override bool onButtonPressed(GUIMain.GUIComponentGroup componentGroup, int listItemIndex, GUIMain.GUIComponent component)
    {
        string groupName = componentGroup._groupName;
        string componentName = component._name;
        
        // All five layouts use the same button names, so one branch serves them all; btnBack and
        // btnBG both just lift the GUI freeze.
        if (groupName == "popupSettingAll" || groupName == "popupSettingNormal" || groupName == "popupSettingSoundOnly" 
            || groupName == "popupSettingIOS" || groupName == "popupSettingOffline")
        {
            if (componentName == "btnBack")
            {
                GUIMain.Instance.setFreezeGUI(false);
                return true;
            }      
            else if (componentName == "btnOpenBGMusic")
            {
                // Pressing the button for the state that is already in force changes no setting
                // and only flips that button's _selected flag. Otherwise the setting changes, and
                // syncToggleButton saves it and resets the marks on both buttons.
                if (!GameConfig.EnableBackgroundMusic)
                {
                    GameConfig.EnableBackgroundMusic = true;
                    syncToggleButton();
                    // Music is switched on the main handler and on the start-page handler,
                    // whichever of the two exist.
                    if (GUIMainEventHandler.Instance != null)
                        GUIMainEventHandler.Instance.playMusic(true);
                    if (GUIStartPageEventHandler.Instance != null)
                        GUIStartPageEventHandler.Instance.playMusic(true);
                }
                else
                {
                    component._selected = !component._selected;
                }
                return true;
            }
            else if (componentName == "btnCloseBGMusic")
            {
                if (GameConfig.EnableBackgroundMusic)
                {
                    GameConfig.EnableBackgroundMusic = false;
                    syncToggleButton();
                    if (GUIMainEventHandler.Instance != null)
                        GUIMainEventHandler.Instance.playMusic(false);
                    if (GUIStartPageEventHandler.Instance != null)
                        GUIStartPageEventHandler.Instance.playMusic(false);
                }
                else
                {
                    component._selected = !component._selected;
                }
                return true;
            }  
            else if (componentName == "btnOpenSoundEffect")
            {
                // Sound effects change only the flag and its saved value; the egg draw popup reads
                // the flag each time before it plays a sound.
                if (!GameConfig.EnableSoundEffect)
                {
                    GameConfig.EnableSoundEffect = true;
                    syncToggleButton();
                }
                else
                {
                    component._selected = !component._selected;
                }
                return true;
            }
            else if (componentName == "btnCloseSoundEffect")
            {
                if (GameConfig.EnableSoundEffect)
                {
                    GameConfig.EnableSoundEffect = false;
                    syncToggleButton();
                }
                else
                {
                    component._selected = !component._selected;
                }
                return true;
            }
            else if (componentName == "btnHelp")
            {
                // Checked in order: one Android pay method opens its forum page, two server IDs
                // open their site, and any other setup uses the per-server discussion link. When
                // that link is null, a help popup owned by this handler is shown instead.
                if (GameConfig.androidPayMethod == ItemMallManager.AndroidPayMethod.PAY_360)
                {
                    Application.OpenURL("http://bbs.360safe.com/thread-1432001-1-1.html");
                    return true;
                }
                else if (GameConfig.GameServerID == GameConfig.ServerID.SERVER_ZALROVIK
                    || GameConfig.GameServerID == GameConfig.ServerID.SERVER_ZALROVIK_APPSTORE)
                {
                    Application.OpenURL("http://ws.zalrovik.com");
                    return true;
                }
                else
                {
                    // The link table is indexed by the numeric value of the server ID enum, so it
                    // needs an entry for each ID.
                    if (GameConfig.DiscussLink[(int)(GameConfig.GameServerID)] != null)
                    {
                        Application.OpenURL(GameConfig.DiscussLink[(int)(GameConfig.GameServerID)]);
                    }
                    else
                    {
                        PopupInfo popupInfo = PopupInfo.Create(
                            this,
                            "help",
                            TextResLang.get(GameConfig.TextResGroupEnum.Extra, 74) + "\n" + TextResLang.get(GameConfig.TextResGroupEnum.Extra, 76),
                            PopupType.MANUAL_CANCEL,
                            PopupButtonType.OK,
                            PopupButtonType.NONE);
                        GUIPopupStateHandler.Instance.addPopup(popupInfo);
                    }
                    return true;
                }
            }
            else if (componentName == "btnAbout")
            {
                PopupInfo popupInfo;
                // The first text key depends on the build target and the second on the pay method.
                // The egame pay method always appends key 118. Without it, the one build target
                // shows only its own key, and other builds append key 114.
                if (GameConfig.GameBuildTarget == GameConfig.BuildTarget.LU_BU_ZHUAN)
                {
                    if (GameConfig.ngsPayMethod == GameConfig.NGSPayMethod.EGAMEPAY)
                    {
                        popupInfo = PopupInfo.Create(
                            this,
                            "about",
                            TextResLang.get(GameConfig.TextResGroupEnum.Popup, 162)
                            + "\n" + TextResLang.get(GameConfig.TextResGroupEnum.Popup, 118),
                            PopupType.MANUAL_CANCEL,
                            PopupButtonType.OK,
                            PopupButtonType.NONE);
                        GUIPopupStateHandler.Instance.addPopup(popupInfo);
                        return true;
                    }

                    popupInfo = PopupInfo.Create(
                        this,
                        "about",
                        TextResLang.get(GameConfig.TextResGroupEnum.Popup, 162),
                        PopupType.MANUAL_CANCEL,
                        PopupButtonType.OK,
                        PopupButtonType.NONE);

                    GUIPopupStateHandler.Instance.addPopup(popupInfo);
                }
                else
                {
                    if (GameConfig.ngsPayMethod == GameConfig.NGSPayMethod.EGAMEPAY)
                    {
                        popupInfo = PopupInfo.Create(
                            this,
                            "about",
                            TextResLang.get(GameConfig.TextResGroupEnum.Popup, 117)
                            + "\n" + TextResLang.get(GameConfig.TextResGroupEnum.Popup, 118),
                            PopupType.MANUAL_CANCEL,
                            PopupButtonType.OK,
                            PopupButtonType.NONE);
                        GUIPopupStateHandler.Instance.addPopup(popupInfo);
                        return true;
                    }

                    popupInfo = PopupInfo.Create(
                        this,
                        "about",
                        TextResLang.get(GameConfig.TextResGroupEnum.Popup, 117)
                        + "\n" + TextResLang.get(GameConfig.TextResGroupEnum.Popup, 114),
                        PopupType.MANUAL_CANCEL,
                        PopupButtonType.OK,
                        PopupButtonType.NONE);

                    GUIPopupStateHandler.Instance.addPopup(popupInfo);
                }
                return true;
            }
            else if (componentName == "btnMoreGame")
            {
                // The two plugin pay methods open their own more-games screens, and every other
                // setup shows an info popup.
                if (GameConfig.ngsPayMethod == GameConfig.NGSPayMethod.EGAMEPAY)
                {
                    EGamePayPlugin.moreGame();
                    return true;
                }
                else if (GameConfig.ngsPayMethod == GameConfig.NGSPayMethod.CMPAY)
                {
                    UnityCMPlugin.viewMoreGame();
                    return true;
                }

                PopupInfo popupInfo = PopupInfo.Create(
                    this,
                    "moreGame",
                    TextResLang.get(GameConfig.TextResGroupEnum.Extra, 71),
                    PopupType.MANUAL_CANCEL,
                    PopupButtonType.OK,
                    PopupButtonType.NONE); 
                GUIPopupStateHandler.Instance.addPopup(popupInfo);
                return true;
            }
            else if (componentName == "btnLeaveGame")
            {
                // When offline, the two pay-method plugins take over exit, and the first check
                // wins if both match. In any other case, including every online case, an OK/Cancel
                // confirmation popup decides.
                if (!GameConfig.OnlineMode)
                {
                    if (GameConfig.androidPayMethod == ItemMallManager.AndroidPayMethod.PAY_CM
                        || GameConfig.ngsPayMethod == GameConfig.NGSPayMethod.CMPAY)
                    {    
                        UnityCMPlugin.exitGame();
                        return true;
                    }
                }
 
                if (!GameConfig.OnlineMode)
                {
                   if (GameConfig.ngsPayMethod == GameConfig.NGSPayMethod.EGAMEPAY)
                    {    
                        EGamePayPlugin.exitGame();
                        return true;
                    }
                }
      
                int popuptextKey = 50;

                PopupInfo popupInfo = PopupInfo.Create(
                    this,
                    "exitGame",
                    TextResLang.get(GameConfig.TextResGroupEnum.Popup, popuptextKey),
                    PopupType.MANUAL_CANCEL,
                    PopupButtonType.OK,
                    PopupButtonType.CANCEL);
                GUIPopupStateHandler.Instance.addPopup(popupInfo);
                return true;
            }
            else if (componentName == "btnReport")
            {
                // Two server IDs open a mail link. Others show a contact popup created with no
                // owner.
                if (GameConfig.GameServerID == GameConfig.ServerID.SERVER_ZALROVIK
                    || GameConfig.GameServerID == GameConfig.ServerID.SERVER_ZALROVIK_APPSTORE)
                {
                    Application.OpenURL("mailto:cs@zalrovik.com");
                }
                else
                {
                    PopupInfo popupInfo = PopupInfo.Create(null, "contact",
                        TextResLang.get(GameConfig.TextResGroupEnum.Extra, 53),
                        PopupType.MANUAL_CANCEL,
                        PopupButtonType.OK,
                        PopupButtonType.NONE);
                    GUIPopupStateHandler.Instance.addPopup(popupInfo);
                }
                return true;
            }
            else if (componentName == "btnOfficialSite")
            {
                // Two server IDs open their site, the offline server shows a fixed version text,
                // and the rest show a text resource. None of these popups has an owner.
                if (GameConfig.GameServerID == GameConfig.ServerID.SERVER_ZALROVIK
                    || GameConfig.GameServerID == GameConfig.ServerID.SERVER_ZALROVIK_APPSTORE)
                {
                    Application.OpenURL("http://ws.zalrovik.com");
                }
                else  if (GameConfig.GameServerID == GameConfig.ServerID.SERVER_OFFLINE)
                {
                    PopupInfo popupInfo = PopupInfo.Create(null, "officialSite", "Version Code: \nV1.0a",
                        PopupType.MANUAL_CANCEL,
                        PopupButtonType.OK,
                        PopupButtonType.NONE);
                    GUIPopupStateHandler.Instance.addPopup(popupInfo);
                }
                else
                {
                    PopupInfo popupInfo = PopupInfo.Create(null, "officialSite", TextResLang.get(GameConfig.TextResGroupEnum.Popup, 70),
                        PopupType.MANUAL_CANCEL,
                        PopupButtonType.OK,
                        PopupButtonType.NONE);
                    GUIPopupStateHandler.Instance.addPopup(popupInfo);
                }
                return true;
            }
            else if (componentName == "btnBG")
            {
                GUIMain.Instance.setFreezeGUI(false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// On exitGame's OK it asks Unity to quit, reports the end of the process to analytics if that
    /// is enabled, and then kills the current process; Cancel only closes. help, about and moreGame
    /// return true with no action, and unknown ids return false.
    /// </summary>
    public bool onPopupButtonPressed(string popupId, PopupButtonType popupButton)
    {
        if (popupId == "exitGame")
        {
            if (popupButton == PopupButtonType.OK)
            {
                Application.Quit();
                if (GameConfig.ENABLE_UMENG)
                {
                    Umeng.Analytics.onKillProcess();
                }
                Process.GetCurrentProcess().Kill();                
            }   
            return true;
        }
        else if (popupId == "help" || popupId == "about" || popupId == "moreGame")
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Nothing in this popup is custom-drawn, so no component is claimed.
    /// </summary>
    public override bool onDummyDrawComponent(GUIMain.GUIComponentGroup componentGroup, int listItemIndex, GUIMain.GUIComponent component)
    {
        return false;
    }

    /// <summary>
    /// Only lifts the GUI freeze; the layout groups keep their visibility.
    /// </summary>
    public void hide()
    {
        GUIMain.Instance.setFreezeGUI(false);
    }

    /// <summary>
    /// Must run before any toggle button press, because syncToggleButton uses the buttons cached
    /// here. The mode is stored first, and then the GUI is frozen with PopupSetting as the live
    /// group.
    /// </summary>
    public void display(Mode mode)
    {
        _mode = mode; 

        GUIMain.Instance.setNonFreezableComponentGroup("PopupSetting");
        GUIMain.Instance.setFreezeGUI(true);

        // The five layouts are searched together, guarded only by the All group. Every layout must
        // exist, because all five visibility flags are set below.
        if (_popupSettingAllGroup == null)
        {
            GUIMain.NonFreezableGUIComponentGroup guiComponentGroup = GUIMain.Instance.getNonFreezableGUIComponentGroup(getName());
            GUIComponentGroupData guiComponentGroupData = guiComponentGroup._guiComponentGroupData;
            GUIMain.GUIComponentGroup[] componentGroups = guiComponentGroupData._componentGroupdList;
            for (int i = 0; i < componentGroups.Length; ++i)
            {
                if (componentGroups[i]._groupName == "popupSettingAll")
                {
                    _popupSettingAllGroup = componentGroups[i];
                }
                else if (componentGroups[i]._groupName == "popupSettingNormal")
                {
                    _popupSettingNormalGroup = componentGroups[i];
                }
                else if (componentGroups[i]._groupName == "popupSettingSoundOnly")
                {
                    _popupSettingSoundOnlyGroup = componentGroups[i];
                }
                else if (componentGroups[i]._groupName == "popupSettingIOS")
                {
                    _popupSettingIOSGroup = componentGroups[i];
                }
                else if (componentGroups[i]._groupName == "popupSettingOffline")
                {
                    _popupSettingOfflineGroup = componentGroups[i];
                }
            }
        }

        // Exactly one layout becomes visible, the one that matches the mode.
        _popupSettingAllGroup._visible = _mode == Mode.ALL;
        _popupSettingNormalGroup._visible = _mode == Mode.NORMAL;
        _popupSettingSoundOnlyGroup._visible = _mode == Mode.SOUND_ONLY;
        _popupSettingIOSGroup._visible = _mode == Mode.IOS;
        _popupSettingOfflineGroup._visible = _mode == Mode.OFFLINE;

        switch (_mode)
        {
            case Mode.ALL:
                _popupSettingGroup = _popupSettingAllGroup;
                break;
            case Mode.NORMAL:
                _popupSettingGroup = _popupSettingNormalGroup;
                break;
            case Mode.SOUND_ONLY:
                _popupSettingGroup = _popupSettingSoundOnlyGroup;
                break;
            case Mode.IOS:
                _popupSettingGroup = _popupSettingIOSGroup;
                break;
            case Mode.OFFLINE:
                _popupSettingGroup = _popupSettingOfflineGroup;
                break;
            default:
                break;
        }

        // The buttons are looked up again on every display, so after a mode change the cached
        // buttons belong to the new layout before the sync sets their marks.
        _btnOpenBGMusic = GUIMain.Instance.getGUIComponent(_popupSettingGroup, "btnOpenBGMusic");
        _btnCloseBGMusic = GUIMain.Instance.getGUIComponent(_popupSettingGroup, "btnCloseBGMusic");
        _btnOpenSoundEffect = GUIMain.Instance.getGUIComponent(_popupSettingGroup, "btnOpenSoundEffect");
        _btnCloseSoundEffect = GUIMain.Instance.getGUIComponent(_popupSettingGroup, "btnCloseSoundEffect");
        syncToggleButton();
    }

    /// <summary>
    /// Saves both switches as 1 or 0 under BGMusic and SoundEffect and writes them at once. It then
    /// marks as selected the button for the state that is currently on. Example: with music on,
    /// BGMusic is 1, the open button is unselected and the close button is selected.
    /// </summary>
    private void syncToggleButton()
    {
        PlayerPrefs.SetInt("BGMusic", GameConfig.EnableBackgroundMusic ? 1 : 0);
        PlayerPrefs.SetInt("SoundEffect", GameConfig.EnableSoundEffect ? 1 : 0);
        PlayerPrefs.Save();
        _btnOpenBGMusic._selected = !GameConfig.EnableBackgroundMusic;
        _btnCloseBGMusic._selected = GameConfig.EnableBackgroundMusic;
        _btnOpenSoundEffect._selected = !GameConfig.EnableSoundEffect;
        _btnCloseSoundEffect._selected = GameConfig.EnableSoundEffect;
    }
}
