// Stand-in for Prime31's Google Play billing plugin (GoogleIAB, GoogleIABManager, GoogleSkuInfo,
// GooglePurchase). There is no store here: billing answers "not available", every query, purchase
// and consume fails through the plugin's events, and nothing is ever bought. Nothing is sent.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		/// <summary>
		/// The answer that billing calls get: the billing service is not there.
		/// </summary>
		public const string BILLING_UNAVAILABLE = "Billing service unavailable on device.";
		/// <summary>
		/// Google Play's response code for BILLING_UNAVAILABLE.
		/// </summary>
		public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;

		static string s_public_key;
		static bool s_billing_supported;

		/// <summary>
		/// Starts billing with the app's public key; the answer is billingNotSupportedEvent.
		/// </summary>
		public static void init(string publicKey)
		{
			s_public_key = publicKey;
			GoogleIABManager.RaiseBillingNotSupported(BILLING_UNAVAILABLE);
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
		/// Asks for the products and the purchases owned; the answer is queryInventoryFailedEvent.
		/// </summary>
		public static void queryInventory(string[] skus)
		{
			GoogleIABManager.RaiseQueryInventoryFailed(BILLING_UNAVAILABLE);
		}

		/// <summary>
		/// Buys a product; the answer is purchaseFailedEvent.
		/// </summary>
		public static void purchaseProduct(string sku, string developerPayload)
		{
			GoogleIABManager.RaisePurchaseFailed(BILLING_UNAVAILABLE, BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE);
		}

		/// <summary>
		/// Consumes an owned product; nothing is owned, so the answer is consumePurchaseFailedEvent.
		/// </summary>
		public static void consumeProduct(string sku)
		{
			GoogleIABManager.RaiseConsumePurchaseFailed(BILLING_UNAVAILABLE);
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

		internal static void RaiseBillingNotSupported(string error)
		{
			if (billingNotSupportedEvent != null)
			{
				billingNotSupportedEvent(error);
			}
		}

		internal static void RaiseQueryInventoryFailed(string error)
		{
			if (queryInventoryFailedEvent != null)
			{
				queryInventoryFailedEvent(error);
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
