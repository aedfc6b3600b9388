/*
 * Runs a paid draw popup that takes a fixed gold-coin price, draws supporters from a loaded pool
 * and reveals them one at a time. display() requests the pool list if none is cached, adds an
 * AudioSource and switches to NORMAL. Update then freezes the rest of the GUI, leaving this
 * handler's group live until hidePopup lifts the freeze. The draw button takes the coins, enters
 * DRAWING and starts drawBoxGroup, which waits for the pool and passes the outcome to
 * drawItemmallBoxGroupResult. That starts drawAnmation, which raises _maxDisplayCount step by step
 * and ends in DRAWED; tapping a revealed icon opens DISPLAY_CARD.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GUIPopupEggListTeamStateHandler : GUIStateHandler
{
    /// <summary>
    /// Awake destroys the GameObject of any later copy, and OnDestroy clears this field only while
    /// it still points at this handler.
    /// </summary>
    private static GUIPopupEggListTeamStateHandler _instance;

    /// <summary>
    /// Stays null until loadItemmallBoxGroupResult succeeds; once it is set, display() no longer
    /// requests the pool.
    /// </summary>
    private List<GameItemmallEggPoolData.Data> _itemmallBoxGroupDataList;

    private bool _drawCardMenu;

    /// <summary>
    /// changeMode sets this together with group visibility and sounds, while hidePopup writes
    /// NORMAL here directly.
    /// </summary>
    private Mode _selectedMode;
    
    private AudioSource _audio;

    /// <summary>
    /// NORMAL shows the first content group and every other mode shows the second. DRAWING runs
    /// from the button press to the end of the reveal, DRAWED is the finished result, and
    /// DISPLAY_CARD also shows the popupCard group.
    /// </summary>
    public enum Mode
    {
        NORMAL,
        DRAWING,
        DRAWED,
        DISPLAY_CARD,
    }

    /// <summary>
    /// While true, Update freezes the GUI again whenever it finds it unfrozen; display() sets it
    /// and hidePopup clears it.
    /// </summary>
    private bool _drawingEggPool = false;

    /// <summary>
    /// Set when the pool load reports failure, which ends the wait loop in drawBoxGroup.
    /// </summary>
    private bool _loadItemmallBoxGroupFailed = false;

    /// <summary>
    /// Number of drawn supporters revealed so far; drawAnmation counts it up from 0, and the icon
    /// and tips drawing compare against it.
    /// </summary>
    int _maxDisplayCount = 0;

	private GUIMain.GUIComponentGroup _popupCardGroup;

    //确定获得支援者列表
    List<ItemCharSupporterInfo> _itemCharSupporterInfoList;

	/// <summary>
	/// _group1 is eggListTeamContent and _group2 is eggListTeamContent2, both found in init, so
	/// init must run before changeMode sets their visibility.
	/// </summary>
	private GUIMain.GUIComponentGroup _group1;
	private GUIMain.GUIComponentGroup _group2;

    /// <summary>
    /// Price of one draw; the same amount is refunded when a draw fails and is reported to
    /// analytics when it succeeds.
    /// </summary>
    private int GOLDCOIN_REQ = 88;
    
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

    public static GUIPopupEggListTeamStateHandler Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Runs every frame, so if another call unfreezes the GUI while the popup is open, the next
    /// frame freezes it again with only this popup's group active.
    /// </summary>
    private void Update()
    {
        if (!GUIMain.Instance._freezeGUI && _drawingEggPool)
        {
            GUIMain.Instance.setNonFreezableComponentGroup(getName());
            GUIMain.Instance.setFreezeGUI(true);
        }      
    }

    public override void init()
	{
		_group1 = getNonFreezableComponentGroup(getName(), "eggListTeamContent");
		_group2 = getNonFreezableComponentGroup(getName(),"eggListTeamContent2");
	}
    
    public override string getName()
    {
        return "PopupEggTeamList";
    }

    /// <summary>
    /// Draw and back respond only in NORMAL and DRAWED, so presses during DRAWING or DISPLAY_CARD
    /// fall through and return false.
    /// </summary>
    public override bool onButtonPressed(GUIMain.GUIComponentGroup componentGroup, int listItemIndex, GUIMain.GUIComponent component)
    {
        string groupName = componentGroup._groupName;
        string componentName = component._name;
        
        if (groupName == "eggListTeamContent" || groupName == "eggListTeamContent2")
        {
            if (_selectedMode == Mode.NORMAL || _selectedMode == Mode.DRAWED)
            {
                if (componentName == "btnDraw")
                {
                    // Example: with 100 coins, 88 are removed and the draw starts; with 50 coins
                    // nothing is removed and the charge page is asked for the missing 38.
                    if (Inventory.mainInstance.goldcoin >= GOLDCOIN_REQ)
                    {
                        Inventory.mainInstance.removeQuantityResource(Inventory.QuantityResourceEnum.GOLDCOIN, GOLDCOIN_REQ);
                        changeMode(Mode.DRAWING);
                        // The mode changes before the coroutine starts, so the start sound plays
                        // and the reveal count is reset to 0 before any result arrives.
                        StartCoroutine(drawBoxGroup());
                    }
                    else
                    {
                        GUIMainEventHandler.Instance.ShowPopUpSellPage("chargeGoldcoin", GOLDCOIN_REQ - Inventory.mainInstance.goldcoin);
                    }
                    return true;
                }
                else if (componentName == "btnBack")
                {
                    hidePopup();
                    return true;
                }
            }
        }
        return false;
    }

    public override bool onDummyDrawComponent(GUIMain.GUIComponentGroup componentGroup, int listItemIndex, GUIMain.GUIComponent component)
    {
        string groupName = componentGroup._groupName;
        string componentName = component._name;
        Rect rect = component._rect;

        if (groupName == "eggListTeamContent2")
        {
            if (componentName == "tips")
            {
                // The tips line names only the first drawn supporter and appears only once the
                // reveal count has reached the full list size.
                if (_selectedMode != Mode.NORMAL && _itemCharSupporterInfoList != null && _itemCharSupporterInfoList.Count > 0
                    && _maxDisplayCount >= _itemCharSupporterInfoList.Count)
                {
                    ItemCharSupporterInfo itemCharSupporterInfo = _itemCharSupporterInfoList[0];
                    GUI.Label(rect, string.Format(TextResLang.get(GameConfig.TextResGroupEnum.Extra, 52), itemCharSupporterInfo.getDisplayName(TextResLang.textResInstance)) 
                        + TextResLang.get(GameConfig.TextResGroupEnum.Extra, 99),
                        GUIMain._middleCenterLabel);
                }
                return true;
            }
            else if (componentName == "icon")
            {
                if(_itemCharSupporterInfoList != null)
                {
                    // Three slot frames are always drawn 160 units apart. A slot gets an icon,
                    // inset by 3 and sized 62 by 62, only when the list has that entry and the
                    // reveal has reached it. Example: with 2 supporters and _maxDisplayCount 1,
                    // slot 0 shows an icon and slots 1 and 2 show only frames.
                    for(int n = 0; n < 3; n++){
                        Rect r = rect;
                        r.x += n * 160; 
                        GUI.DrawTexture(r, component._texture2DList[0]);

                        if (_itemCharSupporterInfoList.Count > n && n < _maxDisplayCount)
                        {
                            r.x += 3;
                            r.y += 3;
                            r.width = 62;
                            r.height = 62;
	                        ItemCharSupporterInfo itemCharSupporterInfo = _itemCharSupporterInfoList[n];
	                        GUI.DrawTexture(r, itemCharSupporterInfo.getDisplayIcon());
	    
	                        // Tapping a shown icon passes that supporter to the card popup and
	                        // switches to DISPLAY_CARD, which makes the card group visible.
	                        if (GUIMain.Instance.drawDummyButton(r))
	                        {
	                            GUIPopupCardStateHandler.Instance.setItemCharSupporterInfo(itemCharSupporterInfo);
	                            changeMode(Mode.DISPLAY_CARD);
	                        }
                        }
                    }
                }
                return true;
            }
        }
        else if (groupName == "eggListTeamBg")
        {
            if (componentName == "bg")
            {
                if (_selectedMode != Mode.DISPLAY_CARD)
                {
                    // Leaves the group and resets the matrix so the texture fills the whole screen
                    // in pixels. It then restores the matrix and reopens a group with the same
                    // rect so that later drawing in this group still lines up.
                    GUI.EndGroup();
                    Matrix4x4 oldMatrix = GUI.matrix;
                    GUI.matrix = Matrix4x4.identity;
                    Rect r = rect;
                    r.x = r.y = 0;
                    r.width = Screen.width;
                    r.height = Screen.height;
                    GUI.DrawTexture(r, component._texture2DList[0]);
                    GUI.matrix = oldMatrix;
                    GUI.BeginGroup(rect);
                }
                return true;
            }
            else if (componentName == "dummyBtn")
            {
                // In DISPLAY_CARD the whole group rect works as one invisible button, and a tap
                // there closes the card by going back to DRAWED.
                if (_selectedMode == Mode.DISPLAY_CARD)
                {
                    Rect btnRect = componentGroup._groupRect;
                    if (GUIMain.Instance.drawDummyButton(btnRect))
                    {
                        changeMode(Mode.DRAWED);
                    }
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Each call returns to NORMAL and sets _drawingEggPool so that Update freezes the GUI on the
    /// next frame. The pool is requested only while the cached list is null, and one AudioSource is
    /// added and kept until hidePopup destroys it.
    /// </summary>
    public void display()
    {
        if (_itemmallBoxGroupDataList == null)
            OfflineManager.Instance.ResourceLoader.loadItemmallBoxGroup(loadItemmallBoxGroupResult);
        if(_audio == null)
        {
            _audio = gameObject.AddComponent<AudioSource>();
        }
        _drawingEggPool = true;
        changeMode(Mode.NORMAL);
    }

    /// <summary>
    /// Sounds depend on both the old and the new mode: leaving DRAWING plays the stop sound, and
    /// entering DRAWING plays the start sound and clears the reveal count. Example: DRAWING to
    /// DRAWED plays only the stop sound, and DRAWED to DRAWING plays only the start sound.
    /// Visibility of both content groups and the card group is reset on every call.
    /// </summary>
    private void changeMode(Mode mode)
    {
        switch (_selectedMode)
        {
            case Mode.DRAWING:
                if (GameConfig.EnableSoundEffect)
                {
                    _audio.clip = GUIMainEventHandler.Instance._audioStopSlotMachine;
                    _audio.Play();
                }
                break;
            default:
                break;
        }
        _selectedMode = mode;
        _group1._visible = _selectedMode == Mode.NORMAL;
        _group2._visible = _selectedMode != Mode.NORMAL;

		switch(mode)
        {
            case Mode.DRAWING:
                
                _maxDisplayCount = 0;
                if (GameConfig.EnableSoundEffect)
                {
                    _audio.clip = GUIMainEventHandler.Instance._audioStartSlotMachine;
                    _audio.Play();
                }
                break;
            default:
                break;
        }
        setDisplayCard(_selectedMode == Mode.DISPLAY_CARD);
    }
    
    void rouleteTimeIsUp()
    {
        changeMode(Mode.DRAWED);
    }


	/// <summary>
	/// Spreads one second over the entries. Example: with 3 supporters each wait is 1/3 s, and the
	/// count goes 1, 2, 3 after successive waits. The reveal takes four waits, about 4/3 s in all,
	/// before it moves to DRAWED.
	/// </summary>
	IEnumerator drawAnmation(int maxCount)
    {
        _maxDisplayCount = 0;
		float waitTime = 1f/maxCount;
		yield return new WaitForSeconds(waitTime);
		for(int i=0; i<maxCount; i++){
			_maxDisplayCount = i+1;
			yield return new WaitForSeconds(waitTime);
		}
        rouleteTimeIsUp();
    }

    IEnumerator drawBoxGroup()
    {
        // This polls once per frame until loadItemmallBoxGroupResult has stored the pool list,
        // which display() requests, or has reported that loading it failed, which fails the draw.
        while (_itemmallBoxGroupDataList == null && !_loadItemmallBoxGroupFailed) { yield return 0; }
        if (_itemmallBoxGroupDataList == null)
            drawItemmallBoxGroupResult(false, null);
        else
            OfflineManager.Instance.drawItemmallBoxGroup(_itemmallBoxGroupDataList, drawItemmallBoxGroupResult);
    }

    /// <summary>
    /// Receives the draw outcome, either from drawBoxGroup directly or as the callback handed to
    /// the offline manager. On success it keeps the drawn list and starts the timed reveal.
    /// </summary>
    public void drawItemmallBoxGroupResult(bool result, List<ItemCharSupporterInfo> buyItemmallData)
    {
        if (result)
        {
            _itemCharSupporterInfoList = buyItemmallData;
			StartCoroutine(drawAnmation(_itemCharSupporterInfoList.Count));
            if (GameConfig.ENABLE_UMENG)
            {
                // Records one use together with the coin price, and only when the analytics switch
                // is on.
                Umeng.GA.Use("itemmallBoxGroup", 1, GOLDCOIN_REQ);
            }
        }
        else
        {
            // A failed draw gives the coins back and leaves DRAWING, so draw and back work again.
            Inventory.mainInstance.addQuantityResource(Inventory.QuantityResourceEnum.GOLDCOIN, GOLDCOIN_REQ);
            changeMode(Mode.NORMAL);
        }
    }

    /// <summary>
    /// Releases the AudioSource, lifts the GUI freeze and clears _drawingEggPool so that Update
    /// stops freezing again. The mode is written directly, so no sound plays and group visibility
    /// stays as it is until the next display().
    /// </summary>
    private void hidePopup()
    {
        _selectedMode = Mode.NORMAL;
        if (_audio != null)
        {
            Destroy(_audio);
            _audio = null;
        }
        GUIMain.Instance.setFreezeGUI(false);
        _drawingEggPool = false;
    }

    /// <summary>
    /// Finds the popupCard group by name on the first call and caches it. If no group has that
    /// name, the field stays null, the search repeats on each call, and visibility is not touched.
    /// </summary>
    private void setDisplayCard(bool flag)
    {
        if (_popupCardGroup == null)
        {
            GUIMain.NonFreezableGUIComponentGroup guiComponentGroup = GUIMain.Instance.getNonFreezableGUIComponentGroup(getName());
            GUIComponentGroupData guiComponentGroupData = guiComponentGroup._guiComponentGroupData;
            GUIMain.GUIComponentGroup[] componentGroups = guiComponentGroupData._componentGroupdList;
            for (int i = 0; i < componentGroups.Length; ++i)
            {
                if (componentGroups[i]._groupName == "popupCard")
                {
                    _popupCardGroup = componentGroups[i];
                    break;
                }
            }
        }

        if (_popupCardGroup != null)
        {            
            _popupCardGroup._visible = flag;
        }
    }

    /// <summary>
    /// A failure sets the flag that ends drawBoxGroup's wait. A success clears the flag and stores
    /// the pool list, read by casting the connection data.
    /// </summary>
    private void loadItemmallBoxGroupResult(bool result, GameConnectionData loadItemmallBoxGroupData)
    {
        _loadItemmallBoxGroupFailed = !result;
        if (result)
        {
            _itemmallBoxGroupDataList = ((GameItemmallBoxGroupData)loadItemmallBoxGroupData)._dataList;
        }
    }

	/// <summary>
	/// Linear search of the parent's non-freezable group for the first child with the given name,
	/// returning null when none matches.
	/// </summary>
	public GUIMain.GUIComponentGroup getNonFreezableComponentGroup(string parentGroupName, string groupName)
	{
		GUIMain.NonFreezableGUIComponentGroup guiComponentGroup = GUIMain.Instance.getNonFreezableGUIComponentGroup(parentGroupName);
		GUIComponentGroupData guiComponentGroupData = guiComponentGroup._guiComponentGroupData;
		GUIMain.GUIComponentGroup[] componentGroups = guiComponentGroupData._componentGroupdList;
		for (int i = 0; i < componentGroups.Length; ++i)
        {
			if (componentGroups[i]._groupName == groupName)
            {
				return componentGroups[i];
			}
		}	
		return null;	
	}
}
