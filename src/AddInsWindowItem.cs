using UnityEngine;
using System;

/// <summary>
/// An add-in's entry in a window. Its statics turn types into store names and back, and
/// HandlePurchase is the one place where owned add-ins are granted.
/// </summary>
public class AddInsWindowItem : MonoBehaviour
{
	public static string GetTypeName(AddInsWindow.AddInType type) {
		return type.ToString();
	}
	
	public static AddInsWindow.AddInType GetTypeForName(string name) {
		return (AddInsWindow.AddInType)Enum.Parse(typeof(AddInsWindow.AddInType), name);
	}
	
	/// <summary>
	/// Adds quantity to what is owned of the add-in with this name; a purchase the server has
	/// validated ends here.
	/// </summary>
	public static void HandlePurchase(string name, int quantity) {
		AddInsWindow.AddInType type = GetTypeForName(name);
		PlayerPrefs.SetInt(SharedCode.AddIns.mPurchasedKeyPrefix + GetTypeName(type), SharedCode.AddIns.GetPurchasedAddins(type) + quantity);
		SharedCode.AddIns.LogEvent("HandlePurchase", name + " x" + quantity);
	}
}
