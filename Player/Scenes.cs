// The scenes and prefabs, built in code: just the objects and inspector values that the scripts
// read. Art is blank placeholders.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>
	/// The seven scenes that Register hands to Host, in the order play moves through them: Logo,
	/// Warning, Opening, Menu, Game, Ending, then Credit, which returns to Menu.
	/// </summary>
	public static readonly string[] names = { "Logo", "Warning", "Opening", "Menu", "Game", "Ending", "Credit" };

	/// <summary>
	/// Host keeps one builder per name: scene builders only create objects, while prefab builders
	/// return the root GameObject that Host.LoadPrefab hands out.
	/// </summary>
	public static void Register() {
		Host.Scene("Logo", Logo);
		Host.Scene("Warning", Warning);
		Host.Scene("Opening", Opening);
		Host.Scene("Menu", Menu);
		Host.Scene("Game", Game);
		Host.Scene("Ending", Ending);
		Host.Scene("Credit", Credit);
		Host.Prefab("FadeIn", FadeIn);
		Host.Prefab("InfoText", InfoText);
		Host.Prefab("Everyplaypb", () => Make("Everyplaypb").AddComponent<Everyplaypb>().gameObject);
		Host.Prefab("AdMobpb", () => Make("AdMobpb").AddComponent<AdMobpb>().gameObject);
		Host.Prefab("Socialpb", Socialpb);
		Host.Prefab("Facebookpb", () => Make("Facebookpb").AddComponent<Facebookpb>().gameObject);
	}

	/// Starts the game at its first scene; another scene is loaded after the first frame, once the
	/// objects that live for the whole run are there.
	public static void Boot(string scene) {
		// Builders are registered before the first Load, which refers to them by name.
		Register();
		Host.Load("Logo");
		if(scene == "Logo") return;
		// For example, Boot("Menu") loads Logo, runs one Host.Update, then loads Menu;
		// Boot("Logo") stops after the first Load.
		Host.Update();
		Host.Load(scene);
	}

	/// <summary>
	/// Creates a named object under parent, or at the root when parent is null, at a local
	/// position; the builders below go through it, so GameObject.Find and the tests can reach
	/// objects by these names.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject FadeIn() {
		var fade = Make("FadeIn").AddComponent<FadeIn>();
		// @object points back at the fade's own GameObject.
		fade.@object = fade.gameObject;
		fade.texture = new Texture2D();
		return fade.gameObject;
	}

	static GameObject InfoText() {
		var info = Make("InfoText").AddComponent<InfoText>();
		info.font = new Font();
		info.hudTextStyle = new GUIStyle();
		// The text and its backing are centred; the backing is black at alpha 0.5.
		info.text = new HudText { rect = new Rect(200, 0, 400, 40), color = Color.white, anchor = ImageAnchor.Center, alignment = TextAnchor.MiddleCenter };
		info.bg = new HudIcon(new Texture2D(), new Rect(80, 0, 160, 40), ImageAnchor.Center, new Color(0, 0, 0, 0.5f));
		return info.gameObject;
	}

	/// <summary>
	/// Three components share one object; the menu tests look for PlayServicesConnection on
	/// "Socialpb(Clone)", the name it has once spawned through LoadPrefab.
	/// </summary>
	static GameObject Socialpb() {
		var social = Make("Socialpb");
		social.AddComponent<Socialpb>();
		social.AddComponent<JSUseExample>();
		social.AddComponent<PlayServicesConnection>();
		return social;
	}

	/// <summary>
	/// A LoadScene object is given the next scene name and a delay; Logo and Warning both pass 7.
	/// </summary>
	static void Loader(string scene, float delay) {
		var load = Make("LoadScene").AddComponent<LoadScene>();
		load.scene = scene;
		load.delay = delay;
	}

	static void Logo() {
		var logo = Make("Logo").AddComponent<Logo>();
		logo.sign = Make("Sign", logo.transform).AddComponent<Renderer>();
		logo.lightSource = Make("Light", logo.transform).AddComponent<Light>();
		// Logo's builder runs on every Logo load, so each load hands the Singleton new prefab
		// instances; the intro tests expect just one AdMobpb, Socialpb and Facebookpb to remain
		// after Logo loads again.
		Make("Singleton").AddComponent<Singleton>().@object = new[] { Host.LoadPrefab("AdMobpb"), Host.LoadPrefab("Socialpb"), Host.LoadPrefab("Facebookpb") };
		// CustomCursor is built only here, yet the cursor test finds it after Boot("Menu"), which
		// passes through Logo first.
		Make("CustomCursor").AddComponent<CustomCursor>();
		Loader("Warning", 7);
	}

	static void Warning() {
		var warning = Make("Warning").AddComponent<Warning>();
		warning.sign = Make("Sign", warning.transform).AddComponent<Renderer>();
		warning.lightSource = Make("Light", warning.transform).AddComponent<Light>();
		Loader("Opening", 7);
	}

	static void Opening() {
		var book = Make("Book").AddComponent<MegaBookBuilder>();
		// page starts at -1; the intro tests expect it to reach 0 after about six untouched
		// seconds and to advance by one per click.
		book.page = -1;
		var opening = Make("Opening");
		// Opening gets the book by reference, and OpeningWrapper sits on the same object.
		opening.AddComponent<Opening>().book = book;
		opening.AddComponent<OpeningWrapper>();
	}

	/// <summary>
	/// Menu, Game and Ending each get one Manager, and its type tells it which of these scenes it
	/// runs in.
	/// </summary>
	static Manager Manager(SceneType type) {
		var manager = Make("Manager").AddComponent<Manager>();
		manager.type = type;
		return manager;
	}

	/// <summary>
	/// A null click leaves the button with no listener, as Survivor has.
	/// </summary>
	static Button Button(string name, GameObject parent, Action click) {
		var button = Make(name, parent.transform).AddComponent<Button>();
		if(click != null) button.onClick.AddListener(click);
		return button;
	}

	/// <summary>
	/// Windows start inactive, and GameObject.Find does not return inactive objects, so they are
	/// not found until something activates them; a null parent makes a root object.
	/// </summary>
	static GameObject Window(string name, GameObject parent) {
		var window = Make(name, parent?.transform);
		window.SetActive(false);
		return window;
	}

	static void Menu() {
		Manager(SceneType.Menu);
		var menu = Make("CanvasMenu");
		// CanvasBook is a root window rather than a child of CanvasMenu, so showing a book can
		// hide the menu canvas without hiding the book canvas too.
		var bookCanvas = Window("CanvasBook", null);
		var title = Make("Title").AddComponent<Title>();
		title.canvasMenu = menu;
		title.canvasBook = bookCanvas;
		title.scalerMenu = menu.AddComponent<CanvasScaler>();
		title.scalerBook = bookCanvas.AddComponent<CanvasScaler>();
		title.version = Make("Version", menu.transform).AddComponent<Text>();
		title.windowCredit = Window("WindowCredit", menu);
		title.windowBuy = Window("WindowBuy", menu);
		title.windowRestore = Window("WindowRestore", menu);
		title.windowPurchased = Window("WindowPurchased", menu);
		title.book1 = Window("BookModel1", null);
		title.book2 = Window("BookModel2", null);
		var iap = Make("IAP");
		var purchases = iap.AddComponent<IAPpb>();
		// IAPWrapper is handed the Title, while the Purchase and RestorePurchases buttons below
		// call IAPpb directly.
		iap.AddComponent<IAPWrapper>().title = title;
		// Buy, Restore and Survivor are also stored in their own fields from inside the
		// initializer; an assignment yields the button, so each one still lands in the array.
		title.button = new[] {
			Button("Play", menu, title.Play),
			Button("Rate", menu, title.Rate),
			Button("Post", menu, title.Post),
			Button("Credit", menu, () => title.Credit(true)),
			title.buttonBuy = Button("Buy", menu, () => title.Buy(true)),
			title.buttonRestore = Button("Restore", menu, () => title.Restore(true)),
			title.buttonSurvivor = Button("Survivor", menu, null),
			Button("Book1", menu, () => title.SetBook1(true)),
			Button("Book2", menu, () => title.SetBook2(true)),
		};
		Button("CreditClose", title.windowCredit, () => title.Credit(false));
		Button("BuyClose", title.windowBuy, () => title.Buy(false));
		// The product id is the same pack id the menu tests mark as owned.
		Button("Purchase", title.windowBuy, () => purchases.Purchase("the_survivor_pack"));
		Button("RestoreClose", title.windowRestore, () => title.Restore(false));
		Button("RestorePurchases", title.windowRestore, purchases.Restore);
		Button("PurchasedClose", title.windowPurchased, () => title.Purchased(false));
		// Back sits on CanvasBook, so it can only be clicked while a book is shown.
		Button("Back", bookCanvas, title.BackToMenu);
	}

	static AudioSource Audio(Manager manager, string name) {
		return Make(name, manager.transform).AddComponent<AudioSource>();
	}

	/// The user: a character controller with a body that turns, and the main camera on it.
	static ThirdPersonCamera User(Manager manager, float z) {
		// The user starts one unit above the ground top at the given z.
		var user = Make("User", null, 0, 1, z);
		var controller = user.AddComponent<Controller>();
		var look = user.AddComponent<ThirdPersonCamera>();
		controller.characterController = user.AddComponent<CharacterController>();
		controller.characterController.size = new Vector3(1, 2, 1);
		// Controller and camera share one Body transform, so turning the body turns both the
		// walking direction and the view; the DPad test turns it 90° and expects walking along +x.
		controller.body = look.body = Make("Body", user.transform).transform;
		controller.speed = 5;
		controller.height = 2;
		controller.headBobSpeed = 10;
		controller.headBobSize = 0.1f;
		look.t = user.transform;
		// The camera hangs 0.6 up from the Body through CamHolder, so yaw and pitch on the Body
		// carry it; the control tests expect its local position to stay zero except while shaking.
		look.camHolder = Make("CamHolder", look.body, 0, 0.6f, 0).transform;
		var camera = Make("Camera", look.camHolder);
		// The MainCamera tag makes this the camera Camera.main returns.
		camera.tag = "MainCamera";
		look.cam = camera.AddComponent<Camera>();
		look.cam.far = 60;
		look.camT = camera.transform;
		camera.AddComponent<GUILayer>();
		look.spawnFace = Make("SpawnFace", look.body, 0, 0.6f, 2).transform;
		// The footstep and lighter sounds hang off the Manager, but the lighter's light rides on
		// the Body and follows the view.
		manager.footstepDirt = Audio(manager, "FootstepDirt");
		manager.lighter = Make("Lighter", look.body, 0.3f, 0.4f, 0.5f).AddComponent<Light>();
		manager.lighterOpen = Audio(manager, "LighterOpen");
		manager.lighterStart = Audio(manager, "LighterStart");
		return look;
	}

	/// <summary>
	/// Each call builds a new anchor, so every pad gets two of its own; pausing makes them
	/// transparent.
	/// </summary>
	static PadAnchor Anchor() {
		return new PadAnchor { texture = new Texture2D(), maxAlpha = 0.8f, color = Color.white };
	}

	static GUITexture Texture(string name, GameObject parent, Rect inset) {
		var gui = Make(name, parent.transform).AddComponent<GUITexture>();
		gui.pixelInset = inset;
		return gui;
	}

	/// The touch controls; pixel insets are unscaled, the scripts scale them by the UI factor.
	static GameObject Pads() {
		var root = Make("GUI");
		var move = Texture("DPad", root, new Rect(0, 0, 240, 300));
		var dpad = move.gameObject.AddComponent<DPad>();
		dpad.gui = move;
		dpad.@object = move.gameObject;
		dpad.anchor = Anchor();
		dpad.anchor2 = Anchor();
		dpad.size = new Vector2(64, 64);
		// DestroyOnDesktop removes the DPad, and below the RPad, when Manager.isDesktop is set.
		move.gameObject.AddComponent<DestroyOnDesktop>();
		var aim = Texture("RPad", root, new Rect(400, 0, 240, 300));
		var rpad = aim.gameObject.AddComponent<RPad>();
		rpad.gui = aim;
		rpad.@object = aim.gameObject;
		rpad.anchor = Anchor();
		rpad.anchor2 = Anchor();
		rpad.size = new Vector2(64, 64);
		aim.gameObject.AddComponent<DestroyOnDesktop>();
		// The menu and pause buttons get no DestroyOnDesktop, so they stay on desktop.
		var menu = Texture("ButtonMenu", root, new Rect(10, 310, 32, 32));
		var buttonMenu = menu.gameObject.AddComponent<ButtonMenu>();
		buttonMenu.gui = menu;
		buttonMenu.@object = menu.gameObject;
		var resume = Texture("ButtonPause", root, new Rect(290, 150, 60, 60));
		var buttonPause = resume.gameObject.AddComponent<ButtonPause>();
		buttonPause.gui = resume;
		buttonPause.@object = resume.gameObject;
		return root;
	}

	static void Game() {
		var manager = Manager(SceneType.Game);
		// These sounds hang under the Manager so its scripts and the tests can count their plays.
		manager.shutter = Audio(manager, "Shutter");
		manager.pickup = Audio(manager, "Pickup");
		manager.keyOpen = Audio(manager, "KeyOpen");
		manager.manAttack = Audio(manager, "ManAttack");
		manager.bgLoop = Audio(manager, "BgLoop");
		manager.childGameOver = Audio(manager, "ChildGameOver");
		// Two laugh clips, held in an array.
		manager.manLaugh = new[] { Audio(manager, "ManLaugh1"), Audio(manager, "ManLaugh2") };
		manager.firstFloorCenter = Make("FirstFloorCenter", null, 0, 0.5f, 0).transform;
		var ground = Make("Ground", null, 0, -1, 0);
		// The ground box is 2 high and centred at y -1, so its top is at y 0; it covers 200 by 200
		// units.
		ground.layer = LayerMask.NameToLayer("Ground");
		ground.tag = "Terrain";
		ground.AddComponent<Collider>().size = new Vector3(200, 2, 200);
		// Eight Placement spots for five items, so some stay free; the rule tests expect exactly
		// five to end up used, and the monster hides at one of them.
		float[,] spots = { { -30, -30 }, { 30, -30 }, { -30, 30 }, { 30, 30 }, { 0, 40 }, { 40, 0 }, { -40, 0 }, { 0, -40 } };
		for(var i = 0; i < spots.GetLength(0); i++)
			Make("Placement" + i, null, spots[i, 0], 0.5f, spots[i, 1]).tag = "Placement";
		var user = User(manager, 0);
		Monster(manager, user);
		var types = new[] { ItemType.Car, ItemType.Bear, ItemType.Airplane, ItemType.Knife, ItemType.Key };
		for(var i = 0; i < types.Length; i++) {
			// Each item is named after its ItemType, which is how Find<Item>("Car") works;
			// requiredToAppear is its index, from 0 for Car to 4 for Key, and only the Key is not
			// usable.
			var item = Make(types[i].ToString()).AddComponent<Item>();
			item.t = item.transform;
			item.type = types[i];
			item.render = new[] { item.gameObject.AddComponent<Renderer>() };
			item.mat = new[] { new Material() };
			item.icon = new Texture2D();
			item.usable = types[i] != ItemType.Key;
			item.requiredToAppear = i;
		}
		// The door is a 4×3×1 trigger at z -45; the rule tests place the user at z -42 and walk
		// back into it with S.
		var door = Make("FrontDoor", null, 20, 1, -45);
		var doorway = door.AddComponent<Collider>();
		doorway.isTrigger = true;
		doorway.size = new Vector3(4, 3, 1);
		door.AddComponent<FrontDoor>();
		// The camera model is a child of the DSLR, and the rule test expects it gone once the user
		// reaches the DSLR.
		var camera = Make("DSLR", null, 10, 1, 10).AddComponent<DSLR>();
		camera.t = camera.transform;
		camera.holder = Make("DSLRModel", camera.transform);
		camera.rotSpeed = 90;
		var gui = Pads();
		manager.guiRoot = gui;
		// Button1 is added under the pad root here rather than in Pads, so it exists only in Game.
		var use = Texture("Button1", gui, new Rect(0, 20, 64, 64));
		var button1 = use.gameObject.AddComponent<Button1>();
		button1.gui = use;
		button1.@object = use.gameObject;
		var status = Make("Status", gui.transform).AddComponent<Status>();
		status.rect = new Rect(10, 10, 32, 32);
		status.iconUsed = new Texture2D();
		// The flickering light is its own component's Light, with power 0.2.
		var flicker = Make("LightFlicker", null, 0, 3, 0).AddComponent<LightFlicker>();
		flicker.lighting = flicker.gameObject.AddComponent<Light>();
		flicker.power = 0.2f;
	}

	static void Monster(Manager manager, ThirdPersonCamera user) {
		// The monster starts 30 units from the user along z and targets the user's transform.
		var monster = Make("Monster", null, 0, 0.5f, 30).AddComponent<Monster>();
		manager.monster = monster;
		monster.t = monster.transform;
		monster.ani = monster.gameObject.AddComponent<Animation>();
		monster.navAgent = monster.gameObject.AddComponent<NavMeshAgent>();
		monster.navAgent.speed = 4;
		monster.navAgent.stoppingDistance = 2;
		monster.aud = monster.gameObject.AddComponent<AudioSource>();
		monster.target = user.t;
		monster.holder = Make("Holder", monster.t).transform;
		monster.render = Make("MonsterBody", monster.holder).AddComponent<SkinnedMeshRenderer>();
		// HeadHolder and Head are siblings under Holder, both 1.5 up; the face sits 0.2 ahead of
		// Head, and IsLooking checks it.
		monster.headHolder = Make("HeadHolder", monster.holder, 0, 1.5f, 0).transform;
		monster.head = Make("Head", monster.holder, 0, 1.5f, 0).transform;
		monster.faceRenderT = Make("Face", monster.head, 0, 0, 0.2f).transform;
		monster.faceRender = monster.faceRenderT.gameObject.AddComponent<Renderer>();
		monster.grab = Make("Grab", monster.holder, 0, 1, 1).transform;
		monster.alignSpeed = 90;
		// The answer field is fixed at 400 by 40.
		monster.answerFieldStyle = new GUIStyle { fixedWidth = 400, fixedHeight = 40 };
	}

	static void Ending() {
		// Ending reuses User and Pads but gets no Button1, sounds or items.
		var manager = Manager(SceneType.Ending);
		User(manager, 0);
		Pads();
		// The finish box spans z 9 to 11. At speed 5, one second of W leaves the user near z 5,
		// short of it, while two seconds reach about z 10, inside, as the ending test expects.
		var finish = Make("TriggerFinish", null, 0, 1, 10);
		var box = finish.AddComponent<Collider>();
		box.isTrigger = true;
		box.size = new Vector3(6, 3, 2);
		finish.AddComponent<TriggerFinish>();
		Make("Ending").AddComponent<Ending>();
		// MonsterStare is 20 units out, and its head is expected to turn to the user's CamHolder.
		var stare = Make("MonsterStare", null, 0, 0.5f, 20).AddComponent<MonsterStare>();
		stare.headHolder = Make("HeadHolder", stare.transform, 0, 1.5f, 0).transform;
		stare.head = Make("Head", stare.transform, 0, 1.5f, 0).transform;
	}

	static void Credit() {
		// Credit builds no User, so it brings its own main camera.
		var camera = Make("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// The roll starts at z 50; the credit test reads only its y, which EndingRoll sets.
		var roll = Make("EndingRoll", null, 0, 0, 50);
		roll.AddComponent<Renderer>();
		var credits = roll.AddComponent<EndingRoll>();
		credits.logo = Make("Logo", roll.transform).AddComponent<Renderer>();
		credits.guiStyle = new GUIStyle();
	}
}
