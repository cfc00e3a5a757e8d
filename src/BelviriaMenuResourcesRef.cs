using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads menu prefabs from Resources/Menus/&lt;MenuName&gt; when they are first asked for, keeps the
/// one instance of each, and destroys it again when the menu hands itself back.
/// </summary>
public class BelviriaMenuResourcesRef : MonoBehaviour
{
	public enum MenuName
	{
		Canvas_CouponDialog,
		Canvas_ExitDialog,
		Canvas_FarmSeed,
		Canvas_Inventory,
		Canvas_InventoryItemInfo,
		Canvas_LevelUpDialog,
		Canvas_MenuAchievement,
		Canvas_MenuBlackMarket,
		Canvas_MenuCrafting,
		Canvas_MenuDailyReward,
		Canvas_MenuFriend,
		Canvas_MenuGacha,
		Canvas_MenuHelp,
		Canvas_MenuHeroInfo,
		Canvas_MenuHeroes,
		Canvas_MenuMailBox,
		Canvas_MenuNews,
		Canvas_MenuOptions,
		Canvas_MenuPlayerProfile,
		Canvas_MenuPremiumShop,
		Canvas_MenuRebirth,
		Canvas_MenuShop,
		Canvas_MenuTradeStore,
		Canvas_MenuUnitSpawningScene,
		Canvas_MenuUpgradeBuilding,
		Canvas_MenuUpgradeEquipment,
		Canvas_MenuVIPShop,
		Canvas_RateDialog,
		Canvas_SpinWheel
	}

	const string MENU_PATH = "Menus/";

	public static BelviriaMenuResourcesRef core;

	private Dictionary<MenuName, GameObject> loadedMenus = new Dictionary<MenuName, GameObject>();

	void Awake()
	{
		core = this;
	}

	/// <summary>
	/// The loaded instance, created on first use and left inactive: the caller's Activate shows it.
	/// Returns null when there is no such prefab.
	/// </summary>
	public GameObject ActivateMenu(MenuName menuName, Transform parent = null)
	{
		GameObject menu = GetActiveMenu(menuName);
		if (menu == null) {
			GameObject prefab = Resources.Load<GameObject>(MENU_PATH + menuName);
			if (prefab == null) {
				Debug.LogWarning("Menu prefab not found: " + MENU_PATH + menuName);
				return null;
			}
			menu = Instantiate(prefab, parent);
			menu.name = menuName.ToString();
			menu.SetActive(false);
			loadedMenus[menuName] = menu;
		}
		return menu;
	}

	public void DeactivateMenu(MenuName menuName)
	{
		GameObject menu = GetActiveMenu(menuName);
		if (menu != null) {
			loadedMenus.Remove(menuName);
			Destroy(menu);
		}
	}

	/// <summary>
	/// The loaded instance, shown or not, or null when it is not loaded.
	/// </summary>
	public GameObject GetActiveMenu(MenuName menuName)
	{
		GameObject menu;
		if (loadedMenus.TryGetValue(menuName, out menu) && menu != null) {
			return menu;
		}
		return null;
	}

	public bool IsMenuActive(MenuName menuName)
	{
		GameObject menu = GetActiveMenu(menuName);
		return menu != null && menu.activeSelf;
	}
}
