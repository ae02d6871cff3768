// Stand-in for the mobile ad plug-in (GoogleMobileAd, GoogleGender, AndroidMonth): no ad service is
// reached; it logs the set-up and each interstitial shown.
using UnityEngine;

public enum GoogleGender { Unknown, Male, Female }

public enum AndroidMonth { JANUARY, FEBRUARY, MARCH, APRIL, MAY, JUNE, JULY, AUGUST, SEPTEMBER, OCTOBER, NOVEMBER, DECEMBER }

public static class GoogleMobileAd {
	public static int interstitialsShown;

	public static void Init() { Debug.Log("Ads: init"); }
	public static void SetGender(GoogleGender gender) { Debug.Log("Ads: gender " + gender); }
	public static void AddKeyword(string keyword) { Debug.Log("Ads: keyword " + keyword); }
	public static void SetBirthday(int year, AndroidMonth month, int day) { Debug.Log("Ads: birthday " + year + " " + month + " " + day); }
	public static void TagForChildDirectedTreatment(bool flag) { Debug.Log("Ads: child-directed " + flag); }

	public static void StartInterstitialAd() {
		interstitialsShown++;
		Debug.Log("Ads: interstitial shown");
	}
}
