/*
 * Boots Menu and clicks its buttons by name to check the version text, the store buttons, the
 * windows that lock the menu, Play's ad and fade, rating and sharing, and the in-app purchase
 * paths through UM_InAppPurchaseManager. The Facebook post is checked against a local HTTP proxy
 * that gives a chosen status, so the network check can fail or pass on demand. Restart between
 * boots shows what survives a new run.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play {
	/// <summary>
	/// GameObject.Find skips inactive objects, so this also tells whether a window is shown.
	/// </summary>
	static bool Active(string name) { return GameObject.Find(name) != null; }
	static bool Interactable(string name) { return Find<Button>(name).interactable; }
	/// <summary>
	/// The product id that the Purchase button sends.
	/// </summary>
	const string Pack = "the_survivor_pack";

	[Fact]
	public void MenuShowsTheVersionAndTheStoreButtonsThePackCalls() {
		Boot("Menu");
		Assert.Equal(Manager.version, Find<Text>("Version").text);
		Assert.True(Active("Buy") && Active("Restore") && !Active("Survivor"));
		// The saved pack survives Restart, so Survivor replaces Buy and Restore.
		Manager.SaveSurvivorPack(true);
		Restart();
		Boot("Menu");
		Assert.True(!Active("Buy") && !Active("Restore") && Active("Survivor"));
	}

	[Fact]
	public void WindowsOpenAndCloseAndLockTheMenuMeanwhile() {
		Boot("Menu");
		// While any window is open, Play is not interactable and clicking it changes nothing; each
		// Close button enables it again.
		foreach(var window in new[] { "Credit", "Buy", "Restore" }) {
			Run("click " + window);
			Assert.True(Active("Window" + window));
			Assert.False(Interactable("Play"));
			Run("click Play");
			Run("click " + window + "Close");
			Assert.False(Active("Window" + window));
			Assert.True(Interactable("Play"));
		}
		// Five seconds later the scene is still Menu, so the blocked Play clicks loaded nothing.
		Run("wait 5");
		Assert.Equal("Menu", Host.scene);
		foreach(var book in new[] { "1", "2" }) {
			Run("click Book" + book);
			// A book shows its model and CanvasBook and hides CanvasMenu; Back reverses all three.
			Assert.True(Active("BookModel" + book) && Active("CanvasBook") && !Active("CanvasMenu"));
			Run("click Back");
			Assert.True(!Active("BookModel" + book) && !Active("CanvasBook") && Active("CanvasMenu"));
		}
	}

	[Fact]
	public void PlayShowsAnAdLocksTheButtonsAndLoadsTheGameBehindAFade() {
		Boot("Menu");
		Run("click Play");
		// Play shows one interstitial, disables the other buttons and starts the fade before Game
		// loads.
		Assert.Equal(1, GoogleMobileAd.interstitialsShown);
		Assert.False(Interactable("Rate"));
		Assert.True(Manager.fadeIn);
		Assert.True(Until(() => Host.scene == "Game", 5));
	}

	[Fact]
	public void RateOpensTheStorePageAndPostSharesIt() {
		Boot("Menu");
		Run("click Rate", "click Post");
		Assert.Contains("OpenURL " + Manager.AppMainPageAddress(), Log);
		Assert.Contains("Share: This is my text to share " + Manager.AppMainPageAddress(), Log);
	}

	[Fact]
	public void UnpaidPurchaseLeavesTheMenuAsItWas() {
		Boot("Menu");
		// Buying a pack that isn't owned leaves WindowBuy open and logs no success.
		Run("click Buy", "click Purchase", "wait 1");
		Assert.True(Active("WindowBuy") && !Active("WindowPurchased"));
		Assert.False(Manager.hasSurvivorPack);
		Assert.DoesNotContain("IAP success", Log);
	}

	[Fact]
	public void OwnedPackIsSavedShownAndKeptAfterARestartWithNoAds() {
		Boot("Menu");
		// MarkOwned makes the store report the pack as owned, so the restore succeeds.
		UM_InAppPurchaseManager.instance.MarkOwned(Pack);
		Run("click Restore", "click RestorePurchases", "wait 1");
		Assert.Contains("IAP success", Log);
		Assert.True(Manager.hasSurvivorPack && ES2.Load<bool>("save.txt?tag=SurvivorPack"));
		// Success closes the buy and restore windows, opens WindowPurchased, swaps Buy for
		// Survivor and leaves Play locked until that window is closed.
		Assert.True(!Active("WindowBuy") && Active("WindowPurchased") && !Active("WindowRestore"));
		Assert.True(Active("Survivor") && !Active("Buy"));
		Assert.False(Find<Button>("Play").interactable);
		Run("click PurchasedClose");
		Assert.False(Active("WindowPurchased"));
		Restart();
		Boot("Menu");
		Run("click Play");
		Assert.True(Manager.hasSurvivorPack);
		// After a restart the saved pack means Play shows no interstitial.
		Assert.Equal(0, GoogleMobileAd.interstitialsShown);
	}

	[Fact]
	public void PurchaseOfAnOwnedPackReachesSuccessOnce() {
		Boot("Menu");
		UM_InAppPurchaseManager.instance.MarkOwned(Pack);
		Run("click Buy", "click Purchase", "wait 1", "click Restore", "click RestorePurchases", "wait 1");
		// Buying and then restoring an owned pack logs "IAP success" only once.
		Assert.Single(Log, "IAP success");
		Assert.True(Manager.hasSurvivorPack);
	}

	[Fact]
	public void FailedBillingConnectionReachesOnFailure() {
		// The failure is set before Boot so the billing connection made while Menu starts already
		// fails.
		UM_InAppPurchaseManager.instance.FailConnection();
		Boot("Menu");
		Run("wait 0.1");
		Assert.Contains("IAP fail", Log);
	}

	/// A proxy on this machine that answers every request with the given status.
	static int Proxy(HttpStatusCode status) {
		// Port 0 lets the system choose a free loopback port.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		// The accept loop never ends and isn't awaited, so the listener keeps answering for the
		// rest of the process; it reads only the request line of each connection before writing
		// the reply.
		Task.Run(async () => {
			while(true) {
				using(var client = await listener.AcceptTcpClientAsync()) {
					var stream = client.GetStream();
					await new System.IO.StreamReader(stream).ReadLineAsync();
					var answer = Encoding.ASCII.GetBytes("HTTP/1.1 " + (int)status + " X\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
					await stream.WriteAsync(answer);
				}
			}
		});
		// The port is read after Start, once the system has bound it.
		var port = ((IPEndPoint)listener.LocalEndpoint).Port;
		// Later HttpClient requests that use the default proxy go through this listener; a second
		// call replaces it while the first listener keeps running.
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
		return port;
	}

	static bool WaitFor(string line) {
		// Pumps up to 500 frames, 10 ms apart and about five seconds in all, so background HTTP
		// replies have time to arrive.
		for(var i = 0; i < 500 && !Log.Contains(line); i++) {
			Host.Update();
			System.Threading.Thread.Sleep(10);
		}
		return Log.Contains(line);
	}

	[Fact]
	public void FacebookPostChecksTheNetworkThenSharesTheStorePage() {
		Boot("Menu");
		var facebook = GameObject.Find("Facebookpb(Clone)");
		// With a 502 from the proxy the post never initialises; with 200 it logs in and shares the
		// store page, and logout then logs out.
		Proxy(HttpStatusCode.BadGateway);
		facebook.SendMessage("InitFacebookPost");
		Assert.False(WaitFor("FB: init"));
		Proxy(HttpStatusCode.OK);
		facebook.SendMessage("InitFacebookPost");
		Assert.True(WaitFor("FB: share " + Manager.AppMainPageAddress()));
		Assert.True(Facebook.Unity.FB.IsLoggedIn);
		facebook.SendMessage("FacebookLogout");
		Assert.True(WaitFor("FB: log out"));
		Assert.False(Facebook.Unity.FB.IsLoggedIn);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ConnectButtonReachesThePlayServicesConnection() {
		Boot("Menu");
		// A click at (100, 620) must connect the PlayServicesConnection and log its event.
		Run("mouse 100 620");
		Assert.True(Find<PlayServicesConnection>("Socialpb(Clone)").connected);
		Assert.Contains("Player Connected Event received", Log);
	}
}
