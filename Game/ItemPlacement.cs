/*
 * A spawn point for items. used is set when an item takes it.
 */
using UnityEngine;


[System.Serializable]
public class ItemPlacement {
	
	public Transform t;
	public bool used;
	
	public ItemPlacement (Transform t) {
	
		this.t = t;
		
	}
	
}
