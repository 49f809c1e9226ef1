using UnityEngine;

/// <summary>
/// The inventory HUD's background. It holds the menus, each named after its caption, and a menu
/// that is open counts as a dialog showing over the game.
/// </summary>
public class InventoryHUD_BG : MonoBehaviour
{
	public static InventoryHUD_BG mSelf;

	public GameObject[] m_Menus;

	void Awake()
	{
		mSelf = this;
	}

	public static bool IsDialogShowing
	{
		get
		{
			if (mSelf == null)
				return false;
			foreach (GameObject menu in mSelf.m_Menus)
			{
				if (menu.activeSelf)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Opens the menu with this caption, or closes it when it is open; every other menu closes.
	/// </summary>
	public void ToggleMenuForCaption(string caption)
	{
		foreach (GameObject menu in m_Menus)
		{
			menu.SetActive(menu.name == caption && !menu.activeSelf);
		}
	}
}
