/*
 * Removes its own GameObject in Awake when running on desktop.
 */
using UnityEngine;


[System.Serializable]
public class DestroyOnDesktop : MonoBehaviour {
	
	public virtual void Awake () {
	
		if(Manager.isDesktop) Destroy(gameObject);
		
	}
	
}
