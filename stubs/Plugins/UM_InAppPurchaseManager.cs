// Stand-in for the billing plug-in (UM_InAppPurchaseManager, UM_BillingConnectionResult): no store
// is reached. Purchase and RestorePurchases change nothing, so every product answers unpaid; only a
// test's own call to MarkOwned or FailConnection changes that.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UM_BillingConnectionResult {
	public bool isSuccess;
}

public class UM_InAppPurchaseManager {
	public static UM_InAppPurchaseManager instance = new UM_InAppPurchaseManager();
	public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
	readonly HashSet<string> owned = new HashSet<string>();
	bool failConnection;

	public void Init() {
		Debug.Log("Billing: connecting");
		OnBillingConnectFinishedAction?.Invoke(new UM_BillingConnectionResult { isSuccess = !failConnection });
	}

	public void Purchase(string id) { Debug.Log("Billing: purchase " + id); }
	public void RestorePurchases() { Debug.Log("Billing: restore"); }
	public bool IsProductPurchased(string id) { return owned.Contains(id); }

	/// For tests only.
	public void MarkOwned(string id) { owned.Add(id); }
	public void FailConnection() { failConnection = true; }

	public static void Reset() {
		instance = new UM_InAppPurchaseManager();
		OnBillingConnectFinishedAction = null;
	}
}
