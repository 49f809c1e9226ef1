/*
 * Drives the in-app store overlay. On Awake it picks one billing back end from
 * AppGlobal.mBillingMethod: Amazon through AmazonIAB2, Google through GoogleIAB and
 * GoogleIABManager events, or nothing for MoVend. Initialize then queries owned purchases, starts
 * server receipt validation and resends logged transactions. Purchase and inventory callbacks send
 * receipts to WebInterface.StartSaveIAPTrans. Consumable purchases are first recorded in a pending
 * list in preferences and later consumed with the store by ValidatePendingConsumables. Two XML
 * lists in preferences carry this state across sessions, and the subscriptions made in Awake are
 * removed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Xml;
using com.amazon.device.iap.cpt;

public class AddInsOverlay : MonoBehaviour
{
	/// <summary>
	/// Set to this instance in Awake so callers can reach the overlay statically.
	/// </summary>
	public static AddInsOverlay mSelf;
	public AddInsWindow m_Purchased, m_Store;
	public TextMesh m_StoreMessage;
	public bool m_DebugMode;
	
	public Clickable3DObject m_Button_ClearAddIns, m_Button_Support, m_Button_Account;
	
	/// <summary>
	/// Filled in Awake from AddInSkus and sent to Amazon to request product data.
	/// </summary>
	private string[] m_productIDs;
	
	/// <summary>
	/// Preferences key of the XML log of transactions. SendFailedTransactions resends its entries
	/// and DeleteTransaction removes them.
	/// </summary>
	private const string mTransLogKey = "translog";
	/// <summary>
	/// Preferences key of the XML list of consumable purchases waiting to be consumed with the
	/// store.
	/// </summary>
	private const string mPendingConsumeablesKey = "psc";

	
	#region Public Properties
	/// <summary>
	/// Builds the SKU names of every non-hidden add-in type among enum values 0 to 8, then always
	/// appends the adfree SKU, whether or not that type is hidden. The list is rebuilt on every
	/// read.
	/// </summary>
	public static string[] AddInSkus {
		get {
			List<string> skus = new List<string>();
			for (int alpha = 0; alpha < 9; alpha++) {
				if (!AddInsWindow.IsTypeHidden((AddInsWindow.AddInType)alpha))
					skus.Add(AddInsWindowItem.GetTypeName((AddInsWindow.AddInType)alpha));
			}
			skus.Add(AddInsWindowItem.GetTypeName(AddInsWindow.AddInType.adfree));
			return skus.ToArray();
		}
	}
	
	/// <summary>
	/// Works like AddInSkus but keeps only non-hidden types among values 0 to 8 whose category is
	/// Unmanaged, and does not append adfree. This is the SKU list passed to the Google inventory
	/// query.
	/// </summary>
	public static string[] AddInSkus_Consumable {
		get {
			List<string> skus = new List<string>();
			for (int alpha = 0; alpha < 9; alpha++) {
				if (!AddInsWindow.IsTypeHidden((AddInsWindow.AddInType)alpha) && AddInsWindow.GetCategoryForType((AddInsWindow.AddInType)alpha) == AddInsWindow.AddInCategory.Unmanaged)
					skus.Add(AddInsWindowItem.GetTypeName((AddInsWindow.AddInType)alpha));
			}
			return skus.ToArray();
		}
	}
	#endregion
	
	#region Init
	/// <summary>
	/// Subscribes the button handlers and starts the chosen billing back end. For Amazon, loadUser
	/// is the first call to create the AmazonIAB2 singleton, so its listeners exist before the
	/// product request and the event subscriptions. For Android, all manager events are hooked
	/// before GoogleIAB.init so that callbacks raised during init have handlers. StoreKit and
	/// WindowsMetro do nothing here.
	/// </summary>
	void Awake() {
		mSelf                                   = this;
		m_Button_ClearAddIns.OnMouseUp          += m_Button_ClearAddIns_OnMouseUp;
		m_Button_Support.OnMouseUp              += m_Button_Support_OnMouseUp;
		m_Button_Account.OnMouseUp              += m_Button_Account_OnMouseUp;

		if (Application.isEditor)
			Debug.Log("Current billing method: " + AppGlobal.mBillingMethod.ToString());
		
		m_productIDs = AddInSkus;
		switch (AppGlobal.mBillingMethod) {
			case AddInsOverlay.BillingMethod.MoVend:
				break;
			case AddInsOverlay.BillingMethod.Amazon:
                AmazonIAB2.loadUser();
                AmazonIAB2.loadProducts(m_productIDs);
                AmazonIAB2.Instance.OnPurchase += AmazonIAB2_OnPurchase;
                AmazonIAB2.Instance.OnRequeuePurchases += AmazonIAB2_OnRequeuePurchases;
				break;
			
			case AddInsOverlay.BillingMethod.Android:
				GoogleIABManager.billingNotSupportedEvent                        += GoogleIABManager_billingNotSupportedEvent;
                GoogleIABManager.billingSupportedEvent += GoogleIABManager_billingSupportedEvent;
                GoogleIABManager.consumePurchaseFailedEvent                      += GoogleIABManager_consumePurchaseFailedEvent;
                GoogleIABManager.consumePurchaseSucceededEvent                   += GoogleIABManager_consumePurchaseSucceededEvent;
                GoogleIABManager.purchaseCompleteAwaitingVerificationEvent       += GoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
                GoogleIABManager.purchaseFailedEvent                             += GoogleIABManager_purchaseFailedEvent;
                GoogleIABManager.purchaseSucceededEvent                          += GoogleIABManager_purchaseSucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent                       += GoogleIABManager_queryInventoryFailedEvent;
                GoogleIABManager.queryInventorySucceededEvent                    += GoogleIABManager_queryInventorySucceededEvent;

                GoogleIAB.init(m_PublicKey);
				break;
		}
	}
	private string m_PublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	#endregion
	
	void m_Button_Account_OnMouseUp(object sender, int fingerID) {
		if (InventoryHUD_BG.IsDialogShowing)
			return;
	}
	
	void m_Button_Support_OnMouseUp(object sender, int fingerID) {
		if (InventoryHUD_BG.IsDialogShowing)
			return;
		AddInsSupportDialog.mSelf.Show();
	}
	
	/// <summary>
	/// Wipes all stored add-in values. The button is active only in the editor, as set in OnEnable.
	/// </summary>
	void m_Button_ClearAddIns_OnMouseUp(object sender, int fingerID) {
		SharedCode.AddIns.ResetAllValues();
	}
	
	void Start () {
	}
	
	void Store_licenseChangedEvent() {
	}
	
	/// <summary>
	/// Word-wraps caption by counting the characters of words, not spaces. A newline goes before
	/// the word whose length brings the count to limit, and the count resets to 0, so that word is
	/// not counted on its new line. Every word is followed by a space. Example with limit 6 and
	/// "aaa bbb ccc": aaa gives 3, bbb gives 6 so a newline goes first and the count resets, ccc
	/// gives 3, and the result is "aaa \nbbb ccc ". A word containing a newline resets the count
	/// without adding another.
	/// </summary>
	string FormatCaption(string caption, int limit) {
		string result = string.Empty;
		string[] words = caption.Split(new string[] { " " }, StringSplitOptions.None);
		int lineLength = 0;
		foreach (string word in words) {
			lineLength += word.Length;
			if (lineLength >= limit || word.Contains("\n")) {
				lineLength = 0;
				if (!word.Contains("\n"))
					result += "\n";
			}
			result += word + " ";
		}
		return result;
	}
	
	/// <summary>
	/// Starts an inventory query for the active store; the Google query covers only consumable
	/// SKUs. It then initializes the tile window and starts receipt validation for every store
	/// method except MoVend. Last, it resends transactions still in the log.
	/// </summary>
	public void Initialize() {
		if (AppGlobal.mBillingMethod == AddInsOverlay.BillingMethod.Amazon)
			AmazonIAB2.queryInventory();
		else if (AppGlobal.mBillingMethod == AddInsOverlay.BillingMethod.Android)
			GoogleIAB.queryInventory(AddInSkus_Consumable);
		
		
		AddInsTileWindow.mSelf.Initialize();
		
		switch (AppGlobal.mBillingMethod) {
			case AddInsOverlay.BillingMethod.Android:
			case AddInsOverlay.BillingMethod.Amazon:
			case AddInsOverlay.BillingMethod.StoreKit:
			case AddInsOverlay.BillingMethod.WindowsMetro:
				WebInterface.mSelf.StartValidateReceipts();
				break;
		}
		
		SendFailedTransactions();
	}
	
	#region On We are..
	void Update () {
	}
	
	/// <summary>
	/// The clear button shows only in the editor, the store message starts hidden, and the account
	/// button is hidden for every method except MoVend.
	/// </summary>
	void OnEnable() {
		m_Button_ClearAddIns.gameObject.SetActive(Application.isEditor);
		m_StoreMessage.gameObject.SetActive(false);
		switch (AppGlobal.mBillingMethod) {
			case AddInsOverlay.BillingMethod.MoVend:
				break;
			default:
				m_Button_Account.gameObject.SetActive(false);
				break;
		}
	}
	
	/// <summary>
	/// Each time the overlay is disabled, clears the purchase attempts and uploads the collected
	/// event log if it is not empty.
	/// </summary>
	void OnDisable() {
		SharedCode.AddIns.ClearAttempts();
		string evtLog = SharedCode.AddIns.GetEventLog();
		if (!string.IsNullOrEmpty(evtLog))
			WebInterface.mSelf.StartUploadIABEvent(evtLog);
	}
	
	/// <summary>
	/// Both message methods do nothing in the editor, so the store message appears only outside it.
	/// </summary>
	public void ShowLoadFailedMessage() {
		if (!Application.isEditor) {
			m_StoreMessage.text = "Failed to Load the Store.\nPlease check your internet connection.";
			m_StoreMessage.gameObject.SetActive(true);
		}
	}
	void ShowLoadingMessage() {
		if (!Application.isEditor) {
			m_StoreMessage.text = "Loading Store...";
			m_StoreMessage.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Mirrors Awake by removing the same handlers for the active method. For Android it also
	/// unbinds the billing service first.
	/// </summary>
	void OnDestroy() {
        switch (AppGlobal.mBillingMethod) {
        	case AddInsOverlay.BillingMethod.MoVend:
        		break;
        	case AddInsOverlay.BillingMethod.Amazon:
                AmazonIAB2.Instance.OnPurchase -= AmazonIAB2_OnPurchase;
                AmazonIAB2.Instance.OnRequeuePurchases -= AmazonIAB2_OnRequeuePurchases;
        		break;
			case AddInsOverlay.BillingMethod.Android:
				GoogleIAB.unbindService();
				GoogleIABManager.billingNotSupportedEvent                        -= GoogleIABManager_billingNotSupportedEvent;
                GoogleIABManager.billingSupportedEvent -= GoogleIABManager_billingSupportedEvent;
                GoogleIABManager.consumePurchaseFailedEvent                      -= GoogleIABManager_consumePurchaseFailedEvent;
                GoogleIABManager.consumePurchaseSucceededEvent                   -= GoogleIABManager_consumePurchaseSucceededEvent;
                GoogleIABManager.purchaseCompleteAwaitingVerificationEvent       -= GoogleIABManager_purchaseCompleteAwaitingVerificationEvent;
                GoogleIABManager.purchaseFailedEvent                             -= GoogleIABManager_purchaseFailedEvent;
                GoogleIABManager.purchaseSucceededEvent                          -= GoogleIABManager_purchaseSucceededEvent;
                GoogleIABManager.queryInventoryFailedEvent                       -= GoogleIABManager_queryInventoryFailedEvent;
                GoogleIABManager.queryInventorySucceededEvent                    -= GoogleIABManager_queryInventorySucceededEvent;

				break;
		}
	}
	#endregion
	
	#region Movend callbacks
	private void MoVendAndroidManager_productPurchaseFailedEvent(string productId, string purchaseType) {
		SharedCode.AddIns.ErrorsOccurred = true;
		SharedCode.AddIns.LogEvent("MoVend productPurchaseFailed", "productId:" + AddInsWindow.GetTypeForMoVendProductID(productId).ToString() + " purchaseType:" + purchaseType);
	}
	
	private void MoVendAndroidManager_productPurchaseCancelledEvent(string productId, string purchaseType) {
		SharedCode.AddIns.LogEvent("MoVend productPurchaseCancelled", "productId:" + productId + " purchaseType:" + purchaseType);
		SharedCode.AddIns.LogPurchaseCancellation(AddInsWindow.GetTypeForMoVendProductID(productId));
	}
	
	private void MoVendAndroidManager_productPurchasedEvent(string productId, string purchaseType) {
		SharedCode.AddIns.LogEvent("MoVend productPurchased", "productId:" + productId + " purchaseType:" + purchaseType);
		AddInsWindowItem.HandlePurchase(AddInsWindow.GetTypeForMoVendProductID(productId).ToString(), 1);
	}
	#endregion
	
	#region Android callbacks
	/// <summary>
	/// Handles the owned-purchase list from Google. Unmanaged items go to the pending list for
	/// later consumption. Other items with a local count of 0 are sent to the server as JSON and
	/// signature joined by the separator. One receipt validation starts after the loop if any were
	/// sent. Any exception is uploaded instead of thrown.
	/// </summary>
	private void GoogleIABManager_queryInventorySucceededEvent(List<GooglePurchase> arg1, List<GoogleSkuInfo> arg2) {
		try {
			bool sync = false;
			foreach (GooglePurchase purchase in arg1) {
				if (AddInsWindow.GetCategoryForType(AddInsWindowItem.GetTypeForName(purchase.productId)) == AddInsWindow.AddInCategory.Unmanaged)
					SavePendingConsumable(purchase.productId, purchase.orderId);
				else if (SharedCode.AddIns.GetPurchasedAddins(AddInsWindowItem.GetTypeForName(purchase.productId)) == 0) {
					WebInterface.mSelf.StartSaveIAPTrans(purchase.productId, purchase.originalJson + "|LVG|" + purchase.signature, 1, false);
					sync = true;
				}
			}
			if (sync)
				WebInterface.mSelf.StartValidateReceipts();

			SharedCode.AddIns.LogEvent("GoogleIABManager_queryInventorySucceededEvent", "arg1: " + arg1.Count + " arg2: " + arg2.Count);
		} catch (Exception e) {
			WebInterface.StartUploadError(e);
		}
	}
	
	private void GoogleIABManager_queryInventoryFailedEvent(string obj) {
		SharedCode.AddIns.LogEvent("GoogleIABManager_queryInventoryFailedEvent", "obj: " + obj);
	}
	
	/// <summary>
	/// Sends each successful Google purchase to the server as JSON, separator and signature. This
	/// handler does not change local add-in counts itself.
	/// </summary>
	private void GoogleIABManager_purchaseSucceededEvent(GooglePurchase obj) {
		try {
			string productId = obj.productId;
			string signature = obj.signature;
			string originalJson = obj.originalJson;
			WebInterface.mSelf.StartSaveIAPTrans(productId, originalJson + "|LVG|" + signature, 1, false);
			SharedCode.AddIns.LogEvent("GoogleIABManager_purchaseSucceededEvent", "productId: " + productId + ", originalJson: " + originalJson + ", signature: " + signature);
		} catch (Exception e) {
			WebInterface.StartUploadError(e);
		}
	}
	
	/// <summary>
	/// Marks that errors occurred and shows a red caption, but only when the caption object exists.
	/// It also plays the failure sound.
	/// </summary>
	private void GoogleIABManager_purchaseFailedEvent(string arg1, int arg2) {
		SharedCode.AddIns.ErrorsOccurred = true;
		SharedCode.AddIns.LogEvent("GoogleIABManager_purchaseFailedEvent", "arg1 = " + arg1 + " arg2 = " + arg2 + " billingSupport: " + AddInsWindow.mIsBillingSupported);
		if (EventCaption.mSelf != null)
			EventCaption.mSelf.Show("Purchase Failed!", Color.red);
		MusicController.PlayEffect(MusicController.EffectClip.AddInPurchaseFailed, SharedCode.GameOptions.SoundVolume);
	}
	
	/// <summary>
	/// Shows the validation dialog and logs both arguments.
	/// </summary>
	private void GoogleIABManager_purchaseCompleteAwaitingVerificationEvent(string arg1, string arg2) {
		StoreKitValidationDialog.Show();
		SharedCode.AddIns.LogEvent("GoogleIABManager_purchaseCompleteAwaitingVerificationEvent", "arg1 = " + arg1 + " arg2 = " + arg2);
	}
	
	private void GoogleIABManager_consumePurchaseSucceededEvent(GooglePurchase obj) {
		try {
			SharedCode.AddIns.LogEvent("GoogleIABManager_consumePurchaseSucceededEvent", "obj.productId = " + obj.productId);
		} catch (Exception e) {
			WebInterface.StartUploadError(e);
		}
	}
	
	private void GoogleIABManager_consumePurchaseFailedEvent(string obj) {
		try {
			SharedCode.AddIns.LogEvent("GoogleIABManager_consumePurchaseFailedEvent", " obj = " + obj);
		} catch (Exception e) {
			WebInterface.StartUploadError(e);
		}
	}
	
	/// <summary>
	/// Marks billing as initialized and supported, and hides any store message such as the loading
	/// text.
	/// </summary>
	private void GoogleIABManager_billingSupportedEvent() {
		try {
			SharedCode.AddIns.LogEvent("Android billingSupportedEvent", "True");
			AddInsWindow.mIsBillingInitialized = true;
			AddInsWindow.mIsBillingSupported = true;
			
			m_StoreMessage.gameObject.SetActive(false);
			
			SharedCode.AddIns.LogEvent("GoogleIABManager_billingSupportedEvent", "");
		} catch (Exception e) {
			WebInterface.StartUploadError(e);
		}
	}
	
	/// <summary>
	/// Billing counts as initialized but unsupported, and the store message is left as it is.
	/// </summary>
	private void GoogleIABManager_billingNotSupportedEvent(string obj) {
		try {
			SharedCode.AddIns.LogEvent("Android billingSupportedEvent", "False");
			AddInsWindow.mIsBillingInitialized = true;
			AddInsWindow.mIsBillingSupported = false;
			SharedCode.AddIns.LogEvent("GoogleIABManager_billingNotSupportedEvent", "");
		} catch (Exception e) {
			WebInterface.StartUploadError(e);
		}
	}
	#endregion
	
	#region Amazon V2 IAP Callbacks
	/// <summary>
	/// For every Amazon purchase response, whatever its status, shows the validation dialog and
	/// sends the receipt JSON to the server.
	/// </summary>
	private void AmazonIAB2_OnPurchase(PurchaseReceipt receipt, string status) {
		StoreKitValidationDialog.Show();
		WebInterface.mSelf.StartSaveIAPTrans(receipt.Sku, receipt.ToJson(), 1, false);
		SharedCode.AddIns.LogEvent("AmazonV2 AmazonIAB2_OnPurchase", receipt.Sku + " : " + status);
	}
	/// <summary>
	/// Handles receipts the same way as the Google inventory callback. The Amazon ReceiptId is
	/// stored as the order ID, so ValidatePendingConsumables can later fulfill the purchase by that
	/// ID.
	/// </summary>
	private void AmazonIAB2_OnRequeuePurchases(PurchaseReceipt[] receipts) {
		bool sync = false;
		foreach (PurchaseReceipt purchase in receipts) {
			if (AddInsWindow.GetCategoryForType(AddInsWindowItem.GetTypeForName(purchase.Sku)) == AddInsWindow.AddInCategory.Unmanaged)
				SavePendingConsumable(purchase.Sku, purchase.ReceiptId);
			else if (SharedCode.AddIns.GetPurchasedAddins(AddInsWindowItem.GetTypeForName(purchase.Sku)) == 0) {
				WebInterface.mSelf.StartSaveIAPTrans(purchase.Sku, purchase.ToJson(), 1, false);
				sync = true;
			}
		}
		if (sync)
			WebInterface.mSelf.StartValidateReceipts();
		SharedCode.AddIns.LogEvent("AmazonV2 AmazonIAB2_OnRequeuePurchases", "receipts.length = " + receipts.Length);
	}
	#endregion
	
	#region Transaction Logging
	/// <summary>
	/// Saves the transaction.
	/// </summary>
	/// <param name='productID'>
	/// Product ID.
	/// </param>
	/// <param name='receipt'>
	/// Receipt.
	/// </param>
	/// <param name='quantity'>
	/// Quantity.
	/// </param>
	public static void SaveTransaction(string productID, string receipt, int quantity) {
		// Reads the whole log, defaulting to an empty Transactions root, appends one Trans element
		// and writes the whole document back. Entries are not deduplicated.
		XmlDocument doc = new XmlDocument();
		// With a null resolver, LoadXml does not resolve external resources such as DTDs.
		doc.XmlResolver = null;
		string buffer = SharedCode.Prefs_ReadXml(mTransLogKey, "<Transactions/>", false);
		doc.LoadXml(buffer);
		
		XmlNode node = doc.CreateElement("Trans");
		SharedCode.SetAttributeValue(node, "productid", EscapeXML(productID));
		SharedCode.SetAttributeValue(node, "receipt", EscapeXML(receipt));
		SharedCode.SetAttributeValue(node, "quantity", quantity.ToString());
		
		doc.DocumentElement.AppendChild(node);
		SharedCode.Prefs_WriteString(mTransLogKey, doc.OuterXml);
	}
	/// <summary>
	/// Replaces &amp;, &lt;, &gt; and the double quote with entities. The &amp; goes first so the
	/// entities added afterwards are not escaped again. Apostrophes are left unchanged.
	/// </summary>
	private static string EscapeXML(string xml) {
		xml = xml.Replace("&", "&amp;");
		xml = xml.Replace("<", "&lt;");
		xml = xml.Replace(">", "&gt;");
		xml = xml.Replace("\"", "&quot;");
		return xml;
	}
	
	/// <summary>
	/// Deletes the transaction.
	/// </summary>
	/// <param name='productID'>
	/// Product ID.
	/// </param>
	/// <param name='receipt'>
	/// Receipt.
	/// </param>
	/// <param name='quantity'>
	/// Quantity.
	/// </param>
	public static void DeleteTransaction(string productID, string receipt, int quantity) {
		// Removes only the first Trans entry whose product ID, receipt and quantity all match. The
		// log is rewritten only when such an entry was found.
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		string buffer = SharedCode.Prefs_ReadXml(mTransLogKey, "<Transactions/>");
		doc.LoadXml(buffer);
		
		XmlNode node = null;
		foreach (XmlNode aNode in doc.DocumentElement.ChildNodes) {
			if (SharedCode.GetAttributeValue(aNode, "productid") == productID &&
				SharedCode.GetAttributeValue(aNode, "receipt") == receipt &&
				SharedCode.GetAttributeValue_Int(aNode, "quantity") == quantity) {
				node = aNode;
				break;
			}
		}
		if (node != null) {
			doc.DocumentElement.RemoveChild(node);
			SharedCode.Prefs_WriteString(mTransLogKey, doc.OuterXml);
		}
	}
	
	/// <summary>
	/// Sends the failed transactions.
	/// </summary>
	public static void SendFailedTransactions() {
		// Resends every logged transaction to the server with the final flag set to true. Entries
		// are not removed here, so they remain in the log until DeleteTransaction matches them.
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		string buffer = SharedCode.Prefs_ReadXml(mTransLogKey, "<Transactions/>", false);
		doc.LoadXml(buffer);
		if (doc.DocumentElement.HasChildNodes) {
			foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
				WebInterface.mSelf.StartSaveIAPTrans(SharedCode.GetAttributeValue(node, "productid"), SharedCode.GetAttributeValue(node, "receipt"), SharedCode.GetAttributeValue_Int(node, "quantity"), true);
			}
		}
	}
	#endregion
	
	#region Consumeable Logging
	/// <summary>
	/// Gets the pending consumable by product ID.
	/// </summary>
	/// <returns>
	/// The pending consumable by product ID.
	/// </returns>
	/// <param name='productID'>
	/// Product ID.
	/// </param>
	/// <param name='orderID'>
	/// Order ID.
	/// </param>
	public static XmlNode GetPendingConsumableByProductID(string productID, string orderID) {
		// Loads the pending list and looks up the entry. Any failure is uploaded and null is
		// returned.
		try {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			string buffer = SharedCode.Prefs_ReadXml(mPendingConsumeablesKey, "<Transactions/>", false);
			doc.LoadXml(buffer);
			return GetPendingConsumableByProductID(productID, orderID, ref doc);
		} catch (Exception e) {
			WebInterface.StartUploadError(e);
		}
		return null;
	}
	/// <summary>
	/// Gets the pending consumable by product ID.
	/// </summary>
	/// <returns>
	/// The pending consumable by product ID.
	/// </returns>
	/// <param name='productID'>
	/// Product ID.
	/// </param>
	/// <param name='orderID'>
	/// Order ID.
	/// </param>
	/// <param name='doc'>
	/// Document.
	/// </param>
	public static XmlNode GetPendingConsumableByProductID(string productID, string orderID, ref XmlDocument doc) {
		// Finds the first Trans element whose productid and orderid both match, or returns null
		// when none does. Taking the document by ref lets SavePendingConsumable search and append
		// to the same loaded document.
		try {
			return doc.DocumentElement.SelectSingleNode("Trans[@productid='" + System.Security.SecurityElement.Escape(productID) + "' and @orderid='" + System.Security.SecurityElement.Escape(orderID) + "']");
		} catch (Exception e) {
			WebInterface.StartUploadError(e);
		}
		return null;
	}
	/// <summary>
	/// Saves the pending consumable.
	/// </summary>
	/// <returns>
	/// The pending consumable.
	/// </returns>
	/// <param name='productID'>
	/// Product ID.
	/// </param>
	/// <param name='orderID'>
	/// Order ID.
	/// </param>
	public static bool SavePendingConsumable(string productID, string orderID) {
		// Only Unmanaged add-ins are recorded; for any other add-in, or on an error, the method
		// returns false. A product and order pair already present is not added again but still
		// returns true. Example: saving the same product and order ID twice leaves one entry and
		// returns true both times.
		if (AddInsWindow.GetCategoryForType(AddInsWindowItem.GetTypeForName(productID)) == AddInsWindow.AddInCategory.Unmanaged) {
			try {
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				string buffer = SharedCode.Prefs_ReadXml(mPendingConsumeablesKey, "<Transactions/>", false);
				doc.LoadXml(buffer);
				XmlNode node = GetPendingConsumableByProductID(productID, orderID, ref doc);
				if (node == null) {
					node = doc.CreateElement("Trans");
					SharedCode.SetAttributeValue(node, "productid", System.Security.SecurityElement.Escape(productID));
					SharedCode.SetAttributeValue(node, "orderid", System.Security.SecurityElement.Escape(orderID));
					doc.DocumentElement.AppendChild(node);
					SharedCode.Prefs_WriteString(mPendingConsumeablesKey, doc.OuterXml);
				}
				return true;
			} catch (Exception e) {
				WebInterface.StartUploadError(e);
			}
		}
		return false;
	}
	/// <summary>
	/// Validates the pending consumables.
	/// </summary>
	public void ValidatePendingConsumables() {
		// Issues one consume call per pending entry. Amazon fulfills by the stored order (receipt)
		// ID and Google consumes by product ID. The list is then reset to an empty root without
		// waiting for the consume results, so entries are not retried here.
		try {
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			string buffer = SharedCode.Prefs_ReadXml(mPendingConsumeablesKey, "<Transactions/>", false);
			doc.LoadXml(buffer);
			if (doc.DocumentElement.HasChildNodes) {
				foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
					switch (AppGlobal.mBillingMethod) {
						case AddInsOverlay.BillingMethod.Amazon:
							AmazonIAB2.consumeProduct(SharedCode.GetAttributeValue(node, "orderid"));
							break;
						case AddInsOverlay.BillingMethod.Android:
							GoogleIAB.consumeProduct(SharedCode.GetAttributeValue(node, "productid"));
							break;
					}
				}
				SharedCode.Prefs_WriteString(mPendingConsumeablesKey, "<Transactions/>");
			}
		} catch (Exception e) {
			WebInterface.StartUploadError(e);
		}
	}
	#endregion
	/// <summary>
	/// Selected by AppGlobal.mBillingMethod. Awake, Initialize, OnEnable, OnDestroy and
	/// ValidatePendingConsumables switch on it.
	/// </summary>
	public enum BillingMethod
	{
		Android,
		Amazon,
		MoVend,
		StoreKit,
		WindowsMetro
	}
}
