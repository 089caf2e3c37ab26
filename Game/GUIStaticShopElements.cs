/*
 * Holds scene references for the shop: ShowShop and HideShop toggle the static ship object, while
 * GUIShop uses the camera and colliders to map shop regions to screen rectangles.
 */
using UnityEngine;

public class GUIStaticShopElements : MonoBehaviour
{	
	public GameObject StaticShip;
	public Camera StaticGUICamera;
	public Collider ShipStatus;
	public Collider ItemSelectionMenue;
	public Collider InstallLeftButton;
	public Collider InstallRightButton;
	public Collider InstallFrontButton;
	public Collider UpgradeArmor;
	public Collider UpgradeEngine;
	public Collider UpgradeHeatsink;
	
	/// <summary>
	/// Shows the shop.
	/// </summary>
	public void ShowShop()
	{			
		StaticShip.SetActive(true);		
	}
	
	/// <summary>
	/// Hides the shop.
	/// </summary>
	public void HideShop()
	{
		StaticShip.SetActive(false);		
	}
}
