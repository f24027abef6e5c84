/*
 * Hosts IapPurchase's coroutines on a Unity component and wraps each in IapPurchase's static
 * "over" flags, so other code can poll whether store setup or the last purchase has finished.
 * RequestProductList asks the billing plugin for the inventory every 2 seconds when
 * RequestIapProductList has set a flag, until RequestIapProdectListSuc ends its loop.
 * CheckExceptionPurchase resends a stored unfinished purchase every 3 minutes once login is over.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class IOSPurchaseHelper : MonoBehaviour {
	static IOSPurchaseHelper m_instance;

	public void Purchase(string product_id, long instant_id = 0, long project_id = 0, bool retry = false, int gem_num = -1) {
		StartCoroutine(PurchaseHelper(product_id, instant_id, project_id, retry, gem_num));
	}

	IEnumerator PurchaseHelper(string product_id, long instant_id = 0, long project_id = 0, bool retry = false, int gem_num = -1) {
		IapPurchase.m_last_purchase_over = false;
		yield return StartCoroutine(IapPurchase.Purchase(product_id, instant_id, project_id, retry, gem_num));
		IapPurchase.m_last_purchase_over = true;
	}

	public void InitIapUtil() {
		StartCoroutine(InitIapUtilHelper());
		StartCoroutine(RequestProductList());
	}

	IEnumerator InitIapUtilHelper() {
		IapPurchase.m_init_over = false;
		yield return StartCoroutine(IapPurchase.InitIapUtil());
		IapPurchase.m_init_over = true;
	}

	//等待 安卓直到拿到IAP列表后才算成功   IOS遵循先付钱后拿列表
	IEnumerator RequestProductList() {
		while (!m_iap_init) {
			if (m_need_request) {
				m_need_request = false;
				if (GoogleIAB.isBillingSupported ()) {
					GoogleIAB.queryInventory (IapUtil.m_real_product_id);
				}
			}
			yield return new WaitForSeconds (2.0f);
		}
	}
	static bool m_need_request =false;
	public static void RequestIapProductList(){
		m_need_request = true;
	}
	static bool m_iap_init = false;
	public static void RequestIapProdectListSuc(){
		m_iap_init = true;
	}

	/// <summary>
	/// 180 seconds between checks; the first check runs at once, and a check is skipped while a
	/// regular purchase is waiting on the server.
	/// </summary>
	static readonly float CHECK_INTERVAL = 3 * 60;
	public IEnumerator CheckExceptionPurchase() {
		// 进来就给我检查1次计费， 防止容错不好！
		while(true) {
			if(DataManager.LoginOver && !IapPurchase.IsRegularSending) {
				yield return StartCoroutine(IapPurchase.DelayServerPuchase());
			}
			yield return new WaitForSeconds(CHECK_INTERVAL);
		}
	}
}
