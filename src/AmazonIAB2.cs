/*
 * Wraps Amazon's IAP v2 service behind a lazily created singleton. The private constructor
 * registers response listeners, and the static methods send requests whose results arrive later
 * through those listeners. Product data accumulates in m_AvailableItems and user IDs go to
 * AppGlobal.mAmazonUserID. Purchase results and purchase updates are passed on through the
 * OnPurchase and OnRequeuePurchases events. Each call and listener catches exceptions and uploads
 * them rather than throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using com.amazon.device.iap.cpt;

    public class AmazonIAB2
    {
        private IAmazonIapV2 m_AmazonIAPService;
        /// <summary>
        /// Grows with each product data response; nothing in this class clears it.
        /// </summary>
        public List<ProductData> m_AvailableItems = new List<ProductData>();

        public delegate void OnPurchase_EventHandler(PurchaseReceipt receipt, string status);
        public event OnPurchase_EventHandler OnPurchase;
		
		public delegate void OnRequeuePurchases_EventHandler(PurchaseReceipt[] receipts);
        public event OnRequeuePurchases_EventHandler OnRequeuePurchases;

        private static AmazonIAB2 m_Instance = null;
        
        /// <summary>
        /// Created on first access. Any static method below triggers it, and creating it registers
        /// the listeners.
        /// </summary>
        public static AmazonIAB2 Instance {
            get {
                if (m_Instance == null)
                    m_Instance = new AmazonIAB2();
                return m_Instance;
            }
        }

		#region Init Methods
        /// <summary>
        /// Listeners are registered here once, before the first request is sent through the
        /// service.
        /// </summary>
        private AmazonIAB2() {
            try {
                m_AmazonIAPService = AmazonIapV2Impl.Instance;
                
                //Add callbacks.
                m_AmazonIAPService.AddGetProductDataResponseListener((GetProductDataResponse args) => {
	                try {
		                foreach (KeyValuePair<string, ProductData> kv in args.ProductDataMap) {
			                m_AvailableItems.Add(kv.Value);
		                }
		                
		                // Billing counts as initialized only when at least one product was
		                // returned.
		                AddInsWindow.mIsBillingInitialized = args.ProductDataMap.Count > 0;
	                } catch (Exception e) {
		                WebInterface.StartUploadError(e);
	                }
                });
                // Passes each purchase response, whatever its status, to the OnPurchase
                // subscribers.
                m_AmazonIAPService.AddPurchaseResponseListener((PurchaseResponse args) => {
	                try {
		                if (OnPurchase != null)
			                OnPurchase(args.PurchaseReceipt, args.Status);
						SharedCode.AddIns.LogEvent("AmazonIAP2 OnPurchase", "Status = " + args.Status);
	                } catch (Exception e) {
		                WebInterface.StartUploadError(e);
	                }
				});
                m_AmazonIAPService.AddGetUserDataResponseListener((GetUserDataResponse args) => {
	                try {
		                AppGlobal.mAmazonUserID = args.AmazonUserData.UserId;
						SharedCode.AddIns.LogEvent("AmazonIAP2 GetUserDataResponse", "userId = " + args.AmazonUserData.UserId);
	                } catch (Exception e) {
		                WebInterface.StartUploadError(e);
	                }
                });
                m_AmazonIAPService.AddGetPurchaseUpdatesResponseListener((GetPurchaseUpdatesResponse args) => {
	                try {
	                	AppGlobal.mAmazonUserID = args.AmazonUserData.UserId;
		                // Subscribers are called only when there is at least one receipt.
		                if (OnRequeuePurchases != null && args.Receipts.Count > 0)
			                OnRequeuePurchases(args.Receipts.ToArray());
						SharedCode.AddIns.LogEvent("AmazonIAP2 GetPurchaseUpdatesResponse", "args.Receipts.toJson() = " + args.Receipts.Count);
	                } catch (Exception e) {
		                WebInterface.StartUploadError(e);
	                }
                });
            } catch (Exception e) {
	            WebInterface.StartUploadError(e);
            }
        }
		#endregion
		
		#region Static Methods
		public static void loadProducts(string[] productIDs) {
            try {
                SkusInput skuInput = new SkusInput();
                skuInput.Skus = new List<string>();
                skuInput.Skus.AddRange(productIDs);
                RequestOutput requestResponse = Instance.m_AmazonIAPService.GetProductData(skuInput);
	            SharedCode.AddIns.LogEvent("AmazonIAP2 loadProducts", "RequestId = " + requestResponse.RequestId);
            } catch (Exception e) {
	            WebInterface.StartUploadError(e);
            }
        }
		
		public static void loadUser() {
            try {
                RequestOutput requestResponse = Instance.m_AmazonIAPService.GetUserData();
	            SharedCode.AddIns.LogEvent("AmazonIAP2 loadUser", "RequestId = " + requestResponse.RequestId);
            } catch (Exception e) {
	            WebInterface.StartUploadError(e);
            }
        }
		
		/// <summary>
		/// Reports the receipt to Amazon as fulfilled. AddInsOverlay passes the stored order ID
		/// here.
		/// </summary>
		public static void consumeProduct(string receiptID) {
			try {
				NotifyFulfillmentInput requestInput = new NotifyFulfillmentInput();
				requestInput.ReceiptId = receiptID;
				requestInput.FulfillmentResult = "FULFILLED";
				Instance.m_AmazonIAPService.NotifyFulfillment(requestInput);
				SharedCode.AddIns.LogEvent("AmazonIAP2 consumeProduct", "receiptID = " + receiptID);
			} catch (Exception e) {
				WebInterface.StartUploadError(e);
			}
		}
		
		public static void purchaseProduct(string sku) {
			try {
				SkuInput skuInput = new SkuInput();
				skuInput.Sku = sku;
				RequestOutput requestResponse = Instance.m_AmazonIAPService.Purchase(skuInput);
	            SharedCode.AddIns.LogEvent("AmazonIAP2 purchaseProduct", "RequestId = " + requestResponse.RequestId);
			} catch (Exception e) {
				WebInterface.StartUploadError(e);
			}
		}
		
		/// <summary>
		/// Requests purchase updates with Reset set, which asks Amazon for all receipts rather than
		/// only the changes since the last request. The results arrive in the purchase updates
		/// listener.
		/// </summary>
		public static void queryInventory () {
			try {
				ResetInput resetInput = new ResetInput();
				resetInput.Reset = true;
				RequestOutput requestResponse = Instance.m_AmazonIAPService.GetPurchaseUpdates(resetInput);
				SharedCode.AddIns.LogEvent("AmazonIAP2 queryInventory", "RequestId = " + requestResponse.RequestId);
			} catch (Exception e) {
				WebInterface.StartUploadError(e);
			}
		}
		#endregion
    }
