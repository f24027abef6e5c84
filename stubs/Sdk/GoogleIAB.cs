// Stand-in for Prime31's Google Play billing plugin (GoogleIAB, GoogleIABManager, GoogleSkuInfo,
// GooglePurchase). The store is reachable: init answers that billing is supported, and
// queryInventory lists, of the products asked for, those that the game's own tables price (the
// promotions of op_iap_promote, as IapPromoteModel reads them), at that price; it owns nothing.
// Nobody pays here: every purchase ends unpaid, as one that the player cancels
// (purchaseFailedEvent), so nothing is ever bought or consumed. Nothing is sent.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		/// <summary>
		/// The answer to every purchase: the player left the store's payment unpaid.
		/// </summary>
		public const string USER_CANCELED = "User canceled.";
		/// <summary>
		/// Google Play's response code for USER_CANCELED.
		/// </summary>
		public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
		/// <summary>
		/// The answer to a consume: nothing is owned.
		/// </summary>
		public const string ITEM_NOT_OWNED = "Item not owned.";

		static bool s_billing_supported;

		/// <summary>
		/// Starts billing with the app's public key; the answer is billingSupportedEvent.
		/// </summary>
		public static void init(string publicKey)
		{
			GoogleIABManager.RaiseBillingSupported();
		}

		public static bool isBillingSupported()
		{
			return s_billing_supported;
		}

		public static void setBillingSupported(bool supported)
		{
			s_billing_supported = supported;
		}

		/// <summary>
		/// Asks for the products and the purchases owned; the answer is queryInventorySucceededEvent
		/// with no purchase and the products asked for that the game's promotions price. A product
		/// that no table prices is not in the store.
		/// </summary>
		public static void queryInventory(string[] skus)
		{
			List<GoogleSkuInfo> sku_list = new List<GoogleSkuInfo>();
			foreach (string sku in skus)
			{
				string price = GetPrice(sku);
				if (price != null)
				{
					sku_list.Add(new GoogleSkuInfo(sku, price));
				}
			}
			GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(), sku_list);
		}

		/// <summary>
		/// The price of the product as the first promotion selling it gives it; null when none does.
		/// </summary>
		static string GetPrice(string sku)
		{
			foreach (KeyValuePair<int, IapPromoteDetail> box in IapPromoteModel.GetAllIapPromoteDetail())
			{
				foreach (IapPromoteBrief brief in box.Value.m_ipb_list)
				{
					if (brief.m_product_id == sku)
					{
						return brief.m_price;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Buys a product; the answer is purchaseFailedEvent: the purchase ends unpaid.
		/// </summary>
		public static void purchaseProduct(string sku, string developerPayload)
		{
			GoogleIABManager.RaisePurchaseFailed(USER_CANCELED, BILLING_RESPONSE_RESULT_USER_CANCELED);
		}

		/// <summary>
		/// Consumes an owned product; nothing is owned, so the answer is consumePurchaseFailedEvent.
		/// </summary>
		public static void consumeProduct(string sku)
		{
			GoogleIABManager.RaiseConsumePurchaseFailed(ITEM_NOT_OWNED);
		}
	}

	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void RaiseBillingSupported()
		{
			if (billingSupportedEvent != null)
			{
				billingSupportedEvent();
			}
		}

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			if (queryInventorySucceededEvent != null)
			{
				queryInventorySucceededEvent(purchases, skus);
			}
		}

		internal static void RaisePurchaseFailed(string error, int response)
		{
			if (purchaseFailedEvent != null)
			{
				purchaseFailedEvent(error, response);
			}
		}

		internal static void RaiseConsumePurchaseFailed(string error)
		{
			if (consumePurchaseFailedEvent != null)
			{
				consumePurchaseFailedEvent(error);
			}
		}
	}

	/// <summary>
	/// A product of the store.
	/// </summary>
	public class GoogleSkuInfo
	{
		public string productId;
		/// <summary>
		/// The price as the store shows it, e.g. "US$0.99".
		/// </summary>
		public string price;
		public string priceCurrencyCode;
		public long priceAmountMicros;

		public GoogleSkuInfo(string productId, string price)
		{
			this.productId = productId;
			this.price = price;
		}

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}, priceCurrencyCode: {2}, priceAmountMicros: {3}", productId, price, priceCurrencyCode, priceAmountMicros);
		}
	}

	/// <summary>
	/// A purchase, read from the fields that the store reports.
	/// </summary>
	public class GooglePurchase
	{
		public string packageName;
		public string orderId;
		public string productId;
		public string developerPayload;
		public string purchaseToken;

		public GooglePurchase(Dictionary<string, object> dict)
		{
			packageName = Field(dict, "packageName");
			orderId = Field(dict, "orderId");
			productId = Field(dict, "productId");
			developerPayload = Field(dict, "developerPayload");
			purchaseToken = Field(dict, "purchaseToken");
		}

		static string Field(Dictionary<string, object> dict, string key)
		{
			object value;
			if (dict != null && dict.TryGetValue(key, out value) && value != null)
			{
				return value.ToString();
			}
			return null;
		}

		public override string ToString()
		{
			return string.Format("<GooglePurchase> packageName: {0}, orderId: {1}, productId: {2}, developerPayload: {3}, purchaseToken: {4}", packageName, orderId, productId, developerPayload, purchaseToken);
		}
	}
}
