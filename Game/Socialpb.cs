/*
 * Shares fixed text with a given media address, and holds achievement id constants.
 */
using UnityEngine;

public class Socialpb : MonoBehaviour {

	void Share (string address) {
		UM_ShareUtility.ShareMedia("This is my text to share",address);
	}
}

public static class GPGS {
	//common
	public const string achievement_1 = "ACHIEVEMENT_ID_1";
	public const string achievement_2 = "ACHIEVEMENT_ID_2";
	public const string achievement_3 = "ACHIEVEMENT_ID_3";
	public const string achievement_4 = "ACHIEVEMENT_ID_4";
	public const string achievement_5 = "ACHIEVEMENT_ID_5";
	
}
