/*
 * Clears the game when the object named "User" enters this trigger and the manager reports that
 * the key is held.
 */
using UnityEngine;


[System.Serializable]
public class FrontDoor : MonoBehaviour {
	
	public virtual void OnTriggerEnter (Collider other) {
	
		if(other.gameObject.name == "User" && Manager.reference.HasKey())
			Manager.reference.GameClear();
		
	}
	
}
