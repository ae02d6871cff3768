/*
 * Sets up the mobile ad plugin with audience targeting when the object starts, and can show a
 * full-screen interstitial ad.
 */
using UnityEngine;

public class AdMobpb : MonoBehaviour {

	// Use this for initialization
	void Start () {

		GoogleMobileAd.Init();
		GoogleMobileAd.SetGender(GoogleGender.Male);
		GoogleMobileAd.AddKeyword("game");
		GoogleMobileAd.SetBirthday(1989, AndroidMonth.MARCH, 18);
		GoogleMobileAd.TagForChildDirectedTreatment(false);
	}

	void ShowInterstitial () {
		GoogleMobileAd.StartInterstitialAd();
	}
}
