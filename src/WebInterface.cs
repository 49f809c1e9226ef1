using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Talks to the game's server through WWW: install IDs, purchase receipts and their validation,
/// and uploads of error reports and of the store's event log. Each request goes to a page below
/// m_ServerURL, with this install's ID.
/// </summary>
public class WebInterface : MonoBehaviour
{
	public static WebInterface mSelf;
	public string m_ServerURL = "http://127.0.0.1:8080/";
	
	void Awake() {
		mSelf = this;
	}
	
	public void StartCreateInstallID() {
		StartCoroutine(CreateInstallID());
	}
	IEnumerator CreateInstallID() {
		WWW www = Post("installid", NewForm());
		yield return www;
		int installID;
		if (string.IsNullOrEmpty(www.error) && int.TryParse(www.text, out installID))
			AppGlobal.InstallID = installID;
	}
	
	/// <summary>
	/// A new transaction is kept in the transaction log first, and leaves it only when the server
	/// accepts its receipt, so one refused or lost is sent again later.
	/// </summary>
	public void StartSaveIAPTrans(string productID, string receipt, int quantity, bool resend) {
		if (!resend)
			AddInsOverlay.SaveTransaction(productID, receipt, quantity);
		StartCoroutine(SaveIAPTrans(productID, receipt, quantity));
	}
	IEnumerator SaveIAPTrans(string productID, string receipt, int quantity) {
		WWWForm form = NewForm();
		form.AddField("productid", productID);
		form.AddField("receipt", receipt);
		form.AddField("quantity", quantity);
		WWW www = Post("iaptrans", form);
		yield return www;
		StoreKitValidationDialog.Hide();
		if (string.IsNullOrEmpty(www.error))
			AddInsOverlay.DeleteTransaction(productID, receipt, quantity);
		else
			SharedCode.AddIns.LogEvent("WebInterface SaveIAPTrans", productID + ": " + www.error);
	}
	
	/// <summary>
	/// The server answers with the purchases it has validated for this install and not yet
	/// granted, one "productid quantity" line each; each is granted here. The store's pending
	/// consumables are then consumed: their receipts were sent when they were bought.
	/// </summary>
	public void StartValidateReceipts() {
		StartCoroutine(ValidateReceipts());
	}
	IEnumerator ValidateReceipts() {
		WWW www = Post("validatereceipts", NewForm());
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
			yield break;
		foreach (string line in www.text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
			string[] purchase = line.Split(' ');
			AddInsWindowItem.HandlePurchase(purchase[0], int.Parse(purchase[1]));
		}
		AddInsOverlay.mSelf.ValidatePendingConsumables();
	}
	
	public void StartUploadIABEvent(string eventLog) {
		WWWForm form = NewForm();
		form.AddField("log", eventLog);
		Post("iabevent", form);
	}
	
	/// <summary>
	/// Nothing is sent while there is no WebInterface.
	/// </summary>
	public static void StartUploadError(Exception e) {
		if (mSelf == null)
			return;
		WWWForm form = mSelf.NewForm();
		form.AddField("error", e.ToString());
		mSelf.Post("error", form);
	}
	
	WWWForm NewForm() {
		WWWForm form = new WWWForm();
		form.AddField("installid", AppGlobal.InstallID);
		return form;
	}
	
	WWW Post(string page, WWWForm form) {
		return new WWW(m_ServerURL + page, form);
	}
}
