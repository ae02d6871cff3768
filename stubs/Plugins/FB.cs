// Stand-in for the sign-in and sharing service (Facebook.Unity FB, IResult): no service is reached.
// Init, log-in, log-out and share call their callbacks; IsInitialized and IsLoggedIn follow them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {

	public interface IResult {
		string RawResult { get; }
	}

	sealed class Result : IResult {
		public string RawResult { get; set; }
		public override string ToString() { return RawResult; }
	}

	public static class FB {
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }

		public static void Init(Action onInitComplete, Action<bool> onHideUnity) {
			Debug.Log("FB: init");
			IsInitialized = true;
			onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<IResult> callback) {
			Debug.Log("FB: log in (" + string.Join(", ", permissions) + ")");
			IsLoggedIn = true;
			callback(new Result { RawResult = "logged in" });
		}

		public static void LogOut() {
			Debug.Log("FB: log out");
			IsLoggedIn = false;
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, Action<IResult> callback) {
			Debug.Log("FB: share " + contentURL);
			callback(new Result { RawResult = "shared " + contentURL });
		}

		public static void Reset() { IsInitialized = IsLoggedIn = false; }
	}
}
