// Stand-in for the page-turning book plug-in (MegaBookBuilder): keeps the page, and turns one page
// forward on each left click or tap. Nothing is drawn.
using UnityEngine;

public class MegaBookBuilder : MonoBehaviour {
	public float page;

	void Update() {
		var tapped = Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
		if(Input.GetMouseButtonDown(0) || tapped) page++;
	}
}
