// Stand-in for the phone's share sheet (UM_ShareUtility): logs what is shared.
using UnityEngine;

public static class UM_ShareUtility {
	public static void ShareMedia(string caption, string media) { Debug.Log("Share: " + caption + " " + media); }
}
