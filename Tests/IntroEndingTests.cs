/*
 * Checks the scenes around the game itself: the Logo and Warning signs flickering, burning and
 * handing over behind a fade, the Singleton keeping its service objects once per run, the cursor,
 * the Opening book's pages and idle reset, reaching the Ending's finish and the credit roll.
 * Restart between boots gives a fresh run within one test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class IntroEndingTests : Play {
	/// <summary>
	/// Reads the Sign material's _SliceAmount, and 0 when it was never set.
	/// </summary>
	static float Burn(string sign) {
		return Find<Renderer>(sign).material.floats.TryGetValue("_SliceAmount", out var value) ? value : 0;
	}

	[Fact]
	public void LogoAndWarningBurnFlickerAndMoveOnBehindAFade() {
		Boot("Logo");
		foreach(var next in new[] { "Warning", "Opening" }) {
			var loaded = Time.time;
			var light = GameObject.Find("Light").GetComponent<Light>();
			var seen = Enumerable.Range(0, 10).Select(i => { Run("wait 0"); return light.intensity; }).ToList();
			// Light intensity changes from frame to frame but stays between 0.75 and 1.25.
			Assert.True(seen.Distinct().Count() > 5 && seen.All(v => v >= 0.75f && v <= 1.25f));
			// The fade clears within 3.5 s; the burn stays 0 until about 4 s after the load, then
			// grows each second, and the next scene arrives with a fade.
			Assert.True(Until(() => !Manager.fadeIn, 3.5f));
			Until(() => Time.time - loaded > 3.9f, 4);
			// Until only waits here, so its result is not checked.
			Assert.Equal(0, Burn("Sign"));
			Run("wait 1");
			var burn = Burn("Sign");
			Run("wait 1");
			Assert.True(burn > 0 && Burn("Sign") > burn);
			Assert.True(Until(() => Host.scene == next, 10));
			Assert.True(Manager.fadeIn);
		}
	}

	/// <summary>
	/// Counts the loaded objects of a component type.
	/// </summary>
	static int Count<T>() { return Object.FindObjectsOfType(typeof(T)).Length; }

	[Fact]
	public void SingletonSpawnsOncePerRunAndKeepsItsObjects() {
		Boot("Logo");
		Run("wait 0.1");
		// Loading Logo again builds a new Singleton with new prefabs, yet one of each service must
		// remain.
		Application.LoadLevel("Logo");
		Run("wait 0.1");
		Application.LoadLevel("Warning");
		Run("wait 0.1");
		Assert.Equal(1, Count<AdMobpb>());
		Assert.Equal(1, Count<Socialpb>());
		Assert.Equal(1, Count<Facebookpb>());
	}

	[Fact]
	public void CursorShowsInTheMenuAndHidesAndLocksOnPlay() {
		Boot("Menu");
		Assert.NotNull(GameObject.Find("CustomCursor"));
		Assert.True(Cursor.visible && !Screen.lockCursor);
		Run("click Play");
		Assert.True(!Cursor.visible && Screen.lockCursor);
	}

	[Fact]
	public void ClicksTurnThePagesAndPageThreeLoadsTheMenuOnce() {
		var menus = 0;
		Host.SceneLoaded += name => menus += name == "Menu" ? 1 : 0;
		Boot("Opening");
		var book = Find<MegaBookBuilder>("Book");
		// Each mouse command is one click: three clicks reach page 2.
		Run("mouse 600 300", "mouse 600 300", "mouse 600 300");
		Assert.Equal(2, book.page);
		Run("mouse 600 300", "mouse 600 300", "mouse 600 300");
		// Three more start one fade and a single Menu load, counted through SceneLoaded.
		Assert.Equal(1, Count<FadeIn>());
		Assert.True(Until(() => Host.scene == "Menu", 5));
		Run("wait 1");
		Assert.Equal(1, menus);
	}

	[Fact]
	public void AnUntouchedBookResetsToPageZeroAfterSixSeconds() {
		Boot("Opening");
		var book = Find<MegaBookBuilder>("Book");
		// No input for six seconds moves page -1 to 0; two clicks followed by 6.1 idle seconds
		// leave page 1.
		Run("wait 5.9");
		Assert.Equal(-1, book.page);
		Run("wait 0.2");
		Assert.Equal(0, book.page);
		// Restart clears the run so the second Boot starts fresh.
		Restart();
		Boot("Opening");
		book = Find<MegaBookBuilder>("Book");
		Run("mouse 600 300", "mouse 600 300", "wait 6.1");
		Assert.Equal(1, book.page);
	}

	[Fact]
	public void WalkingIntoTheFinishEndsTheEndingAndLoadsTheCredits() {
		Boot("Ending");
		var stare = Find<MonsterStare>("MonsterStare");
		Run("hold W 1");
		Assert.False(Manager.reference.isEndingFinished);
		// After one second of walking, the staring head points at the user's camera holder within
		// a degree.
		Assert.True(Vector3.Angle(stare.head.forward, Manager.reference.user.camHolder.position - stare.head.position) < 1);
		Run("hold W 1");
		Assert.True(Manager.reference.isEndingFinished);
		Assert.True(Until(() => Host.scene == "Credit", 15));
		Assert.Contains("Better not let me regret", labels);
	}

	[Fact]
	public void CreditsScrollFasterWhileHeldAndReturnToTheMenu() {
		Boot("Credit");
		var roll = GameObject.Find("EndingRoll").transform;
		// The roll starts at y -120 and rises about 5 a second; holding the mouse for a second
		// instead takes it from -115 to about -65.
		Assert.Equal(-120, roll.position.y, 3);
		Run("wait 1");
		Assert.Equal(-115, roll.position.y, 0);
		// After five more seconds the credits are still showing, and they go back to Menu within
		// 25.
		Run("mouse 640 360 1");
		Assert.Equal(-65, roll.position.y, 0);
		Run("wait 5");
		Assert.Equal("Credit", Host.scene);
		Assert.True(Until(() => Host.scene == "Menu", 25));
		Restart();
		Boot("Credit");
		Run("press Escape");
		Assert.True(Until(() => Host.scene == "Menu", 5));
	}

	[Fact]
	public void TouchPadsAreRemovedOnDesktop() {
		// Pads exist by default but are destroyed when isDesktop is set before Boot.
		Boot("Game");
		Run("wait 0.1");
		Assert.NotNull(GameObject.Find("DPad"));
		Restart();
		// Set before Boot so DestroyOnDesktop sees it when the scene starts.
		Manager.isDesktop = true;
		Boot("Game");
		Run("wait 0.1");
		Assert.Null(GameObject.Find("DPad"));
		Assert.Null(GameObject.Find("RPad"));
	}
}
