// Stand-in for the Amazon In-App Purchasing plugin (namespace com.amazon.device.iap.cpt); not
// Amazon's code. It answers each request at once and unpaid: a purchase fails unless a test has
// put its SKU in mPaidSkus, and the user owns only the receipts in mReceipts. Every purchase
// response carries a receipt for its SKU; only a paid one has a receipt ID.
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
	public delegate void GetProductDataResponseDelegate(GetProductDataResponse response);
	public delegate void PurchaseResponseDelegate(PurchaseResponse response);
	public delegate void GetUserDataResponseDelegate(GetUserDataResponse response);
	public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse response);

	public interface IAmazonIapV2
	{
		void AddGetProductDataResponseListener(GetProductDataResponseDelegate listener);
		void AddPurchaseResponseListener(PurchaseResponseDelegate listener);
		void AddGetUserDataResponseListener(GetUserDataResponseDelegate listener);
		void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate listener);
		RequestOutput GetProductData(SkusInput input);
		RequestOutput GetUserData();
		RequestOutput Purchase(SkuInput input);
		RequestOutput GetPurchaseUpdates(ResetInput input);
		void NotifyFulfillment(NotifyFulfillmentInput input);
	}

	public class AmazonIapV2Impl : IAmazonIapV2
	{
		public static readonly IAmazonIapV2 Instance = new AmazonIapV2Impl();
		/// <summary>SKUs a test has paid for; only these purchases succeed.</summary>
		public static readonly HashSet<string> mPaidSkus = new HashSet<string>();
		/// <summary>The receipts the user owns, reported by purchase updates until fulfilled.</summary>
		public static readonly List<PurchaseReceipt> mReceipts = new List<PurchaseReceipt>();

		static readonly AmazonUserData mUser = new AmazonUserData { UserId = "standin-user" };
		int m_Requests;
		GetProductDataResponseDelegate m_ProductData;
		PurchaseResponseDelegate m_Purchase;
		GetUserDataResponseDelegate m_UserData;
		GetPurchaseUpdatesResponseDelegate m_PurchaseUpdates;

		public void AddGetProductDataResponseListener(GetProductDataResponseDelegate listener) { m_ProductData += listener; }
		public void AddPurchaseResponseListener(PurchaseResponseDelegate listener) { m_Purchase += listener; }
		public void AddGetUserDataResponseListener(GetUserDataResponseDelegate listener) { m_UserData += listener; }
		public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate listener) { m_PurchaseUpdates += listener; }

		/// <summary>Every SKU asked for is on sale.</summary>
		public RequestOutput GetProductData(SkusInput input)
		{
			var products = new Dictionary<string, ProductData>();
			foreach (string sku in input.Skus) products[sku] = new ProductData { Sku = sku };
			m_ProductData?.Invoke(new GetProductDataResponse { ProductDataMap = products });
			return NextRequest();
		}

		public RequestOutput GetUserData()
		{
			m_UserData?.Invoke(new GetUserDataResponse { AmazonUserData = mUser });
			return NextRequest();
		}

		public RequestOutput Purchase(SkuInput input)
		{
			var response = new PurchaseResponse { Status = "FAILED", PurchaseReceipt = new PurchaseReceipt { Sku = input.Sku } };
			if (mPaidSkus.Contains(input.Sku))
			{
				response.Status = "SUCCESSFUL";
				response.PurchaseReceipt.ReceiptId = "receipt-" + (m_Requests + 1);
				mReceipts.Add(response.PurchaseReceipt);
			}
			m_Purchase?.Invoke(response);
			return NextRequest();
		}

		public RequestOutput GetPurchaseUpdates(ResetInput input)
		{
			m_PurchaseUpdates?.Invoke(new GetPurchaseUpdatesResponse { AmazonUserData = mUser, Receipts = new List<PurchaseReceipt>(mReceipts) });
			return NextRequest();
		}

		/// <summary>A fulfilled receipt is no longer reported.</summary>
		public void NotifyFulfillment(NotifyFulfillmentInput input)
		{
			if (input.FulfillmentResult == "FULFILLED") mReceipts.RemoveAll(r => r.ReceiptId == input.ReceiptId);
		}

		RequestOutput NextRequest() { return new RequestOutput { RequestId = "request-" + ++m_Requests }; }
	}

	public class RequestOutput { public string RequestId; }
	public class SkusInput { public List<string> Skus; }
	public class SkuInput { public string Sku; }
	public class ResetInput { public bool Reset; }
	public class NotifyFulfillmentInput { public string ReceiptId, FulfillmentResult; }
	public class AmazonUserData { public string UserId; }
	public class ProductData { public string Sku; }
	public class GetProductDataResponse { public Dictionary<string, ProductData> ProductDataMap; }
	public class GetUserDataResponse { public AmazonUserData AmazonUserData; }
	public class PurchaseResponse { public PurchaseReceipt PurchaseReceipt; public string Status; }
	public class GetPurchaseUpdatesResponse { public AmazonUserData AmazonUserData; public List<PurchaseReceipt> Receipts; }

	public class PurchaseReceipt
	{
		public string Sku, ReceiptId;
		public string ToJson() { return "{\"receiptId\":\"" + ReceiptId + "\",\"sku\":\"" + Sku + "\"}"; }
	}
}
