/*
 * Toggles cursor visibility and lock on desktop only. Its object persists across scene loads.
 * Set(true) shows and unlocks the cursor, and Set(false) hides and locks it.
 */
using UnityEngine;


[System.Serializable]
public class CustomCursor : MonoBehaviour {
	
	public static bool isLocked;
	
	public virtual void Start () {
	
		if(Manager.IsMobile()) return;
		
		DontDestroyOnLoad(gameObject);
		
	}
	
	public static void Set (bool flag) {
	
		if(Manager.IsMobile()) return;
		
		isLocked = flag;
		Cursor.visible = isLocked;
		Screen.lockCursor = !isLocked;
	
	}

}
