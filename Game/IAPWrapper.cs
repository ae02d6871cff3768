/*
 * Receives purchase callbacks. On success it waits 0.1 seconds, records the survivor pack through
 * Manager and updates the title screen's pack and button state. Failure and cancel only log.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class IAPWrapper : MonoBehaviour {
	
	public Title title;
	
	public virtual void OnOwned () {
		
		StartCoroutine(OnSuccess());
		
	}
	
	public virtual IEnumerator OnSuccess () {
		yield return new WaitForSeconds(0.1f);
		print("IAP success");
		Manager.OnSurvivorPackPurchased();
		title.CheckSurvivorPack();
		title.Buy(false);
		title.Restore(false);
		title.Purchased(true);
	}
	
	public virtual void OnFailure () {
	
		print("IAP fail");
	
	}
	
	public virtual void OnCancel () {
	
		print("IAP Cancel");
	
	}
	
}
