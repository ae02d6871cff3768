/*
 * Runs a Facebook share flow. A download from a fixed address checks the connection first, then
 * the SDK is initialized, the user logs in with read permissions, and a link is shared. Each step
 * skips ahead when its condition already holds, so InitFacebookPost works from any state. Logout
 * runs the same connection check first.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using System.Collections.Generic;

public class Facebookpb : MonoBehaviour {
	private string addressAppMain;
	string address = "http://images.earthcam.com/ec_metros/ourcams/fridays.jpg";

	void InitFacebookPost () {
		if (!FB.IsInitialized)
			StartCoroutine(FacebookInitSafe());
		else
			FacebookLogin();
	}
	
	private IEnumerator FacebookInitSafe() {
		// A download that finishes with no error counts as proof that the network is reachable.
		// Only then is the SDK touched.
		WWW www = new WWW(address);
		yield return www;
		if(string.IsNullOrEmpty(www.error))
		    FB.Init(OnInitComplete, OnHideUnity);
		else
			FailedToFacebookConnect();
	}
	
	public void OnInitComplete(){
		FacebookLogin();
	}
	
	public void OnHideUnity(bool isGameShown){
		
	}
	
	public void FacebookLogin(){
		
		if(!FB.IsLoggedIn)
			FBLogin();
		else
			ShareWithFriends();
	}
	
	public void FBLogin(){
		
		var permissions = new List<string>(){ "public_profile", "email", "user_friends" };
		FB.LogInWithReadPermissions(permissions, FacebookConnectDone);
	}
	
	public void FacebookConnectDone(IResult result){
		// The result itself is not inspected. Only the login state decides whether sharing
		// follows, so a cancelled login ends the flow silently.
		if(FB.IsLoggedIn)
			ShareWithFriends();
	}
	
	public void FacebookLogout(){
		if(FB.IsInitialized)
			StartCoroutine(FacebookLogoutSafe());
		else
			FacebookDisconnected();
	}
	
	private IEnumerator FacebookLogoutSafe () {
		WWW www = new WWW(address);
		yield return www;
		if(string.IsNullOrEmpty(www.error)){
			FB.LogOut();
			FacebookDisconnected();
		}
		else
			FailedToFacebookConnect();
	}
	
	public void FailedToFacebookConnect(){
	}
	
	public void FacebookDisconnected(){
	}
	
	public void ShareWithFriends(){
		// SendMessage is synchronous. It fills addressAppMain through ReceiveAppMainPageAddress
		// before the Uri below is built from it.
		gameObject.SendMessage("ReceiveAppMainPageAddress", Manager.AppMainPageAddress());
		FB.ShareLink(new System.Uri(addressAppMain), "The fair man", "Free iOS & Android Horror Game", new System.Uri("http://s28.postimg.org/6vomsw3e5/icon_round.png"), result => {
			FBFeedCallback(result);
		}
		);
	}
	
	public void ReceiveAppMainPageAddress(string address){
		addressAppMain = address;
	}
	
	public void FBFeedCallback(IResult result){
		print(result);
	}
	
}
