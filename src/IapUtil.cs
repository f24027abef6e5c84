/*
 * Wraps the Prime31 Google Play billing plugin in static state shared across the game. Initialize
 * registers the plugin event handlers once, picks the release or debug product id list and starts
 * the plugin. A billing-supported event then queries inventory, and a non-empty result fills
 * m_product_list and allows Purchase. A successful purchase is recorded locally and then consumed
 * or reported, and callers see each outcome through the public static callback fields. Lookup
 * helpers convert between product ids such as "240gems9" or "30days", in-game gem counts, day
 * counts and prices.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class IapUtil : MonoBehaviour 
{
	public delegate void IapPurchaseCallBack(GooglePurchase purchase);
	public delegate void IapStringCallBack(string error);
	public delegate void IapReceivedEventCallBack(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus);

	/// <summary>
	/// Passed to GoogleIAB.init by InitIapDelegate.
	/// </summary>
	static private string m_public_key  = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	/// <summary>
	/// Product ids sent with each inventory query; it stays empty until Initialize sets it to
	/// m_product_id in release builds or m_debug_product_id otherwise.
	/// </summary>
	static public string[] m_real_product_id = new string[]{};
	/// <summary>
	/// The digits before 'g' are a gem tier that ProductGemToRealGems converts, and an id
	/// containing 'd' counts as a subscription in IsSubScriptProduct.
	/// </summary>
	static private string[] m_product_id = 
	{
		"10gems9",
		"50gems9",
		"100gems9",
		"240gems9",
		"665gems9",
		"1600gems9",
		"30days",
		
	};
	
	/// <summary>
	/// Replaces "30days" with three day products whose prefixes 2030, 1030 and 3030 match the
	/// offsets GetProductByDays adds for each Const.BACKSTAGE_SELECT value.
	/// </summary>
	static private string[] m_debug_product_id = 
	{
		"10gems9",
		"50gems9",
		"100gems9",
		"240gems9",
		"665gems9",
		"1600gems9",
		"2030days", 
		"1030days", 
		"3030days", 
	};

	/// <summary>
	/// SKUs from the last non-empty inventory result; null before that and after Clear, so every
	/// lookup returns null or false until inventory arrives.
	/// </summary>
	static public List<GoogleSkuInfo> m_product_list = null;
	
	/// <summary>
	/// Each callback is checked for null before it is invoked, so a callback left unset silently
	/// drops that notification.
	/// </summary>
	static public IapPurchaseCallBack consumeSuccessCallBack = null;
	static public IapStringCallBack consumeFailedCallBack = null;
	static public IapReceivedEventCallBack receivedEventCallBack = null;
	static public IapStringCallBack receivedFailEventCallBack = null;
	/// <summary>
	/// Set only when an inventory query returns at least one SKU; Purchase starts no purchase until
	/// then.
	/// </summary>
	static bool hasReceivedEvent = false;
	/// <summary>
	/// Makes Initialize and Clear add and remove the plugin handlers at most once per pair of
	/// calls.
	/// </summary>
	static bool hasRegistEvent = false;
	/// <summary>
	/// Linear search by exact id; the returned ProductInfo leaves price unset, unlike
	/// GetProductByGems.
	/// </summary>
	public static ProductInfo GetProductById(string id)
	{
		if(m_product_list == null) return null;
		foreach (var product in m_product_list) 
		{
			if(product.productId == id)
				return new ProductInfo(){formattedPrice = product.price, productIdentifier = product.productId, currencyCode = product.priceCurrencyCode};
		}
		
		return null;
	}	
	
	/// <summary>
	/// Converts the gem count to an id prefix and compares it with the text before the first 'g'.
	/// For example, 2500 becomes "240" and matches "240gems9", while 100 takes the default branch,
	/// becomes "10" and matches "10gems9".
	/// </summary>
	public static ProductInfo GetProductByGems(int gems)
	{
		if(m_product_list == null) return null;
		foreach (var product in m_product_list) 
		{
			if(product.productId.Split('g')[0] == RealGemToProductGems(gems))
				return new ProductInfo(){formattedPrice = product.price, productIdentifier = product.productId, currencyCode = product.priceCurrencyCode, price = product.priceAmountMicros};
		}
		
		Debuger.LogError("Can't StoreKitProduct: " + gems);
		return null;
	}
	
	public static ProductInfo GetProductByDays(int days)
	{
		// Outside release builds, 30 becomes 2030, 1030 or 3030 for selector 0, 1 or 2 and so
		// matches a debug id; any other selector leaves it at 30.
		if(!Const.IS_RELEASE)
		{
			if(Const.BACKSTAGE_SELECT == 0)
				days += 2000;
			else if(Const.BACKSTAGE_SELECT == 1)
				days += 1000;
			else if(Const.BACKSTAGE_SELECT == 2)
				days += 3000;
		}
		
		if(m_product_list == null) return null;
		foreach (var product in m_product_list) 
		{
			// "30days" splits to "30". Gem ids contain no 'd', so they split to the whole id and
			// never match a number.
			if(product.productId.Split('d')[0] == days.ToString())
				return new ProductInfo(){formattedPrice = product.price, productIdentifier = product.productId, currencyCode = product.priceCurrencyCode};
		}
		
		Debuger.LogError("Can't StoreKitProduct: " + days);
		return null;
	}

	/// <summary>
	/// "665gems9" parses to 665 and maps to 7500. An id without 'g', such as "30days", leaves gems
	/// at 0, which maps to 0 and is logged.
	/// </summary>
	public static int GetGemByProductId(string product_id)
	{
		int gems = 0;
		if(product_id.Contains("g"))
		{
			int.TryParse(product_id.Split('g')[0], out gems);
		}

		return ProductGemToRealGems(gems);
	}

	/// <summary>
	/// True when the id contains 'd', which holds for the day products and for none of the gem
	/// products.
	/// </summary>
	public static bool IsSubScriptProduct(string product_id)
	{
		if(product_id.Split('d').Length > 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unlisted tiers, including 10 from "10gems9", are multiplied by ten (10 gives 100) and logged
	/// as errors.
	/// </summary>
	private static int ProductGemToRealGems(int gem)
	{
		switch(gem)
		{
			case 50:
				gem = 500;
				break;
			case 100:
				gem = 1100;
				break;
			case 240:
				gem = 2500;
				break;
			case 665:
				gem = 7500;
				break;
			case 1600:
				gem = 18000;
				break;
			default:
				gem *= 10;
				Debug.LogError("Gem id : " + gem + " not use now!");
				break;
		}
		return gem;
	}

	/// <summary>
	/// Holds the same five pairs as ProductGemToRealGems in reverse; any other count is divided by
	/// ten with integer division, so 100 gives "10".
	/// </summary>
	private static string RealGemToProductGems(int gem)
	{
		string ret;
		switch(gem)
		{
			case 500:
				ret = "50";
				break;
			case 1100:
				ret = "100";
				break;
			case 2500:
				ret = "240";
				break;
			case 7500:
				ret = "665";
				break;
			case 18000:
				ret = "1600";
				break;
			default:
				ret = (gem / 10) + "";
				Debug.LogWarning ("Gem id : " + ret + " not use now!");
				break;
		}
		return ret;
	}
	
	/// <summary>
	/// instant_id is passed to the plugin as the developer payload. purchaseSuccessful splits it on
	/// '_', so the default "0_0" records promotion and project ids of 0.
	/// </summary>
	public static void Purchase(string productIdentifier, string instant_id = "0_0")
	{
		Debug.LogError("[IAP_TRACK]Purchase");
		Debug.LogError("[IAP_TRACK]productIdentifier " + productIdentifier);
		// This lookup only feeds the operation log, so an unknown product still reaches the branch
		// below.
		var product = GetProductById(productIdentifier);
		if(product != null)
		{
			LogUtil.OperateLog("[IAP_TRACK]IAP_PLUG_PURCHASE:" + productIdentifier + ",price:" + product.formattedPrice + ",code:" + product.currencyCode);
		}
		else
		{
			LogUtil.OperateLog("[IAP_TRACK]IAP_PLUG_PURCHASE:" + productIdentifier);
		}
		
		// Without a non-empty inventory no purchase starts. If a failure callback is set,
		// inventory is queried again when billing is supported and the callback gets an error
		// message; with no callback the call does nothing.
		if (hasReceivedEvent) 
		{
			Debug.LogError("[IAP_TRACK]purchaseProduct " + productIdentifier);
			GoogleIAB.purchaseProduct(productIdentifier, instant_id);
		} 
		else if(consumeFailedCallBack != null)
		{
			if(GoogleIAB.isBillingSupported()) 
			{
				GoogleIAB.queryInventory(m_real_product_id);
			}
			consumeFailedCallBack("PURCHASE_CALL_Don't have Recieve event.");

		}
	}
	
	public static bool IsProductListValid()
	{
		return m_product_list != null && m_product_list.Count != 0;
	}
	
	public static void Initialize()  
	{
		// Handlers are added only on the first call after startup or after Clear, so repeated
		// calls never subscribe twice.
		if (!hasRegistEvent) 
		{
			hasRegistEvent = true;
			Debuger.LogError("Iap Regist Event");
			GoogleIABManager.billingSupportedEvent 						+= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent 					+= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent 				+= productListReceivedEvent;
			GoogleIABManager.queryInventoryFailedEvent 					+= productListRequestFailed;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 	+= productPurchaseAwaitingConfirmationEvent;
			GoogleIABManager.purchaseSucceededEvent 					+= purchaseSuccessful;
			GoogleIABManager.purchaseFailedEvent 						+= purchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent				+= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent					+= consumePurchaseFailedEvent;
			if(Const.IS_RELEASE)
				m_real_product_id = m_product_id;
			else
				m_real_product_id = m_debug_product_id;
		}

		// Runs on every call, but the plugin starts only when m_can_init_iab allows it.
		InitIapDelegate();
	}

	/// <summary>
	/// Cleared when init starts and set again only when an inventory query succeeds or fails, so
	/// calls made in between do not start the plugin again.
	/// </summary>
	private static bool m_can_init_iab = true;
	public static void InitIapDelegate()
	{
		if(m_can_init_iab)
		{
			m_can_init_iab = false;
			GoogleIAB.init(m_public_key);
		}
	}

	/// <summary>
	/// Builds a local SKU list with the same ids as the id arrays and fixed price strings, so the
	/// lookups have data without a store query.
	/// </summary>
	private static void SetFakeProductList()
	{
        Debug.LogError("--------------- init product_list.");
        m_product_list = new List<GoogleSkuInfo>();
		GoogleSkuInfo skuInfo = new GoogleSkuInfo("10gems9", "US$0.99");
		m_product_list.Add (skuInfo);
		skuInfo = new GoogleSkuInfo("50gems9", "US$4.99");
		m_product_list.Add (skuInfo);
		skuInfo = new GoogleSkuInfo("100gems9", "US$9.99");
		m_product_list.Add (skuInfo);
		skuInfo = new GoogleSkuInfo("240gems9", "US$19.99");
		m_product_list.Add (skuInfo);
		skuInfo = new GoogleSkuInfo("665gems9", "US$49.99");
		m_product_list.Add (skuInfo);
		skuInfo = new GoogleSkuInfo("1600gems9", "US$99.99");
		m_product_list.Add (skuInfo);
		if(!Const.IS_RELEASE)
		{
			skuInfo = new GoogleSkuInfo("2030days", "US$19.99");
			m_product_list.Add (skuInfo);
			skuInfo = new GoogleSkuInfo("1030days", "US$19.99");
			m_product_list.Add (skuInfo);
			skuInfo = new GoogleSkuInfo("3030days", "US$19.99");
			m_product_list.Add (skuInfo);
		}
		else
		{
			skuInfo = new GoogleSkuInfo("30days", "US$19.99");
			m_product_list.Add (skuInfo);
		}
	}
	
	/// <summary>
	/// Removes the same handlers Initialize added and drops the SKU list; hasReceivedEvent and
	/// m_can_init_iab keep their values.
	/// </summary>
	public static void Clear()
	{
		if (hasRegistEvent) 
		{
			hasRegistEvent = false;
			Debuger.LogError("Iap UnRegist Event");
			GoogleIABManager.billingSupportedEvent 							-= billingSupportedEvent;
			GoogleIABManager.billingNotSupportedEvent 						-= billingNotSupportedEvent;
			GoogleIABManager.queryInventorySucceededEvent 					-= productListReceivedEvent;
			GoogleIABManager.queryInventoryFailedEvent 						-= productListRequestFailed;
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent 		-= productPurchaseAwaitingConfirmationEvent;
			GoogleIABManager.purchaseSucceededEvent 						-= purchaseSuccessful;
			GoogleIABManager.purchaseFailedEvent 							-= purchaseFailed;
			GoogleIABManager.consumePurchaseSucceededEvent					-= consumePurchaseSucceededEvent;
			GoogleIABManager.consumePurchaseFailedEvent						-= consumePurchaseFailedEvent;
			m_product_list = null;
		}
	}
	
	#region IapManager event listeners
	
	/// <summary>
	/// Inventory is queried only when no SKUs are held, so a later billing event does not fetch a
	/// list that is already present.
	/// </summary>
	static void billingSupportedEvent()
	{
		GoogleIAB.setBillingSupported (true);
		if(m_product_list == null || m_product_list.Count == 0)
		{
			Debug.Log("queryInventory list:" + m_real_product_id.Length);
			GoogleIAB.queryInventory(m_real_product_id);
		}
	}


	
	static void billingNotSupportedEvent( string error )
	{
		GoogleIAB.setBillingSupported(false);
		Debug.Log("billingNotSupportedEvent: " + error);
	}
	
	
	
	/// <summary>
	/// An empty SKU list keeps the previous list and leaves hasReceivedEvent unchanged, but the
	/// callback still gets both lists. Init is allowed again in every case.
	/// </summary>
	static void productListReceivedEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
		IOSPurchaseHelper.RequestIapProdectListSuc();
		Debug.Log( "productListReceivedEvent. total products received: " + skus.Count );
		if(skus.Count > 0)
		{
			foreach(var skuInfo in skus)
			{
				Debug.Log(skuInfo.ToString() + "\n");
			}
			hasReceivedEvent = true;
			m_product_list = skus;
		}
		
		if(receivedEventCallBack != null)
		{
			receivedEventCallBack(purchases, skus);
		}
		
		m_can_init_iab = true;
	}
	
	
	/// <summary>
	/// Allowing init again means the next InitIapDelegate call restarts the plugin, and with it the
	/// billing event and the query.
	/// </summary>
	static void productListRequestFailed( string error )
	{
		Debug.Log( "productListRequestFailed. : " + error);
		IOSPurchaseHelper.RequestIapProductList();
		if(receivedFailEventCallBack != null)
		{
			receivedFailEventCallBack(error);
		}
		m_can_init_iab = true;
	}
	
	static void productPurchaseAwaitingConfirmationEvent( string purchaseData, string signature ) 
	{ 
		Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " +signature);
	}
	
	/// <summary>
	/// The local record is stored before the product is consumed or reported, so it exists before
	/// any consume result arrives.
	/// </summary>
	static void purchaseSuccessful( GooglePurchase purchase ) 
	{
		Debug.LogError("[IAP_TRACK]PURCHASE_SUCC_" + purchase.ToString());
		
		var dev_pay_load = purchase.developerPayload;
		// With fewer than two parts the ids are not parsed; a part that fails to parse becomes 0
		// through TryParse.
		var str_array = dev_pay_load.Split('_');
		int step = 2;
		IapPurchase.IapLocalBrief iap_local_brief = new IapPurchase.IapLocalBrief();
		if(str_array.Length >= 2)
		{
			long.TryParse(str_array[0], out iap_local_brief.m_promotion_id);
			long.TryParse(str_array[1], out iap_local_brief.m_project_id);
		}
		iap_local_brief.user_id = UserData.GetUserId();
		iap_local_brief.m_transaction_id = purchase.purchaseToken;
		iap_local_brief.m_gem_num = GetGemByProductId(purchase.productId);
		iap_local_brief.m_product_id = purchase.productId;
		iap_local_brief.m_receipt = purchase.purchaseToken;
		int error_code = 10105;
		iap_local_brief.m_error_code = error_code;
		iap_local_brief.m_step = step;
		iap_local_brief.m_is_retry = false;
		iap_local_brief.m_purchase_token = purchase.purchaseToken;
		iap_local_brief.m_package_name = purchase.packageName;
		// A null or empty order id marks the purchase as sandbox (1); any order id gives 0.
		iap_local_brief.m_sand_box = string.IsNullOrEmpty(purchase.orderId) ? 1 : 0;
		iap_local_brief.m_is_subscript = IsSubScriptProduct(iap_local_brief.m_product_id);
		IapPurchase.RecordLocalData(iap_local_brief);
		// Gem products are consumed and reach consumeSuccessCallBack through
		// consumePurchaseSucceededEvent. Subscriptions are not consumed and call it directly.
		if(!iap_local_brief.m_is_subscript)
		{
			GoogleIAB.consumeProduct( purchase.productId );
		}
		else
		{
			if(consumeSuccessCallBack != null)
			{
				consumeSuccessCallBack(purchase);
			}
		}
		
	}
	
	/// <summary>
	/// Purchase and consume failures share consumeFailedCallBack, which receives only the error
	/// text and not the response code.
	/// </summary>
	static void purchaseFailed( string error, int response ) 
	{
		Debug.Log( "PURCHASE_FAILED_" + error +  "_response_" + response );
		if(consumeFailedCallBack != null)
		{
			consumeFailedCallBack(error);
		}
	}
	
	
	static void consumePurchaseSucceededEvent(GooglePurchase purchase)
	{
		Debug.LogError("[IAP_TRACK]consumePurchaseSucceededEvent");
		if(consumeSuccessCallBack != null)
		{
			consumeSuccessCallBack(purchase);
		}
		Debug.Log("consumePurchaseSucceededEvent: " + purchase.ToString());
	}
	
	
	static void consumePurchaseFailedEvent(string error)
	{
		Debug.LogError("[IAP_TRACK]consumePurchaseFailedEvent" + error);
		if(consumeFailedCallBack != null)
		{
			consumeFailedCallBack(error);
		}
		Debug.Log("consumePurchaseFailedEvent: " + error);
	}
	
	#endregion
	
	public static bool HasProduct(string product_id)
	{
		if(m_product_list == null) 
		{
			return false;
		}
		foreach(var sku in m_product_list)
		{
			if(sku.productId == product_id)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// 100 is the "10gems9" tier as ProductGemToRealGems converts it; any unlisted count, 0
	/// included, gives 0.99.
	/// </summary>
	public static float RealGemsToPrice(int currentBuyGemsNum)
	{
		float real_price = 0;
		switch(currentBuyGemsNum)
		{
			case 100:
				real_price = 0.99f;
				break;
			case 500:
				real_price = 4.99f;
				break;
			case 1100:
				real_price = 9.99f;
				break;
			case 2500:
				real_price = 19.99f;
				break;
			case 3750:
				real_price = 29.99f;
				break;
			case 7500:
				real_price = 49.99f;
				break;
			case 18000:
				real_price = 99.99f;
				break;				
			default:
				real_price = 0.99f;
				break;
		}
		return real_price;
	}
	
}
