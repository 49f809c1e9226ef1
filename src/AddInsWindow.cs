using UnityEngine;

/// <summary>
/// A window of add-ins: the store's or the purchased ones. Its statics say what each add-in type
/// is and how it is sold, and hold the state of billing.
/// </summary>
public class AddInsWindow : MonoBehaviour
{
	/// <summary>Experience stops accruing past this rank until Advanced Ranks is bought.</summary>
	public static int mAdvancedRankLimit = 20;
	public static bool mIsBillingInitialized, mIsBillingSupported;
	
	/// <summary>
	/// The add-ins; each name is also its store SKU.
	/// </summary>
	public enum AddInType
	{
		advancedranks,
		extramissions,
		shieldupgrade,
		missiles,
		smartbombs,
		extralives,
		repairkits,
		doubleexperience,
		credits,
		adfree
	}
	
	/// <summary>
	/// Managed add-ins are bought once and kept; Unmanaged ones are consumables, bought again and
	/// again.
	/// </summary>
	public enum AddInCategory
	{
		Managed,
		Unmanaged
	}
	
	/// <summary>
	/// Hidden add-ins are not on sale.
	/// </summary>
	public static bool IsTypeHidden(AddInType type) {
		return type == AddInType.doubleexperience || type == AddInType.credits;
	}
	
	public static AddInCategory GetCategoryForType(AddInType type) {
		switch (type) {
			case AddInType.missiles:
			case AddInType.smartbombs:
			case AddInType.extralives:
			case AddInType.repairkits:
			case AddInType.credits:
				return AddInCategory.Unmanaged;
		}
		return AddInCategory.Managed;
	}
	
	/// <summary>
	/// MoVend's product IDs are the types' numbers.
	/// </summary>
	public static AddInType GetTypeForMoVendProductID(string productID) {
		return (AddInType)int.Parse(productID);
	}
}
