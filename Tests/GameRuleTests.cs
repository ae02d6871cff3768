/*
 * Plays the Game rules end to end: where the items go and when they appear, picking them up,
 * spending one on the chasing monster, the monster's speech and chase, the DSLR recording, the
 * door and the typed answer at the end. Visit teleports the user and runs a tenth of a second so
 * distance and trigger checks see the new place. labels and Log collect what the scene showed and
 * logged, so order and counts of messages can be checked.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameRuleTests : Play {
	static Manager G { get { return Manager.reference; } }
	/// <summary>
	/// Item object names in the order they appear, matching requiredToAppear 0 to 4.
	/// </summary>
	static readonly string[] itemNames = { "Car", "Bear", "Airplane", "Knife", "Key" };

	/// <summary>
	/// distance is an offset along +x, so the user can stand just inside or outside the pickup
	/// range.
	/// </summary>
	static void Visit(Transform place, float distance = 0) {
		G.user.t.position = place.position + Vector3.right * distance;
		Run("wait 0.1");
	}

	/// <summary>
	/// Waits up to 100 s until the monster is chasing and has force-turned the user toward it.
	/// </summary>
	static bool ChaseArrives() { return Until(() => G.monster.IsChasing() && G.user.hasForceRotated, 100); }

	[Fact]
	public void ItemsTakeFreePlacesShowInTurnAndArePickedUpWithinThreeUnits() {
		Boot("Game");
		Run("wait 0.1");
		var items = itemNames.Select(Find<Item>).ToArray();
		// Each item sits under a Placement of its own, five distinct ones, and exactly five
		// placements are marked used.
		Assert.Equal(5, items.Select(i => i.t.parent).Distinct().Count(p => p.CompareTag("Placement")));
		Assert.Equal(5, G.itemPlacement.Count(p => p.used));
		// Only the first item shows at first; the next one shows after the previous is picked up.
		Assert.True(items[0].render[0].enabled && !items[1].render[0].enabled);
		Visit(items[2].t);
		Assert.Empty(G.inventory);
		var place = items[0].t.parent;
		// 3.5 units is out of range and 2.5 is in: the pickup plays once and destroys the
		// placement, which then compares false.
		Visit(place, 3.5f);
		Assert.Empty(G.inventory);
		Visit(place, 2.5f);
		Assert.Equal(items[0], Assert.Single(G.inventory));
		Assert.Equal(1, G.pickup.playCount);
		Assert.False(place);
		Run("wait 0.1");
		Assert.True(items[1].render[0].enabled);
		Assert.Contains(items[0].icon, GUI.drawn);
	}

	[Fact]
	public void SpaceOrButton1SpendsAUsableItemOnlyWhenFacingTheChasingMonster() {
		Boot("Game");
		Run("wait 0.1");
		var car = Find<Item>("Car");
		var bear = Find<Item>("Bear");
		Visit(car.t);
		Visit(bear.t);
		// Space with no chase spends nothing.
		Run("press Space");
		Assert.False(car.used);
		// During a chase, Space spends the first usable item, Car and not Bear, stops the chase
		// and sends the monster to FarReplacement of the user's position.
		Assert.True(ChaseArrives());
		Until(() => !Manager.infoText, 10);
		Run("press Space");
		Assert.True(car.used && !bear.used);
		Assert.False(G.monster.IsChasing());
		Assert.Contains("You got a minute", labels);
		Assert.Same(G.FarReplacement(G.user.t.position).t, G.monster.target);
		Assert.Contains(Find<Status>("Status").iconUsed, GUI.drawn);
		// On a phone, a drag that ends at (640, 100) does not spend Bear, but a touch that begins
		// there does.
		Application.isMobilePlatform = true;
		Assert.True(ChaseArrives());
		Assert.Contains("Time's up", labels);
		Run("drag 300 100 640 100");
		Assert.False(bear.used);
		Run("touch 640 100");
		Assert.True(bear.used);
	}

	[Fact]
	public void MonsterSpeaksHidesChasesTurnsTheUserAndLookingAwayLoses() {
		Boot("Game");
		// Eleven labels lead up to "Tick tock", starting with the three listed; then the monster
		// hides at a Placement before it chases.
		Assert.True(Until(() => labels.Contains("Tick tock"), 60));
		Assert.Equal(new[] { "You are awake", "Let's play a game, shall we?", "I'm a fair man" }, labels.Take(3));
		Assert.Equal(11, labels.Count);
		Assert.False(G.monster.IsChasing());
		// While chasing, the monster turns the user until the face is in view.
		Assert.True(G.monster.target.CompareTag("Placement"));
		Assert.True(Until(() => G.monster.IsChasing(), 30));
		Assert.Contains("I'm coming", labels);
		Assert.True(Until(() => G.user.hasForceRotated, 30));
		Assert.Contains("Look at me", labels);
		Assert.True(G.user.IsLooking(G.monster.faceRenderT, G.monster.faceRender));
		var view = G.user.body.rotation;
		// The forced view keeps moving; looking 480 away then ends the game within a second,
		// followed by the bite, the lose label, a return to Menu and one interstitial.
		Assert.True(Until(() => Quaternion.Angle(view, G.user.body.rotation) > 1, 11));
		Run("look 480 0");
		Assert.True(Until(() => G.isOver, 1));
		Assert.True(Until(() => G.monster.ani.IsPlaying("biteneck"), 10));
		Assert.Contains("you lose", labels);
		Assert.True(Until(() => Host.scene == "Menu", 20));
		Assert.Equal(1, GoogleMobileAd.interstitialsShown);
	}

	[Fact]
	public void DslrStartsTheRecordingWithinTwoUnitsAndLeavingStopsIt() {
		Boot("Game");
		var dslr = Find<DSLR>("DSLR");
		// At 2.5 units nothing happens; at 1.5 recording and the face camera start, the shutter
		// plays once and the model is removed.
		Visit(dslr.t, 2.5f);
		Assert.False(RecordingService.recording);
		Visit(dslr.t, 1.5f);
		Assert.True(RecordingService.recording && RecordingService.faceCamRunning);
		Assert.Equal(1, G.shutter.playCount);
		Assert.Null(GameObject.Find("DSLRModel"));
		// Leaving for Menu stops both recording and the face camera and opens the editor.
		G.StartCoroutine(Manager.LoadScene(false, "Menu", 3));
		Assert.True(Until(() => Host.scene == "Menu", 6));
		Assert.False(RecordingService.recording || RecordingService.faceCamRunning);
		Assert.True(RecordingService.editorOpened);
	}

	static void WalkIntoTheDoor() {
		// Starts 3 units from the door's z of -45 and walks back into it for a second with S.
		G.user.t.position = new Vector3(20, 1, -42);
		Run("hold S 1");
	}

	static void CollectAll() {
		foreach(var name in itemNames) Visit(Find<Item>(name).t);
	}

	[Fact]
	public void KeyOpensTheDoorAndTheRightAnswerEndsInGo() {
		Boot("Game");
		Run("wait 0.1");
		WalkIntoTheDoor();
		// Without the Key the door does not clear the game.
		Assert.False(G.isClear);
		CollectAll();
		WalkIntoTheDoor();
		Assert.True(G.isClear);
		Assert.Contains("Game clear", Log);
		Assert.Equal(1, G.keyOpen.playCount);
		Assert.True(Until(() => labels.Contains("What do you think of my face?") && !Manager.infoText, 100));
		// type goes through TouchScreenKeyboard or through inputString plus Return, as
		// Commands.Run decides.
		Run("wait 0.1", "type I am SORRY for your loss");
		Assert.True(Until(() => Host.scene == "Ending", 30));
		Assert.Contains("Go", labels);
		Assert.Empty(Errors);
	}

	[Fact]
	public void OnDesktopTheFieldIgnoresAnEmptyReturnAndAWrongAnswerLoses() {
		// isDesktop is set before Boot so that the scene starts in desktop mode.
		Manager.isDesktop = true;
		Boot("Game");
		Run("wait 0.1");
		CollectAll();
		WalkIntoTheDoor();
		Assert.True(Until(() => labels.Contains("What do you think of my face?") && !Manager.infoText, 100));
		// A Return with nothing typed is ignored, while a wrong answer shows "Wrong answer", ends
		// the game and returns to Menu.
		Run("press Return", "wait 1");
		Assert.False(G.isOver);
		Run("type nice");
		Assert.True(Until(() => labels.Contains("Wrong answer"), 10));
		Assert.True(G.isOver);
		Assert.True(Until(() => Host.scene == "Menu", 20));
	}
}
