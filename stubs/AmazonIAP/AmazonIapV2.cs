// Stand-in for the Amazon In-App Purchasing plug-in (com.amazon.device.iap.cpt) with no store: it
// answers UNPAID. Responses reach the listeners on the next frame, as the plug-in's do: product
// data knows no product (every asked sku unavailable); a purchase answers status "FAILED" with
// no receipt. AmazonException is the game's own copy, not defined here.
using System.Collections.Generic;
using System.Linq;
using PluginSupport;

namespace com.amazon.device.iap.cpt
{
	public delegate void GetProductDataResponseDelegate(GetProductDataResponse eventName);
	public delegate void PurchaseResponseDelegate(PurchaseResponse eventName);
	public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse eventName);
	public delegate void GetUserDataResponseDelegate(GetUserDataResponse eventName);

	public class SkusInput
	{
		public List<string> Skus { get; set; }
	}

	public class SkuInput
	{
		public string Sku { get; set; }
	}

	public class RequestOutput
	{
		public string RequestId { get; set; }
	}

	public class ProductData
	{
		public string Sku { get; set; }
		public string Price { get; set; }
	}

	public class PurchaseReceipt
	{
		public string Sku { get; set; }

		public override string ToString() { return "PurchaseReceipt(" + Sku + ")"; }
	}

	public class GetProductDataResponse
	{
		public Dictionary<string, ProductData> ProductDataMap { get; set; }
		public List<string> UnavailableSkus { get; set; }
	}

	public class PurchaseResponse
	{
		public PurchaseReceipt PurchaseReceipt { get; set; }
		public string Status { get; set; }
	}

	public class GetPurchaseUpdatesResponse { }

	public class GetUserDataResponse { }

	public class AmazonIapV2Impl
	{
		public static AmazonIapV2Impl Instance { get; } = new AmazonIapV2Impl();

		event GetProductDataResponseDelegate productData;
		event PurchaseResponseDelegate purchase;
		int requests;

		AmazonIapV2Impl() { }

		public void AddGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate) { productData += responseDelegate; }
		public void RemoveGetProductDataResponseListener(GetProductDataResponseDelegate responseDelegate) { productData -= responseDelegate; }
		public void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate) { purchase += responseDelegate; }
		public void RemovePurchaseResponseListener(PurchaseResponseDelegate responseDelegate) { purchase -= responseDelegate; }
		/// <summary>
		/// These two listener kinds are dropped, so they never run, unlike the plug-in, which calls
		/// each registered listener with the response to its request.
		/// </summary>
		public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate) { }
		public void RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate) { }
		public void AddGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate) { }
		public void RemoveGetUserDataResponseListener(GetUserDataResponseDelegate responseDelegate) { }

		public RequestOutput GetProductData(SkusInput skusInput)
		{
			var response = new GetProductDataResponse
			{
				ProductDataMap = new Dictionary<string, ProductData>(),
				UnavailableSkus = skusInput.Skus.Distinct().ToList()
			};
			PluginCallbacks.NextFrame(() => { if (productData != null) productData(response); });
			// Request ids come from one per-run counter shared by product data and purchase
			// requests (request-1, request-2, ...), so they repeat on every run, unlike the
			// store's ids.
			return new RequestOutput { RequestId = "request-" + (++requests) };
		}

		public RequestOutput Purchase(SkuInput skuInput)
		{
			UnityEngine.Debug.Log("[Billing] Amazon purchase " + skuInput.Sku + ": unpaid");
			var response = new PurchaseResponse { Status = "FAILED" };
			PluginCallbacks.NextFrame(() => { if (purchase != null) purchase(response); });
			return new RequestOutput { RequestId = "request-" + (++requests) };
		}
	}
}
