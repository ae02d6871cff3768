/*
 * Boots Game and drives it with keys, mouse, touch and frame waits, then reads the results back
 * through Manager.reference and its user and controller. The checks cover walking and strafing,
 * head-bob footsteps, camera shake, turning with the mouse or RPad, pausing with Escape or the
 * on-screen buttons, the lighter and the flickering light. Keys added straight to Host.keys are
 * cleared by hand, since Run only releases the keys it pressed itself.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ControlTests : Play {
	/// <summary>
	/// Manager.reference is read on each use, so after a new Boot G is that scene's Manager.
	/// </summary>
	static Manager G { get { return Manager.reference; } }

	/// <summary>
	/// Holds all given keys for one second and returns the displacement; at speed 5 a straight walk
	/// moves 5 units.
	/// </summary>
	static Vector3 Walk(params KeyCode[] keys) {
		var start = G.user.t.position;
		foreach(var key in keys) Host.keys.Add(key);
		Run("wait 1");
		Host.keys.Clear();
		return G.user.t.position - start;
	}

	/// <summary>
	/// Heading in degrees from +z toward +x, so facing +x gives 90.
	/// </summary>
	static float Yaw() { return Mathf.Atan2(G.user.body.forward.x, G.user.body.forward.z) * Mathf.Rad2Deg; }
	/// <summary>
	/// Angle above the horizon: level gives 0, straight up gives 90.
	/// </summary>
	static float Pitch() { return 90 - Vector3.Angle(G.user.body.forward, Vector3.up); }

	[Fact]
	public void KeysWalkOneStrafeAndOneForwardKeyAtATimeNoFasterOnDiagonals() {
		Boot("Game");
		Assert.Equal(5, Walk(KeyCode.W).z, 2);
		var diagonal = Walk(KeyCode.W, KeyCode.D);
		Assert.Equal(5, diagonal.magnitude, 2);
		Assert.Equal(diagonal.x, diagonal.z, 2);
		// With all four keys held, A and W win, so the user goes left and forward rather than
		// standing still.
		var all = Walk(KeyCode.A, KeyCode.D, KeyCode.W, KeyCode.S);
		Assert.True(all.x < -3 && all.z > 3);
		Assert.Empty(Errors);
	}

	[Fact]
	public void HeadBobPlaysAFootstepOncePerStep() {
		Boot("Game");
		Run("hold W 3");
		// Three seconds of walking plays 4 to 6 footsteps; standing still adds none, and once
		// GameOver has started, held W adds none either.
		Assert.InRange(G.footstepDirt.playCount, 4, 6);
		var steps = G.footstepDirt.playCount;
		Run("wait 1");
		Assert.Equal(steps, G.footstepDirt.playCount);
		Host.keys.Add(KeyCode.W);
		Run("wait 1");
		G.StartCoroutine(G.GameOver(false, "you lose"));
		steps = G.footstepDirt.playCount;
		Run("wait 2");
		Host.keys.Clear();
		Assert.Equal(steps, G.footstepDirt.playCount);
	}

	[Fact]
	public void ShakesMoveTheCameraAndDieAway() {
		Boot("Game");
		// A shake moves the camera and is gone within a second.
		G.controller.SetShake(1, 1);
		Run("wait 0.1");
		Assert.NotEqual(Vector3.zero, G.user.camT.localPosition);
		Run("wait 1");
		Assert.Equal(Vector3.zero, G.user.camT.localPosition);
		// A splash shake 100 units away leaves the camera still, while one 30 units away moves it.
		G.controller.SetSplashShake(G.user.t.position + Vector3.forward * 100, 30, 1);
		Run("wait 0.1");
		Assert.Equal(Vector3.zero, G.user.camT.localPosition);
		G.controller.SetSplashShake(G.user.t.position + Vector3.forward * 30, 30, 1);
		Run("wait 0.1");
		Assert.NotEqual(Vector3.zero, G.user.camT.localPosition);
	}

	[Fact]
	public void DPadDragWalksWhereTheBodyFaces() {
		Boot("Game");
		Application.isMobilePlatform = true;
		G.user.body.rotation = Quaternion.Euler(0, 90, 0);
		var start = G.user.t.position;
		// A 10-pixel drag does not move the user; a 100-pixel drag held for a second moves about 5
		// units along +x, where the body faces.
		Run("drag 100 100 100 110");
		Assert.Equal(start, G.user.t.position);
		Run("drag 100 100 100 200 1");
		var moved = G.user.t.position - start;
		Assert.InRange(moved.x, 4.5f, 5.5f);
		Assert.Equal(0, moved.z, 1);
	}

	[Fact]
	public void MouseAndRPadTurnTheBodyAndPitchStaysWithin89Degrees() {
		Boot("Game");
		// 40 of mouse delta gives 15 degrees of yaw; the same 40-pixel drag on the RPad does the
		// same.
		Run("look 40 0");
		Assert.Equal(15, Yaw(), 1);
		// Huge pitch deltas stop short of 90 degrees in either direction.
		Run("look 0 10000");
		Assert.InRange(Mathf.Abs(Pitch()), 85, 89.1f);
		Run("look 0 -20000");
		Assert.InRange(Mathf.Abs(Pitch()), 85, 89.1f);
		Run("look 0 -20000");
		Assert.InRange(Mathf.Abs(Pitch()), 85, 89.1f);
		Application.isMobilePlatform = true;
		G.user.body.rotation = Quaternion.identity;
		Run("drag 1000 100 1040 100");
		Assert.Equal(15, Yaw(), 1);
	}

	[Fact]
	public void EscapePausesAndResumesButNotDuringAFadeOrAfterGameOver() {
		Boot("Game");
		// Escape does nothing while a fade runs. After it ends, a pause stops time, audio and
		// recording, shows the pause button, hides the menu button and clears the pad anchors;
		// after isOver, Escape no longer pauses.
		Manager.SetFadeIn(1, false).setout = true;
		Run("press Escape");
		Assert.False(G.isPaused);
		Run("wait 3", "press Escape");
		Assert.True(G.isPaused && AudioListener.pause && RecordingService.paused);
		Assert.Equal(0, Time.timeScale);
		Assert.True(G.buttonPause.gui.enabled);
		Assert.False(G.buttonMenu.gameObject.activeSelf);
		Assert.True(G.dpad.anchor.IsTransparent() && G.rpad.anchor.IsTransparent());
		Run("press Escape");
		Assert.False(G.isPaused || AudioListener.pause || RecordingService.paused);
		Assert.Equal(1, Time.timeScale);
		G.isOver = true;
		Run("press Escape");
		Assert.False(G.isPaused);
	}

	[Fact]
	public void MenuAndPauseButtonsLatchOnlyATouchThatBeginsOnThem() {
		Boot("Game");
		Application.isMobilePlatform = true;
		// A drag that only ends on the menu button does not pause, but a touch that begins there
		// does; a touch at the centre then resumes and clears both buttons' latch.
		Run("wait 4", "drag 300 650 50 650");
		Assert.False(G.isPaused);
		Run("touch 50 650");
		Assert.True(G.isPaused);
		Run("wait 0.1", "touch 640 360");
		Assert.False(G.isPaused);
		Assert.False(G.buttonPause.touchBegan);
		Assert.True(G.buttonMenu.gameObject.activeSelf);
		Assert.False(G.buttonMenu.touchBegan);
	}

	[Fact]
	public void LighterGoesOutAndRelightsAfterOneToFourStrikes() {
		Boot("Game");
		// With the monster disabled, the lighter goes out within 91 s and relights within 6 more,
		// with one open sound and one to four strike sounds.
		G.monster.enabled = false;
		Assert.True(Until(() => !G.lighter.enabled, 91));
		Assert.True(Until(() => G.lighter.enabled, 6));
		Assert.Equal(1, G.lighterOpen.playCount);
		Assert.InRange(G.lighterStart.playCount, 1, 4);
	}

	[Fact]
	public void LightFlickersExceptWhilePaused() {
		Boot("Game");
		var light = Find<Light>("LightFlicker");
		// Ten single frames show more than five distinct intensities, while paused all ten are the
		// same.
		var seen = Enumerable.Range(0, 10).Select(i => { Run("wait 0"); return light.intensity; }).Distinct().Count();
		Assert.True(seen > 5);
		Run("wait 4", "press Escape");
		var paused = Enumerable.Range(0, 10).Select(i => { Run("wait 0"); return light.intensity; }).Distinct().Count();
		Assert.Equal(1, paused);
	}
}
