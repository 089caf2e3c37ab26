/*
 * Base for menus that are open one at a time. ShowMenue broadcasts "MenueOpened" with itself, and
 * every other enabled menu closes on that message; "DisableMenus" closes a menu and keeps it from
 * opening until "EnableMenus" arrives. Update toggles the menu with HotKey and, while it is
 * visible, runs each action in _hotkeys whose key went down this frame. MenueVisibilityChanged
 * tells subclasses when and why visibility changed.
 */
using UnityEngine;
using System.Collections.Generic;

 public class GUIMenue : MonoBehaviour {

	protected bool _mouseOver;
	protected float _fourthOfScreenWidth;
	protected float _fourthOfScreenHeight;
	/// <summary>
	/// Maps a key name for Input.GetKeyDown to an action; subclasses fill it in Start, and a key
	/// may be added once, as Dictionary.Add throws on a duplicate.
	/// </summary>
	protected Dictionary<string, System.Action> _hotkeys;
	private bool _showMenue = false;

	protected bool _menusEnabled = true;
	public KeyCode HotKey;
	
	protected event MenueVisibilityChangedEventHandler MenueVisibilityChanged;

    protected delegate void MenueVisibilityChangedEventHandler(object sender, MenueVisibilityChangedEventArgs e);

	public bool Visible 
	{
        get
		{
			return this._showMenue;
		}
	}

	public bool MouseOver
	{
	    get { return _mouseOver; }
	}
	
	protected void OnEnable()
	{
	    // The hotkey table is made on the first enable and kept. Subclasses fill it in Start, which
	    // runs after OnEnable.
	    if (_hotkeys == null)
	        _hotkeys = new Dictionary<string, System.Action>();

		Messenger<GUIMenue>.AddListener("MenueOpened", OtherMenueOpenedEventHandler);
		Messenger.AddListener("EnableMenus", EnableMenusEventHandler);
		Messenger.AddListener("DisableMenus", DisableMenusEventHandler);
	}
	
	protected void OnDisable()
	{
		Messenger<GUIMenue>.RemoveListener("MenueOpened", OtherMenueOpenedEventHandler);
		Messenger.RemoveListener("EnableMenus", EnableMenusEventHandler);
		Messenger.RemoveListener("DisableMenus", DisableMenusEventHandler);
	}
	
	public virtual void ShowMenue()
	{
		if (!_menusEnabled)
		{
			return;
		}
	
		// Broadcast even when already visible, so other menus still close; the event below fires
		// only on an actual change.
		Messenger<GUIMenue>.Broadcast("MenueOpened", this);
		// check if this instance is already visible
		if (!Visible)
		{
			_showMenue = true;
			
			if (MenueVisibilityChanged != null)
			{
				MenueVisibilityChanged(this, new MenueVisibilityChangedEventArgs(Visible, MenueVisibilityChangedEventArgs.ReasonForVisibilityChange.MenueOpened));
			}
		}
	}
	
	public virtual void CloseMenue()
	{
		CloseMenue(new MenueVisibilityChangedEventArgs(false, MenueVisibilityChangedEventArgs.ReasonForVisibilityChange.ClosedByUser));
	}
	
	protected virtual void CloseMenue(MenueVisibilityChangedEventArgs e)
	{
        // check if this instance is already visible
		if (Visible)
		{
           _showMenue = false;

            if (MenueVisibilityChanged != null)
            {
                MenueVisibilityChanged(this, e);
            }
        }
    }
	

	private void EnableMenusEventHandler()
	{
		_menusEnabled = true;
	}
	
	private void DisableMenusEventHandler()
	{
	    _menusEnabled = false;
	    // Closes with the ClosedByUser reason, as CloseMenue() passes it.
	    CloseMenue();
	}

	private void OtherMenueOpenedEventHandler(GUIMenue sender)
	{
		if (sender == this)
	    {
	        return;
	    }

	    CloseMenue(new MenueVisibilityChangedEventArgs(false, MenueVisibilityChangedEventArgs.ReasonForVisibilityChange.AnotherMenueIsOpening));
	}
	
	
	protected virtual void Update()
	{
	    // KeyCode.None means the menu has no toggle key.
	    if (HotKey != KeyCode.None)
        {
            if (Input.GetKeyDown(HotKey))
            {
                if (!Visible)
                {
                    ShowMenue();
                }
                else
                {
                    CloseMenue();
                }
                
            }
        }
	     
	    if (Visible)
	    {
            // Hotkeys act only while this menu is visible, so keys shared by several menus only
            // trigger in the open one.
            foreach (KeyValuePair<string, System.Action> pair in _hotkeys)
            {
                if (Input.GetKeyDown(pair.Key))
                {
                    pair.Value();
                }
            }
        }
    }
}


	
	
	
/// <summary>
/// Carries the new visibility and the reason for it to MenueVisibilityChanged handlers.
/// </summary>
public class MenueVisibilityChangedEventArgs
{
    public enum ReasonForVisibilityChange
	{
		MenueOpened,
		AnotherMenueIsOpening,
		ChangedToSubmenue,
		ClosedByUser
	}

	public MenueVisibilityChangedEventArgs(bool visible, ReasonForVisibilityChange reason)
	{
		Visible = visible;
		Reason = reason;
	}

	public bool Visible { get; set; }
	public ReasonForVisibilityChange Reason { get; set; }
}
