// The host's part of the engine: the two scenes, the prefabs and the materials that the game loads,
// built in code from blank placeholders (no art: sprites, fonts and clips are plain stand-ins), as
// the engine would load them from its scene and prefab files.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>A press-and-hold control (the engine's pointer down/up): the host calls hold(true) on
/// press and hold(false) on release.</summary>
public class HoldButton : MonoBehaviour {
	/// <summary>
	/// Scenes.Hold stores the callback here; in this scene the steering holds turn the flag into a
	/// steer of -1 or 1 while pressed and 0 on release, and the gas and brake holds pass the flag
	/// straight on to carMovement.
	/// </summary>
	public UnityAction<bool> hold;
}

/// <summary>
/// Nothing is built until later: Register fills the Engine's registries, then a scene's lambda runs
/// inside Engine.LoadScene and a prefab's on each Instantiate, both while Engine.building is
/// raised, so Awake waits until the whole tree exists.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Every renderer the builders make gets these same Material objects, not copies, so a change
	/// to one of them shows on every object that uses it.
	/// </summary>
	static Material plain, color, lights2;

	/// <summary>
	/// The Engine stores entries by dictionary assignment, so a second Register call replaces each
	/// builder and material under the same key and leaves one per path.
	/// </summary>
	public static void Register () {
		plain = Mat ("plain", Color.white);
		color = Mat ("color", Color.white);
		lights2 = Mat ("lights2", new Color (0.6f, 0.6f, 0.6f));
		Engine.RegisterScene (0, LoadingScene);
		Engine.RegisterScene (1, MainScene);
		Engine.RegisterPrefab ("Keeper", () => { GameObject g = Obj ("Keeper"); g.AddComponent<Keeper> (); return g; });
		Engine.RegisterPrefab ("road0", () => {
			GameObject g = Rend (Obj ("road0"));
			// The mesh carries only its bounds: 20 wide, 0.2 high and 15.9624 long, centred on the
			// object, so code that measures a road piece from its mesh gets those sizes.
			g.AddComponent<MeshFilter> ().mesh = new Mesh { bounds = new Bounds (Vector3.zero, new Vector3 (20f, 0.2f, 15.9624f)) };
			return g;
		});
		Engine.RegisterPrefab ("grass0Prefab", () => Rend (Obj ("grass0Prefab")));
		Engine.RegisterPrefab ("box", () => {
			GameObject g = Obj ("box");
			g.AddComponent<giftBox> ();
			BoxCollider c = g.AddComponent<BoxCollider> ();
			// A unit cube, marked as a trigger.
			c.isTrigger = true;
			c.size = Vector3.one;
			return g;
		});
		Engine.RegisterPrefab ("misc/road_cone", () => {
			GameObject g = Obj ("road_cone");
			g.tag = "Cone";
			g.AddComponent<BoxCollider> ();
			return g;
		});
		Engine.RegisterPrefab ("trafficQ", TrafficCar);
		// All four car paths share one builder, so every car built has the same body and wheel
		// layout and only the path differs.
		for (int i = 0; i < 4; i++) Engine.RegisterPrefab ("carPrefabs/car" + i, CarModel);
		for (int i = 0; i < 7; i++) {
			// Declared inside the loop body, so each lambda captures its own string, wheel0 to
			// wheel6; the object is always named "wheel", and only the mesh name tells the models
			// apart.
			string model = "wheel" + i;
			Engine.RegisterPrefab ("carPrefabs/wheels/" + model, () => {
				GameObject g = Rend (Obj ("wheel"));
				g.AddComponent<MeshFilter> ().mesh = new Mesh { name = model };
				return g;
			});
		}
		Engine.RegisterPrefab ("carPrefabs/wheels/brake_pads", () => {
			// The renderer sits on the child "_pad"; the brake_pads object itself has none, so
			// code looking for it has to search the children.
			GameObject g = Obj ("brake_pads");
			Rend (Obj ("_pad", g));
			return g;
		});
		// Index i becomes the path "carPrefabs/Colors/Color" + i, so the red at index 2 is
		// registered as Color2.
		Color[] colors = {
			new Color (1f, 1f, 1f), new Color (0.1f, 0.1f, 0.1f), new Color (0.8f, 0.1f, 0.1f), new Color (0.1f, 0.6f, 0.2f),
			new Color (0.1f, 0.3f, 0.9f), new Color (1f, 0.85f, 0.1f), new Color (1f, 0.5f, 0f), new Color (0.5f, 0.2f, 0.7f)
		};
		for (int i = 0; i < colors.Length; i++) Engine.RegisterMaterial ("carPrefabs/Colors/Color" + i, Mat ("Color" + i, colors [i]));
		Engine.RegisterMaterial ("Materials/UI3dItem", Mat ("UI3dItem", Color.white));
	}

	// ---- helpers ----

	static GameObject Obj (string name, GameObject parent = null) {
		GameObject g = new GameObject (name);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	static GameObject At (GameObject g, float x, float y, float z) {
		g.transform.localPosition = new Vector3 (x, y, z);
		return g;
	}

	/// <summary>
	/// Every material gets the Standard shader, so the materials here differ only in name and
	/// colour.
	/// </summary>
	static Material Mat (string name, Color c) {
		return new Material (Shader.Find ("Standard")) { name = name, color = c };
	}

	/// <summary>
	/// With no materials given, the renderer gets plain alone; CarModel passes color and lights2,
	/// giving a two-slot array in that order.
	/// </summary>
	static GameObject Rend (GameObject g, params Material[] materials) {
		g.AddComponent<MeshRenderer> ().sharedMaterials = materials.Length > 0 ? materials : new[] { plain };
		return g;
	}

	static Text Label (string name, GameObject parent, string text = "") {
		Text t = Obj (name, parent).AddComponent<Text> ();
		t.text = text;
		return t;
	}

	static Image Img (string name, GameObject parent) {
		return Obj (name, parent).AddComponent<Image> ();
	}

	static Button Btn (string name, GameObject parent, UnityAction onClick) {
		Button b = Obj (name, parent).AddComponent<Button> ();
		b.onClick.AddListener (onClick);
		return b;
	}

	// A button with its caption as a child Text named "Text"
	static Text Caption (Button b, string text = "") {
		return Label ("Text", b.gameObject, text);
	}

	static HoldButton Hold (string name, GameObject parent, UnityAction<bool> hold) {
		HoldButton h = Obj (name, parent).AddComponent<HoldButton> ();
		h.hold = hold;
		return h;
	}

	// A two- or three-state switch whose state the code sets (so it does not reset itself on Start)
	static GUISwitch Switch (GameObject g, string state1, string state2, GameObject state3 = null) {
		GUISwitch s = g.AddComponent<GUISwitch> ();
		s.showOnLoad = false;
		s.object1 = Obj (state1, g);
		s.object2 = Obj (state2, g);
		s.object3 = state3;
		return s;
	}

	/// <summary>
	/// Returns the AudioSource, not the audioList; both sit on the same new root object, and the
	/// clips keep the order given.
	/// </summary>
	static AudioSource Music (string name, params AudioClip[] clips) {
		GameObject g = Obj (name);
		AudioSource s = g.AddComponent<AudioSource> ();
		audioList l = g.AddComponent<audioList> ();
		l.audioClips = clips;
		l.sourceIndex = 0; // music mute flag
		return s;
	}

	/// <summary>
	/// A sprite that has a name and nothing else.
	/// </summary>
	static Sprite Spr (string name) { return new Sprite { name = name }; }

	// ---- prefabs ----

	// A car body: model (materials "color" and "lights2", body box) and four wheel colliders.
	static GameObject CarModel () {
		// The body box has its centre at height 0.7 and is 1.4 high, so it spans y 0 to 1.4, 1.8
		// wide and 4.4 long. Wheel i sits left (x -0.8) when i is even and in front (z 1.4) when i
		// is below 2: wheelRR, i = 3, lands at (0.8, 0.35, -1.4). The radius 0.35 equals that
		// height, so each wheel reaches y 0.
		GameObject g = Obj ("car");
		GameObject model = Rend (Obj ("model", g), color, lights2);
		BoxCollider body = model.AddComponent<BoxCollider> ();
		body.center = new Vector3 (0f, 0.7f, 0f);
		body.size = new Vector3 (1.8f, 1.4f, 4.4f);
		GameObject wheels = Obj ("wheels", g);
		wheels.AddComponent<wheelRender> ();
		string[] names = { "wheelFL", "wheelFR", "wheelRL", "wheelRR" };
		for (int i = 0; i < 4; i++) {
			At (Obj (names [i], wheels), i % 2 == 0 ? -0.8f : 0.8f, 0.35f, i < 2 ? 1.4f : -1.4f).AddComponent<WheelCollider> ().radius = 0.35f;
		}
		return g;
	}

	// A traffic car without its body, which trafficArr adds: eyes look ahead from the front.
	static GameObject TrafficCar () {
		// The eyes sit at x = -0.6 + 0.6 i, giving -0.6, 0 and 0.6, all 0.5 up and 2.6 forward,
		// and teyes keeps them in that left-to-right order.
		GameObject g = Obj ("trafficQ");
		g.AddComponent<Rigidbody> ().mass = 1000f;
		trafficBot bot = g.AddComponent<trafficBot> ();
		bot.teyes = new trafficEye[3];
		for (int i = 0; i < 3; i++) bot.teyes [i] = At (Obj ("eye" + i, g), -0.6f + 0.6f * i, 0.5f, 2.6f).AddComponent<trafficEye> ();
		return g;
	}

	// ---- scene 0: loading ----

	static void LoadingScene () {
		// The Keeper is made directly here, not from the "Keeper" prefab, and Loading reaches it
		// through keeper.
		Keeper keeper = Obj ("Keeper").AddComponent<Keeper> ();
		GameObject ui = Obj ("LoadingCanvas");
		Loading l = ui.AddComponent<Loading> ();
		l.keeper = keeper;
		l.PanelVersion = Obj ("PanelVersion", ui);
		// version[0] sits on the canvas and stays visible; version[1] sits under PanelVersion and
		// shows only when that panel is turned on.
		l.version = new[] { Label ("Version", ui), Label ("NewVersion", l.PanelVersion, "Новая Версия: Обновление..") };
		Btn ("Download", l.PanelVersion, l.Download);
		// Turned off after its button is added; because the build runs with Engine.building
		// raised, nothing under it awakes in the scene's AwakeAll, and it awakes only when
		// SetActive(true) is called later.
		l.PanelVersion.SetActive (false);
		l.icon = Img ("Icon", ui);
		l.sprites = new[] { Spr ("icon0"), Spr ("icon1"), Spr ("icon2") };
		l.LoadingBar = Img ("LoadingBar", ui);
		// The bar starts full and fills clockwise.
		l.LoadingBar.fillAmount = 1f;
		l.LoadingBar.fillClockwise = true;
		l.annotationText = Label ("Tip", ui);
	}

	// ---- scene 1: menu and game ----

	static void MainScene () {
		GameObject cam = Obj ("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera> ();
		cameraFollow follow = cam.AddComponent<cameraFollow> ();
		// Views pair by index with camerasRotation: view 0 is at (0, 2.5, -6) pitched 12 degrees,
		// and view 1 is at (0, 1.1, 0.2) with no tilt.
		follow.camerasPosition = new[] { new Vector3 (0f, 2.5f, -6f), new Vector3 (0f, 1.1f, 0.2f) };
		follow.camerasRotation = new[] { new Vector3 (12f, 0f, 0f), Vector3.zero };
		cam.AddComponent<EnableCameraDepthInForward> ();
		Light light = Obj ("Directional Light").AddComponent<Light> ();
		RenderSettings.skybox = Mat ("Skybox", Color.white);
		RenderSettings.skybox.SetFloat ("_Rotation", 0f);

		// The player's car: carLoader.Start must run before menuNavigations.Start.
		GameObject car = Obj ("car");
		car.tag = "Car";
		car.AddComponent<Rigidbody> ().mass = 1200f;
		// The car is made before the MenuManager, so in the Engine's creation-order pass
		// carLoader.Start runs first, as the note above requires; creating the car below the
		// MenuManager would reverse that order.
		carLoader loader = car.AddComponent<carLoader> ();
		// The same two brake materials go to the traffic as well, so a change to either shows on
		// the player's car and on the traffic alike.
		loader.brakesColor = Mat ("lights", new Color (0.6f, 0.6f, 0.6f));
		loader.brakesColor2 = Mat ("brakes", new Color (1f, 0f, 0f));
		carMovement move = car.AddComponent<carMovement> ();
		move.carLoad = loader;
		// The centre-of-mass marker is a child at (0, 0.3, 0.1) in the car's local space.
		move.com = At (Obj ("com", car), 0f, 0.3f, 0.1f).transform;
		collision hit = car.AddComponent<collision> ();
		car.AddComponent<AudioSource> ();
		follow.car = car.transform;

		// Music and sounds: audioList.Start must run before menuNavigations.Start plays them.
		AudioSource menuMusic = Music ("MenuMusic", new AudioClip ("menu0", 95f), new AudioClip ("menu1", 120f));
		// Both music objects are made before the MenuManager, so their audioList.Start runs ahead
		// of menuNavigations.Start, as the note above asks.
		AudioSource gameMusic = Music ("GameMusic", new AudioClip ("game0", 140f), new AudioClip ("game1", 160f));
		GameObject fxObj = Obj ("AudioFx");
		fxObj.AddComponent<AudioSource> ();
		AudioFx fx = fxObj.AddComponent<AudioFx> ();
		fx.clips = new[] { new AudioClip ("purchase", 1f), new AudioClip ("cone", 1f), new AudioClip ("crash", 2f) };
		// the sounds switch of the menu: audioList on the effects' source, sounds mute flag
		audioList sounds = fxObj.AddComponent<audioList> ();
		// This second audioList has no clips and flag index 1, where the music lists use 0; the
		// Sounds switch of the configuration panel calls it.
		sounds.audioClips = new AudioClip[0];
		sounds.sourceIndex = 1;

		// Menu manager: created before the game canvas, whose Start relies on it.
		GameObject mm = Obj ("MenuManager");
		menuNavigations nav = mm.AddComponent<menuNavigations> ();
		UserPrefs up = mm.AddComponent<UserPrefs> ();
		MainMenuScript mms = mm.AddComponent<MainMenuScript> ();
		List<Text> buyText = new List<Text> ();

		// The three answer buttons each get a child Text, but only OK starts with a caption, and
		// the whole window starts hidden.
		PromptPan prompt = Obj ("PromptPan").AddComponent<PromptPan> ();
		prompt.menuNav = nav;
		prompt.canvasImg = Obj ("PromptWindow", prompt.gameObject);
		prompt.text = Label ("PromptText", prompt.canvasImg);
		prompt.buttonYes = Btn ("Yes", prompt.canvasImg, prompt.ButtonYes).gameObject;
		prompt.buttonNo = Btn ("No", prompt.canvasImg, prompt.ButtonNo).gameObject;
		prompt.buttonOK = Btn ("OK", prompt.canvasImg, prompt.ButtonOK).gameObject;
		Label ("Text", prompt.buttonYes);
		Label ("Text", prompt.buttonNo);
		Label ("Text", prompt.buttonOK, "OK");
		prompt.canvasImg.SetActive (false);

		GameObject menu = Obj ("PreGameCanvas");
		// The pressed flag is ignored: press and release both call ChangeMouseStatus, so one tap
		// calls it twice.
		Hold ("DragArea", menu, pressed => follow.ChangeMouseStatus ());
		nav.Score = Label ("Score", menu);
		nav.Money = Label ("Money", menu);
		nav.ButtonPlayLevel = Btn ("Play", menu, () => nav.LoadStatic (1)).gameObject;
		// The number passed to PanelActive is an index into nav.panels, which is set further down
		// in the order config, colours, wheels, upgrades.
		nav.buttonConfig = Btn ("buttonConfig", menu, () => nav.PanelActive (0));
		nav.buttonShopColor = Btn ("buttonShopColor", menu, () => nav.PanelActive (1));
		// Unlike the Switch helper, this keeps GUISwitch's own showOnLoad and uses two images as
		// its states.
		GUISwitch colorSwitch = nav.buttonShopColor.gameObject.AddComponent<GUISwitch> ();
		colorSwitch.object1 = Img ("closed", nav.buttonShopColor.gameObject).gameObject;
		colorSwitch.object2 = Img ("open", nav.buttonShopColor.gameObject).gameObject;
		nav.buttonShopParts = Btn ("buttonShopParts", menu, () => nav.PanelActive (2));
		nav.buttonShopEngine = Btn ("buttonShopEngine", menu, () => nav.PanelActive (3));

		// panel 0: configuration
		GameObject config = Obj ("PanelConfig", menu);
		// nav.configButtons holds them in the order Music, Sounds, Language; each handler changes
		// its setting first and then refreshes all three buttons.
		nav.configButtons = new[] {
			Switch (Btn ("Music", config, () => { menuMusic.GetComponent<audioList> ().SwitchMute (); nav.UpdateConfigButtons (); }).gameObject, "on", "off").gameObject,
			Switch (Btn ("Sounds", config, () => { sounds.LoadMute (); sounds.SwitchMute (); nav.UpdateConfigButtons (); }).gameObject, "on", "off").gameObject,
			Switch (Btn ("Language", config, () => { mms.ChangeLocalization (); nav.UpdateConfigButtons (); }).gameObject, "EN", "RU").gameObject
		};
		Btn ("Reset", config, () => nav.ResetPrefs (true));

		// panel 1: body colours
		GameObject colors = Obj ("PanelColors", menu);
		ShopPan colorShop = colors.AddComponent<ShopPan> ();
		colorShop.id = 1;
		colorShop.buttons = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			// A for loop has one i for all passes, so a lambda capturing it would see 4 on every
			// button; k gives each button its own index, 0 to 3. The later loops copy their index
			// for the same reason.
			int k = i;
			GameObject b = Btn ("color" + i, colors, () => colorShop.PressButton (k)).gameObject;
			Img ("icon", b);
			Label ("price", b);
			// Status switches between owned, locked and a third state, the buy button, whose
			// caption goes into buyText.
			GameObject status = Obj ("Status", b);
			Button buy = Btn ("colorBuy" + i, status, colorShop.Buy);
			buyText.Add (Caption (buy));
			Switch (status, "owned", "locked", buy.gameObject);
			colorShop.buttons [i] = b;
		}
		colorShop.buttonNext = Btn ("colorNext", colors, () => colorShop.ChangePage (1)).gameObject;
		colorShop.buttonPrev = Btn ("colorPrev", colors, () => colorShop.ChangePage (-1)).gameObject;
		// The first page has no page before it, so Prev starts hidden.
		colorShop.buttonPrev.SetActive (false);

		// panel 2: wheels
		GameObject parts = Obj ("PanelWheels", menu);
		ShopPan3d wheelShop = parts.AddComponent<ShopPan3d> ();
		wheelShop.categoryId = 2;
		wheelShop.up = up;
		wheelShop.buttons = new GameObject[4];
		for (int i = 0; i < 4; i++) {
			int k = i;
			ShopBut3d item = Obj ("wheelItem" + i, parts).AddComponent<ShopBut3d> ();
			item.priceText = Label ("price", item.gameObject);
			item.statusButton = Btn ("wheelSelect" + i, item.gameObject, () => wheelShop.PressButton (k));
			item.statusButton.gameObject.AddComponent<Image> ();
			Caption (item.statusButton);
			wheelShop.buttons [i] = item.gameObject;
		}
		wheelShop.buttonNext = Btn ("wheelNext", parts, () => wheelShop.ChangePage (1)).gameObject;
		wheelShop.buttonPrev = Btn ("wheelPrev", parts, () => wheelShop.ChangePage (-1)).gameObject;

		// panel 3: upgrades (handling, engine, brakes)
		GameObject engine = Obj ("PanelUpgrades", menu);
		ShopPan upgradeShop = engine.AddComponent<ShopPan> ();
		upgradeShop.id = 0;
		upgradeShop.buttons = new GameObject[3];
		// One title Text for each of the three upgrade rows, in the order the panel comment names
		// them.
		mms.perfText = new Text[3];
		for (int i = 0; i < 3; i++) {
			int k = i;
			GameObject b = Btn ("upgrade" + i, engine, () => upgradeShop.PressButton (k)).gameObject;
			mms.perfText [i] = Label ("title", b);
			Label ("TextCost", b);
			Label ("TextLevel", b);
			Switch (Obj ("Status", b), "maxed", "locked");
			upgradeShop.buttons [i] = b;
		}
		// This order fixes the numbers the menu buttons pass to PanelActive, 0 to 3.
		nav.panels = new[] { config, colors, parts, engine };

		nav.panelCarBuy = Obj ("PanelCarBuy", menu);
		Label ("Money", nav.panelCarBuy);
		// The car-buy caption is added after the four colour captions, so mms.buyText holds the
		// colour buys at 0 to 3 and the car buy at 4.
		buyText.Add (Caption (Btn ("Button", nav.panelCarBuy, loader.CarBuy)));
		nav.panelCarChange = Obj ("PanelCarChange", menu);
		Btn ("carPrev", nav.panelCarChange, () => loader.LoadNext (-1));
		Btn ("carNext", nav.panelCarChange, () => loader.LoadNext (1));

		// InGame[0]: the road and the traffic
		GameObject world = Obj ("World");
		endlessObjects endless = world.AddComponent<endlessObjects> ();
		endless.car = car.transform;
		// The prize sounds play through the same AudioSource as AudioFx.
		endless.fx2 = fxObj.GetComponent<AudioSource> ();
		endless.GiftFxClips = new[] { new AudioClip ("boost", 1f), new AudioClip ("coins", 1f), new AudioClip ("shield", 1f) };
		endless.PrizeSprites = new[] { Spr ("boost"), Spr ("coins"), Spr ("shield") };
		trafficArr traffic = Obj ("Traffic", world).AddComponent<trafficArr> ();
		traffic.car = car.transform;
		traffic.brakesColor = loader.brakesColor;
		traffic.brakesColor2 = loader.brakesColor2;

		// InGame[1]: the game canvas
		GameObject game = Obj ("GameCanvas");
		GameMenu gm = game.AddComponent<GameMenu> ();
		game.AddComponent<Image> ();
		gm.menuNav = nav;
		gm.audioFx = fx;
		gm.audio = gameMusic;
		gm.sceneLight = light;
		gm.camFollow = follow;
		gm.subImage = Obj ("Dim", game);

		GameObject hud = Obj ("HUD", game);
		gm.elementsToHide = hud;
		GameGui gui = hud.AddComponent<GameGui> ();
		gui.car = car.transform;
		gui.pointsText = Label ("Distance", hud);
		gui.moneyText = Label ("Coins", hud, "0");
		gui.speedText = Label ("Speed", hud);
		Btn ("Pause", hud, () => gm.Pause ());
		gui.ControlButtons = Obj ("ControlButtons", hud);
		// Release always sends 0, so holding right and then releasing left stops the steering even
		// though right is still held.
		Hold ("left", gui.ControlButtons, pressed => move.ButtonSteer (pressed ? -1 : 0));
		Hold ("right", gui.ControlButtons, pressed => move.ButtonSteer (pressed ? 1 : 0));
		gui.gasButton = Hold ("gas", hud, move.Gas).gameObject;
		// Adding a RectTransform replaces the object's plain Transform, and the component returned
		// here is the one brakesButton keeps.
		gui.brakesButton = Hold ("brake", hud, move.Brake).gameObject.AddComponent<RectTransform> ();
		gui.moneyAdd = Obj ("MoneyAdd", hud);
		gui.moneyAddIcon = Img ("moneyIcon", gui.moneyAdd);
		Label ("amount", gui.moneyAdd);
		gui.moneyAddIcons = new[] { Spr ("progress"), Spr ("traffic") };
		gui.fonts = new[] { new Font ("Digital"), new Font ("Arial") };

		// panels[0]: pause and game over
		GameObject pause = Obj ("PanelPause", game);
		gm.textPause = Label ("TextPause", pause);
		GameObject achieve = Obj ("PanelAchieve", pause);
		Label ("TextPoints", achieve);
		Label ("TextNewScore", achieve);
		// Each calculation Text gets a child "coins" label; the four go in the order progress,
		// traffic, bonus, total.
		gm.calculations = new Text[4];
		string[] calcs = { "CalcProgress", "CalcTraffic", "CalcBonus", "CalcTotal" };
		for (int i = 0; i < 4; i++) {
			gm.calculations [i] = Label (calcs [i], pause);
			Label ("coins", gm.calculations [i].gameObject);
		}
		gm.buttonContinue = Btn ("Continue", pause, () => gm.Pause (true));
		// Index 0 is a bare object, and index 1 is the button that calls ShowRewardBasedVideo.
		gm.buttonMultiply = new[] { Obj ("noMultiply", pause), Btn ("multiply", pause, gm.ShowRewardBasedVideo).gameObject };
		Btn ("Menu", pause, () => nav.LoadStatic (0));
		// Opens settings with the same call that its Back button makes, PanelSwitchActive(1).
		Btn ("Settings", pause, () => gm.PanelSwitchActive (1));

		// panels[1]: settings, one row a setting
		GameObject settings = Obj ("PanelSettings", game);
		// settingsUIText holds the title at 0, the five row labels at 1 to 5 and the Back caption
		// at 6; settings holds only the five values, row i at index i, and ChangeSetting gets that
		// same i.
		gm.settingsUIText = new Text[7];
		gm.settings = new Text[5];
		gm.settingsUIText [0] = Label ("Title", settings);
		string[] rows = { "rowCamera", "rowSounds", "rowMusic", "rowSteering", "rowAcceleration" };
		for (int i = 0; i < 5; i++) {
			int k = i;
			GameObject row = Btn (rows [i], settings, () => gm.ChangeSetting (k)).gameObject;
			gm.settingsUIText [i + 1] = Label ("label", row);
			gm.settings [i] = Label ("value", row);
		}
		gm.settingsUIText [6] = Caption (Btn ("Back", settings, () => gm.PanelSwitchActive (1)));

		// panels[2]: the control chooser (steering 1 tilt / 2 buttons, gas 1 button / 2 automatic)
		GameObject controls = Obj ("PanelControls", game);
		gm.configUIText = new Text[6];
		gm.configUIText [0] = Label ("Title", controls);
		gm.configUIText [1] = Label ("Subtitle", controls);
		string[] choices = { "TiltGas", "TiltAuto", "ButtonsGas", "ButtonsAuto" };
		for (int i = 0; i < 4; i++) {
			// Derived from the index: 0 TiltGas gives axis 1 and gas 1, 1 TiltAuto gives axis 1
			// and gas 2, 2 ButtonsGas gives axis 2 and gas 1, and 3 ButtonsAuto gives axis 2 and
			// gas 2. Both are declared in the loop body, so each lambda keeps its own pair.
			int axis = i < 2 ? 1 : 2, gas = i % 2 == 0 ? 1 : 2;
			gm.configUIText [i + 2] = Caption (Btn (choices [i], controls, () => {
				gm.CarAxisChange (axis);
				gm.CarGasChange (gas);
				gm.PanelSwitchActive (2);
			}));
		}
		// The order matches the numbers passed to PanelSwitchActive: 1 is settings and 2 is the
		// control chooser.
		gm.panels = new[] { pause, settings, controls };

		GameObject prize = Obj ("PanelPrize", game);
		Img ("icon", Img ("Image", prize).gameObject);
		endless.PanelPrize = prize;

		// references across the scene
		move.guiScript = gui;
		hit.menuScript = gm;
		// Only the pre-game canvas is listed here; the world and the game canvas go in InGame, and
		// InMenu is left empty.
		nav.canvases = new[] { menu };
		nav.audioSource = new[] { menuMusic, gameMusic };
		nav.InGame = new[] { world, game };
		nav.InMenu = new GameObject[0];
		nav.guiScript = gui;
		nav.promptPan = prompt;
		mms.gameMenu = gm;
		mms.promptPan = prompt;
		mms.menuNav = nav;
		mms.buyText = buyText.ToArray ();
		mms.font1 = new[] { new Font ("Latin"), new Font ("Cyrillic") };
	}
}
