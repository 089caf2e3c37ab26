using Level;
using ObjectPool;
using ObjectPool.Projectiles;
using ItemPool;
using Tools;
using UnityEditorFassade;
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Shop menu drawn with immediate-mode GUI over a static 3D shop scene; button areas come from
/// colliders projected into screen space each frame.
/// </summary>
public class GUIShop : GUIMenue {
	
	// Some static fields to express some usage information
	private const string UsageDescription = "Use the left/right arrow-keys to switch items. Press 1, 2 and 3 to install the selected weapon in the corresponding item-slot.\n";
	
	// public variables
	public GUISkin ShopSkin;
	public GUIStyle UsageDescriptionStyle;
	public Texture2D DefaultItemPicture;
	public Texture2D ShopBackground;
	public GUIStaticShopElements StaticShop;
	
	// private variables
	private Vector2 _weaponInfoScrollPosition;
	private Vector2 _scrollViewPosition = Vector2.zero;
	// true when the GUI was already updated
	private bool _itemsUpdated;
	// a tmp buffer for items received from the logic interface
	private List<IItem> _availableItems;
	// current list of selected items
	private List<IItem> _affordableItems;
	private int _selectedItemIndex;
	private int _currentMoney;
	// currently selected item
	private IItem _selectedItem;
	private PlayerShip _playerShip;
	private ShipItemSlot[] _shipItemSlotsWorkingCopy;
	private string[] _itemSlots;
	private int _currentSelection;
	// a collection of all rects relating to ItemSlot-Buttons 
	private Dictionary<ShipItemSlot,Rect> _itemSlotButtonRects; 
	// a collection of all Upgrade Buttons 
	private Dictionary<string,Rect> _upgradeButtonRects; 
	
	/// <summary>
	/// called as soon as script is loaded
	/// </summary>
	private void Start () {
		// register event
		MenueVisibilityChanged += VisibilityChangedEventHandler;
		
		// Initialize some variables
		_fourthOfScreenWidth = Screen.width / 4;
		_fourthOfScreenHeight = Screen.height / 4;
		_itemSlotButtonRects = new Dictionary<ShipItemSlot, Rect>();
		_upgradeButtonRects = new Dictionary<string, Rect>();
	}
	
	public override void CloseMenue ()
	{
		// closing the menue is easy...
		base.CloseMenue ();
	}

	public override void ShowMenue ()
	{
		// If menues are disabled: return
		if (!_menusEnabled) {
			return;
		}
		
		// Show the menue
		base.ShowMenue ();
		
		// Show static shop ship in background
		StaticShop.ShowShop();
	}
	
	/// <summary>
	/// Initializes the GUI item list
	/// </summary>
	private void InitializeGUI()
	{
		// We do not want to spam the frame with this code: only do it once per OnGUI-Call
		if (Event.current.type == EventType.Layout)
		{
			// Get the Money of the Player
			_playerShip = GameLogicCoreInterface.PlayerInput.GetPlayerShipReference() as PlayerShip;
			_currentMoney = GameLogicCoreInterface.PlayerInput.Money;
			
			// A missing ship leaves the previous slot arrays in place; OnGUI checks _playerShip
			// before any drawing that uses them.
			if (_playerShip == null)
			{
				return;
			}
					
			// Slot list and names are rebuilt only on Layout events so every event of one OnGUI
			// pass sees the same arrays.
			_shipItemSlotsWorkingCopy = _playerShip.GetAvailableItemSlots();
			
			_itemSlots = new string[_shipItemSlotsWorkingCopy.Length];
			for (int i = 0; i < _itemSlots.Length; i++) 
			{
				_itemSlots[i] = Enum.GetName(typeof(ShipItemSlot), _shipItemSlotsWorkingCopy[i]).ToUpper ();
			}
		}
	}

	/// <summary>
	/// Visibilities the changed event handler.
	/// </summary>
	/// <param name='sender'>
	/// Sender.
	/// </param>
	/// <param name='e'>
	/// Event args.
	/// </param>
	private void VisibilityChangedEventHandler (object sender, MenueVisibilityChangedEventArgs e)
	{
		if (e.Visible) {
			// if we use the mouse to controle the ship, the cursor has to be unhidden in menues!
			// when we the ShipControlsBase class we MUST make shure that this code is called
			if (ShipControlsBase.MouseControls) {
				Screen.showCursor = true;				
			}
			// Pauses the game while the shop is open; only a close by the user restores timeScale
			// to 1.
			Time.timeScale = 0;
			// update available items and remove the ones which would be to expensive for the player
			if (!_itemsUpdated) {
				_itemsUpdated = true;
				UpdateAvailableItems ();
			}
		} else {
			StaticShop.HideShop();
			// Closes for other reasons keep the game paused, keep the cursor and keep the cached
			// item list.
			if (e.Reason == MenueVisibilityChangedEventArgs.ReasonForVisibilityChange.ClosedByUser) {
				// if we use the mouse to controle the ship, the cursor has to be hidden again
				// when we the ShipControlsBase class we MUST make shure that this code is called
				if (ShipControlsBase.MouseControls) {
					Screen.showCursor = false;
				}
				_itemsUpdated = false;
				Time.timeScale = 1;
			}
		}
	}

	/// <summary>
	/// Updates the available items (This is time-consuming!).
	/// </summary>
	private void UpdateAvailableItems ()
	{
		_availableItems = GameLogicCoreInterface.PlayerInput.GetAllItems ();
	}
	
	/// <summary>
	/// Draws the weapon info.
	/// </summary>
	private void DrawWeaponInfo ()
	{		
		// Only rigidbody weapons get projectile details; other items show nothing in this scroll
		// view.
		if (_selectedItem is RigidbodyBasedWeapon) {
			Transform projectileReference = ((RigidbodyBasedWeapon) _selectedItem).ProjectileReference;
			ProjectileBase projectile = projectileReference.GetComponent<ProjectileBase> ();
			if (projectile == null) {
				// Thrown while drawing GUI, so a misconfigured weapon prefab breaks the whole shop
				// panel for that item.
				throw new ArgumentException ("Referenced projectile on this weapon has no ProjectileBase script attached!");
			}
			if (_selectedItem is MultiProjectileRigidbodyBasedWeapon) {
				MultiProjectileRigidbodyBasedWeapon multiProjectileWeapon = (MultiProjectileRigidbodyBasedWeapon) _selectedItem;
				// Spread is shown as the sum of both spread components, e.g. x 2 and y 3 display
				// as 5.
				float spreadAmount = multiProjectileWeapon.WeaponSpread.x + multiProjectileWeapon.WeaponSpread.y;
				GUILayout.Label ("Number of Projectiles: " + multiProjectileWeapon.NumberOfProjectiles);
				GUILayout.Label ("Delay between shots: " + multiProjectileWeapon.SpawnDelay + " seconds");
				GUILayout.Label ("Weapon Spread: " + spreadAmount);
			}
			GUILayout.Label (projectile.Info);
		}
	}
	
	/// <summary>
	/// Draws the update downgrade status.
	/// </summary>
	private void DrawShipUpdgradeStatus ()
	{
		GUILayout.Label ("Installed Upgrades:");
		GUILayout.Label ("Armor-Level: " + _playerShip.ArmorUpgrades);
		GUILayout.Label ("Heatsink-Level: " + _playerShip.HeatSinkUpgrades);
		GUILayout.Label ("MainEngine-Level: " + _playerShip.MainEngineUpgrades);
	}
	
	/// <summary>
	/// Draws the ship items status.
	/// </summary>
	private void DrawShipItemsStatus ()
	{
		GUILayout.Label ("Equipped Items: ");
		for (int i = 0; i < _itemSlots.Length; i++) {
			// Assumes every listed slot holds an item; an empty slot would throw here.
			GUILayout.Label (_itemSlots[i] + ": " + _playerShip.GetItem(_shipItemSlotsWorkingCopy[i]).Name);
		}
	}
		
	/// <summary>
	/// Draws the ship status.
	/// </summary>
	private void DrawShipStatus ()
	{
		GUILayout.BeginVertical ();
		GUILayout.Label (UsageDescription, UsageDescriptionStyle);
		GUILayout.BeginHorizontal ();
		GUILayout.BeginVertical ();
		DrawShipItemsStatus ();
		GUILayout.EndVertical ();
		GUILayout.BeginVertical ();
		DrawShipUpdgradeStatus ();
		GUILayout.EndVertical ();
		GUILayout.EndHorizontal ();
		GUILayout.EndVertical ();
	}

	/// <summary>
	/// Draws all available items.
	/// </summary>
	private void DrawItemSelectionListGUI ()
	{
		GUILayout.BeginVertical ();
		GUILayout.Label ("Credits: " + _currentMoney);
		// Navigation
		GUILayout.BeginHorizontal ();
		// Draw Buttons for navigating inside the Item list
		if (GUILayout.Button ("< Previous Item")) {
			SelectPreviousItem ();
		}
		if (GUILayout.Button ("Next Item >")) {
			SelectNextItem ();
		}
		GUILayout.EndHorizontal ();
		
		// Draw Item Informations
		GUILayout.BeginHorizontal ();
		if(_selectedItem.Picture)
		{
			GUILayout.Box (new GUIContent (_selectedItem.Picture), GUILayout.Height (_fourthOfScreenHeight / 2), GUILayout.Width (_fourthOfScreenWidth / 2));			
		}
		else
		{
			// Without an item picture the default texture is boxed at its natural size rather than
			// the scaled size.
			GUILayout.Box (new GUIContent (DefaultItemPicture));						
		}
		GUILayout.BeginVertical (GUILayout.MaxHeight (_fourthOfScreenHeight / 2));
		GUILayout.Label (_selectedItem.Name);
		GUILayout.Label ("Price: " + _selectedItem.Price + " Credits");
		GUILayout.Label ("Heat generated: " + _selectedItem.HeatGenerated + " per Use");
		GUILayout.EndVertical ();
		GUILayout.EndHorizontal ();
		GUILayout.BeginVertical ();
		_weaponInfoScrollPosition = GUILayout.BeginScrollView (_weaponInfoScrollPosition);
		DrawWeaponInfo ();
		GUILayout.EndScrollView ();
		GUILayout.Label (string.Empty);
		GUILayout.Label ("Description: ");
		GUILayout.Label (string.Empty);
		_scrollViewPosition = GUILayout.BeginScrollView (_scrollViewPosition);
		GUILayout.Label (_selectedItem.Description);
		GUILayout.EndScrollView ();	
		GUILayout.EndVertical ();
		
		GUILayout.FlexibleSpace ();
		GUILayout.EndVertical ();
	}
		
	/// <summary>
	/// Jump to the next index in the _selectedItems list
	/// </summary>
	private void SelectNextItem ()
	{
		// check if we are at the end of the list
		if (_selectedItemIndex + 1 >= _availableItems.Count) {
			_selectedItemIndex = 0;
		} else {
			_selectedItemIndex++;
		}
		_selectedItem = _availableItems [_selectedItemIndex];
	}
	
	/// <summary>
	/// Jump to the Previous index in the _selectedItems list
	/// </summary>
	private void SelectPreviousItem ()
	{
		// check if we are at the end of the list
		if (_selectedItemIndex - 1 < 0) {
			_selectedItemIndex = _availableItems.Count - 1;
		} else {
			_selectedItemIndex--;
		}
		_selectedItem = _availableItems [_selectedItemIndex];
	}
	
	private void LateUpdate()
	{
		// No input here.. move along..
		if (!Visible) {
			return;
		}
		
		// Scroll in Weapon List
		if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown (KeyCode.A)) {
			SelectPreviousItem ();
		} else 
		if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown (KeyCode.D)) {
			SelectNextItem ();
		}
		
		// A destroyed ship has no slots to buy into; OnGUI tells the player so.
		if (_playerShip == null) {
			return;
		}
		
		// Buy weapon
		if (Input.GetKeyDown("1") && _currentMoney + GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().GetItem(ShipItemSlot.right).Price >= _selectedItem.Price)
		{
			GameLogicCoreInterface.PlayerInput.BuyItem(_selectedItem,ShipItemSlot.right);
		}			
		if (Input.GetKeyDown("2") && _currentMoney + GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().GetItem(ShipItemSlot.front).Price >= _selectedItem.Price)
		{
			GameLogicCoreInterface.PlayerInput.BuyItem(_selectedItem,ShipItemSlot.front);
		}
		if (Input.GetKeyDown("3") && _currentMoney + GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().GetItem(ShipItemSlot.left).Price >= _selectedItem.Price)
		{
			GameLogicCoreInterface.PlayerInput.BuyItem(_selectedItem,ShipItemSlot.left);
		}
	}
	
	public void OnGUI ()
	{
		GUI.skin = ShopSkin;
		
		// No GUI here.. move along..
		if (!Visible)
		{
			return;
		}
		
		// Initialize some variables
		InitializeGUI();
		
		// Initialize Item-Selection
		if ((Item)_selectedItem == null) {
			_selectedItemIndex = 0;
			_selectedItem = _availableItems [_selectedItemIndex];
		}
				
		// Calculate the Rect coordinates of the shops 2D GUI Elements (Colliders in screen space)
		Rect itemSelectionMenueRect = GUITools.GetRectFromCollider (StaticShop.StaticGUICamera,StaticShop.ItemSelectionMenue);
		Rect shipStatusRect = GUITools.GetRectFromCollider (StaticShop.StaticGUICamera,StaticShop.ShipStatus);
		// Right maps to the InstallLeftButton collider and Left to InstallRightButton; keep this
		// crossing in mind when changing the scene.
		_itemSlotButtonRects[ShipItemSlot.right] = GUITools.GetRectFromCollider (StaticShop.StaticGUICamera,StaticShop.InstallLeftButton);
		_itemSlotButtonRects[ShipItemSlot.left] = GUITools.GetRectFromCollider (StaticShop.StaticGUICamera,StaticShop.InstallRightButton);
		_itemSlotButtonRects[ShipItemSlot.front] = GUITools.GetRectFromCollider (StaticShop.StaticGUICamera,StaticShop.InstallFrontButton);
		_upgradeButtonRects["Upgrade Armor"] = GUITools.GetRectFromCollider (StaticShop.StaticGUICamera,StaticShop.UpgradeArmor);
		_upgradeButtonRects["Upgrade Heatsink"] = GUITools.GetRectFromCollider (StaticShop.StaticGUICamera,StaticShop.UpgradeHeatsink);
		_upgradeButtonRects["Upgrade Engine"] = GUITools.GetRectFromCollider (StaticShop.StaticGUICamera,StaticShop.UpgradeEngine);
		
		// Reset every GUI event, then set if the mouse is over any shop area or install button.
		_mouseOver = false;
		
		if (itemSelectionMenueRect.Contains(Event.current.mousePosition))
		{
			_mouseOver = true;
		}
		if (shipStatusRect.Contains(Event.current.mousePosition))
		{
			_mouseOver = true;
		}		
		
		// Item Selection GUI
		GUILayout.BeginArea (itemSelectionMenueRect);
		// A destroyed ship stops drawing here, so the status panel and all buy and upgrade buttons
		// are skipped.
		if (_playerShip == null)
		{
			// Maybe the player is shot down, dont draw an ItemSelectionList, there is no interchange with a ship at this moment!
			GUILayout.Label("Your ship is currently destroyed. This means you can't buy items or upgrade it until it is respawned.");
			GUILayout.EndArea();
			return;
		}		
		DrawItemSelectionListGUI();
		GUILayout.EndArea();
		
		// Show Ship items and ship upgrades
		GUILayout.BeginArea(shipStatusRect);
		DrawShipStatus ();			
		GUILayout.EndArea();
		
		// Items-Install buttons
		foreach (KeyValuePair<ShipItemSlot,Rect> kvp in _itemSlotButtonRects) {
			if (kvp.Value.Contains(Event.current.mousePosition))
			{
				_mouseOver = true;
			}				
			// Disables the slot button when money plus the installed item's price cannot cover the
			// selected item.
			if (_currentMoney + GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().GetItem(kvp.Key).Price < _selectedItem.Price)
			{
				GUI.enabled = false;
			}					
			if (GUI.Button(kvp.Value, new GUIContent(_playerShip.GetItem(kvp.Key).Picture))) {
				GameLogicCoreInterface.PlayerInput.BuyItem(_selectedItem,kvp.Key);
			}
			// GUI.enabled is global state; it is restored after each button so later controls are
			// not left disabled.
			GUI.enabled = true;
		}
		
		// "Upgrade Armor" Button
		if (_currentMoney < GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().ArmorUpgradeCost)
		{
			GUI.enabled = false;
		}
		// upgrade armor
		if (GUI.Button(_upgradeButtonRects["Upgrade Armor"],"Upgrade Armor"))
		{
			GameLogicCoreInterface.PlayerInput.UpgradeArmor();
		}
		GUI.enabled = true;
		// "Upgrade Heatsink" Button
		if (_currentMoney < GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().HeatSinkUpgradeCost)
		{
			GUI.enabled = false;
		}
		// Upgrade Heatsink damage
		if (GUI.Button(_upgradeButtonRects["Upgrade Heatsink"],"Upgrade Heatsink"))
		{
			GameLogicCoreInterface.PlayerInput.UpgradeHeatsink();
		}
		GUI.enabled = true;
		// "Upgrade Engine" Button
		if (_currentMoney < GameLogicCoreInterface.PlayerInput.GetPlayerShipReference().MainEngineUpgradeCost)
		{
			GUI.enabled = false;
		}
		// Upgrade Main Engines
		if (GUI.Button(_upgradeButtonRects["Upgrade Engine"],"Upgrade Engine"))
		{
			GameLogicCoreInterface.PlayerInput.UpgradeMainEngine();
		}
		GUI.enabled = true;
	}	
}
