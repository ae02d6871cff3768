/*
 * Wraps in-app purchasing. Start subscribes to the billing connection event and initializes the
 * manager, and a failed connection sends OnFailure. Purchase begins a buy and, half a second
 * later, checks whether one named product is owned.
 */
using UnityEngine;
using System.Collections;

public class IAPpb : MonoBehaviour {

	/// <summary>
	/// Static, so OnSuccess is sent at most once across all instances.
	/// </summary>
	static bool purchased = false;

	void Start () {

		UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;
		UM_InAppPurchaseManager.instance.Init();
	}

	public void Restore () {
		UM_InAppPurchaseManager.instance.RestorePurchases();
		if(UM_InAppPurchaseManager.instance.IsProductPurchased("the_survivor_pack"))
			OnPurchasedEnter();
	}

	public void Purchase (string id) {
		StartCoroutine(CheckPurchased());
		UM_InAppPurchaseManager.instance.Purchase(id);
	}

	IEnumerator CheckPurchased () {
		yield return new WaitForSeconds(0.5f);
		Restore();
	}
	
	void OnPurchasedEnter () {
		StopCoroutine(CheckPurchased());
		if(!purchased)
			gameObject.SendMessage("OnSuccess");

		purchased = true;
	}
	
	
	void OnConnectFinished(UM_BillingConnectionResult result){
		if(result.isSuccess)
		{
			return;
		}
	}


	//Fires when the plugin has finished connecting to the billing service
	void OnBillingConnectFinishedAction(UM_BillingConnectionResult result) {
		// Unsubscribes on the first callback so later connection results are ignored.
		UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;

		if(result.isSuccess) {
			Debug.Log("Connected");
		} else {
			Debug.Log("Failed to connect");
			gameObject.SendMessage("OnFailure");
		}
	}
	
}
