// The host's part: the scene files Unity's player would load (boot, main menu, city), built in code with blank art and sound.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each scene name is tied to a builder method that creates that scene's objects in code. The boot
/// builder also wires the managers and UI to one another through fields set here.
/// </summary>
public static class Scenes
{
	// Vehicle i is level-select car i, garage car i and store item "bought_car_" + (i + 1).
	public static readonly string[] VehicleNames = { "bike", "dirt_bike", "police_car", "taxi", "sports_car", "truck", "buggy", "jet_bike", "hover_car" };
	/// <summary>
	/// The entries run parallel to VehicleNames. Boot reads isBike[i] for every name, so a name
	/// added without a flag throws an index error.
	/// </summary>
	static readonly bool[] isBike = { true, true, false, false, false, false, false, true, false };

	public static void Register()
	{
		Application.RegisterScene("scene_Boot", Boot);
		Application.RegisterScene("scene_Main", MainMenu);
		Application.RegisterScene("scene_TheCrazy", City);
	}

	#region helpers
	static GameObject Make(string name, Transform parent, params Type[] comps) { return Make(name, parent, Vector3.zero, comps); }
	/// <summary>
	/// The parent is set before localPosition, so pos is relative to the parent, or a world
	/// position when parent is null. Components are added in the order given.
	/// </summary>
	static GameObject Make(string name, Transform parent, Vector3 pos, params Type[] comps)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = pos;
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}
	// A template: ObjectHide comes first, so it hides the object before anything else on it wakes.
	static GameObject Hidden(string name, Transform parent, params Type[] comps)
	{
		// ObjectHide is put at the front of the list so it is added before any of the caller's
		// components.
		var all = new List<Type> { typeof(ObjectHide) };
		all.AddRange(comps);
		return Make(name, parent, all.ToArray());
	}
	/// <summary>
	/// Returns the same object so it can be deactivated inside a field assignment.
	/// </summary>
	static GameObject Off(GameObject go) { go.SetActive(false); return go; }
	static UILabel Label(string name, Transform parent, string text, bool active = true)
	{
		// The label is created active, given its text, and only then deactivated when active is
		// false.
		var l = Make(name, parent, typeof(UILabel)).GetComponent<UILabel>();
		l.text = text;
		l.gameObject.SetActive(active);
		return l;
	}
	static UISprite Sprite(string name, Transform parent, bool active = true)
	{
		var s = Make(name, parent, typeof(UISprite)).GetComponent<UISprite>();
		s.gameObject.SetActive(active);
		return s;
	}
	static GameObject[] Sprites(string prefix, Transform parent, int count, bool active = true)
	{
		var all = new GameObject[count];
		// Names are 1-based: Sprites("star_on_", e, 4) makes star_on_1 through star_on_4.
		for (int i = 0; i < count; i++) all[i] = Sprite(prefix + (i + 1), parent, active).gameObject;
		return all;
	}
	/// <summary>
	/// Each object must carry a UISprite, as the objects from Sprites do; the UISprite is then cast
	/// to its UIWidget base.
	/// </summary>
	static UIWidget[] Widgets(GameObject[] gos) { return Array.ConvertAll(gos, g => (UIWidget)g.GetComponent<UISprite>()); }
	// A tap on it sends myString to the target (or up to its menu, or to Screen_Manager for "global_" names).
	static MooButton Button(string name, Transform parent, string myString = null, GameObject target = null, string function = null)
	{
		var b = Make(name, parent, typeof(UISprite), typeof(MooButton)).GetComponent<MooButton>();
		// Only null falls back to the object's name. Button("btn_play", s) sends "btn_play", while
		// an empty string stays empty.
		b.myString = myString ?? name;
		b.targetObject = target;
		// functionString is overwritten only when a function is given; otherwise the component's
		// own default is kept.
		if (function != null) b.functionString = function;
		return b;
	}
	// A tap on it calls setCar(value) on the target.
	static MooButton IntButton(string name, Transform parent, GameObject target, int value)
	{
		MooButton b = Button(name, parent, null, target);
		// useString false together with myInt makes the tap pass the integer instead of myString.
		b.useString = false;
		b.myInt = value;
		return b;
	}
	static UISlider Slider(string name, Transform parent)
	{
		var s = Make(name, parent, typeof(UISlider)).GetComponent<UISlider>();
		// The bar is a child sprite named after the slider plus "_bar".
		s.foregroundWidget = Sprite(name + "_bar", s.transform);
		return s;
	}
	static T Menu<T>(string name, Transform parent) where T : MooMenu
	{
		// The menu object is deactivated right after its script is added. Every child the callers
		// add later sits under an inactive parent until the menu is shown.
		GameObject go = Off(Make(name, parent, typeof(T)));
		return go.GetComponent<T>();
	}
	static AudioSource Sound(GameObject go, string clip)
	{
		var s = go.AddComponent<AudioSource>();
		// Each sound gets a new clip carrying only a name. playOnAwake is false, so nothing plays
		// until a script starts it.
		s.clip = new AudioClip { name = clip };
		s.playOnAwake = false;
		return s;
	}
	static AudioClip[] Clips(string name) { return new[] { new AudioClip { name = name + "_1" }, new AudioClip { name = name + "_2" } }; }
	static AnimationCurve Curve(params float[] timeValue)
	{
		// Arguments pair up as (time, value), and integer division drops an unpaired last value.
		// For example, Curve(0, 1, 0.5f, 1.4f, 1, 3) gives the keys (0,1), (0.5,1.4) and (1,3).
		var keys = new Keyframe[timeValue.Length / 2];
		for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timeValue[2 * i], timeValue[2 * i + 1]);
		return new AnimationCurve(keys);
	}
	// A blank mesh to look at: a renderer with a placeholder material.
	static Renderer Look(GameObject go, string material)
	{
		var r = go.AddComponent<Renderer>();
		// Every call makes its own material, named after the argument.
		r.sharedMaterial = new Material { name = material };
		return r;
	}
	static GameObject Trigger(string name, Transform parent, Vector3 pos, string tag = "Untagged", params Type[] comps)
	{
		// The BoxCollider is added through Make, so go.collider exists when isTrigger is set. The
		// tag is set before the extra components are added.
		GameObject go = Make(name, parent, pos, typeof(BoxCollider));
		go.collider.isTrigger = true;
		go.tag = tag;
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}
	static T Get<T>(GameObject go) where T : Component { return go.GetComponent<T>(); }
	#endregion

	#region boot scene: the managers and the UI, kept across loads
	/// <summary>
	/// Everything the game needs across scenes hangs under GameManager or the UI root. Later scenes
	/// only add world objects and look these up.
	/// </summary>
	static void Boot()
	{
		GameObject gm = Make("GameManager", null);
		var game = gm.AddComponent<GameManager>();
		game.MoreGames_URL = "more-games";
		game.Analytics_PropertyID = "analytics-property";
		game.Analytics_BundleID = "com.example.game";
		game.Analytics_AppName = "Example game";
		game.Analytics_AppVersion = "1.0";
		game.levelTime = 120;
		game.stuntsEnabled = game.combosEnabled = true;

		Transform vehicles = Make("vehicles", gm.transform).transform;
		// Vehicle i gets look value i, so its garage slider stats grow with its index. With hidden
		// set to true, each vehicle is a template carrying ObjectHide.
		for (int i = 0; i < VehicleNames.Length; i++)
			game.availableVehicles.Add(Vehicle(VehicleNames[i], vehicles, Vector3.zero, isBike[i], false, true, i));
		// The opponents reuse looks 2 and 4, so their slider stats equal police_car's (speed 0.46,
		// accel 0.76) and sports_car's (0.62, 0.62).
		game.opponentVehicles.Add(Vehicle("opponent_a", vehicles, Vector3.zero, false, true, true, 2));
		game.opponentVehicles.Add(Vehicle("opponent_b", vehicles, Vector3.zero, false, true, true, 4));

		GameObject screens = Make("Screen_Manager", gm.transform, typeof(Screen_Manager));
		Make("LevelManager", gm.transform, typeof(LevelManager));
		var missions = Make("MissionManager", gm.transform).AddComponent<MissionManager>();
		missions.doTaxiSounds = false;
		missions.clip_hey = Clips("hey"); missions.clip_letsgo = Clips("letsgo"); missions.clip_ouch = Clips("ouch");
		missions.clip_thanks = Clips("thanks"); missions.clip_toobad = Clips("toobad"); missions.clip_woo = Clips("woo");
		missions.clip_doitnow = Clips("police_doitnow"); missions.clip_garbled = Clips("police_garbled");
		missions.clip_pthanks = Clips("police_thanks"); missions.clip_buffer = Clips("buffer");
		missions.clip_popcone = Clips("popcone"); missions.clip_alarm = Clips("alarmbell");
		Make("RaceManager", gm.transform, typeof(RaceManager));
		Make("Backscreen_Manager", gm.transform, typeof(Backscreen_Manager));
		var store = Make("IAB_Manager", gm.transform).AddComponent<IAB_Manager>();
		// The product IDs are 1-based to match the vehicle comment above: bought_car_1 through
		// bought_car_9.
		for (int i = 1; i <= VehicleNames.Length; i++) store.ItemDetailsList.Add(new IABItem { ProductID = "bought_car_" + i });

		var pool = Make("PoolManager", gm.transform).AddComponent<PoolManager>();
		foreach (int group in new[] { 0, 1 })
		{
			// Each group gets a "new" template with a collider and a "collected" ghost template.
			// Only group 1's new template carries CZombie.
			GameObject fresh = Hidden("package_" + group + "_new", pool.transform, typeof(BoxCollider));
			Look(fresh, "package_" + group);
			if (group == 1) fresh.AddComponent<CZombie>();
			Look(Hidden("package_" + group + "_collected", pool.transform), "package_" + group + "_ghost");
		}
		Look(Hidden("puff", pool.transform), "puff");
		GameObject cone = Hidden("cone", pool.transform, typeof(Rigidbody), typeof(BoxCollider));
		Look(cone, "cone");
		// prefabs receives every direct child of the pool in creation order: package_0_new,
		// package_0_collected, package_1_new, package_1_collected, puff, cone.
		foreach (Transform t in pool.transform) pool.prefabs.Add(t.gameObject);

		Make("MinimapManager", gm.transform, typeof(MinimapManager));
		GameObject music = Make("BGMonitor", gm.transform, typeof(AudioListener));
		// There are two looping music sources, hi at 0.8 and lo at 0.6 volume. BGMonitor gets
		// both, and the AudioListener sits on the same object.
		AudioSource hi = Sound(music, "music_hi"), lo = Sound(music, "music_lo");
		hi.loop = lo.loop = true;
		hi.volume = 0.8f;
		lo.volume = 0.6f;
		var monitor = music.AddComponent<BGMonitor>();
		monitor.clip_hi = hi;
		monitor.clip_lo = lo;

		// The UI needs gm and screens because buttons built there send their messages to those
		// objects.
		UiRoot(gm, screens);
	}

	// Vehicle prefab: body, controller, wheels, a seat, two breakable parts (one with a brake light),
	// team arrows; opponents also carry the AI driver.
	static GameObject Vehicle(string name, Transform parent, Vector3 pos, bool bike, bool ai, bool hidden, int look)
	{
		// A hidden template is always made at the origin through Hidden, so pos takes effect only
		// for vehicles that are not hidden, such as the city traffic car.
		GameObject v = hidden ? Hidden(name, parent) : Make(name, parent, pos);
		v.tag = ai ? "AIVehicle" : "CarTriggers"; // what the AI drivers steer around
		v.AddComponent<Rigidbody>();
		v.AddComponent<BoxCollider>();
		Look(v, name + "_paint");
		var mc = v.AddComponent<Motorcycle_Controller>();
		mc.isBike = bike;
		mc.isAI = ai;
		// Flight is decided by name alone, so only jet_bike and hover_car can fly.
		mc.canFly = name == "jet_bike" || name == "hover_car";
		mc.wheelFLdown = mc.wheelFRdown = mc.wheelRLdown = mc.wheelRRdown = true;
		// For example, look 0 gives speed 0.3 and accel 0.9, while look 8 gives speed 0.94 and
		// accel 0.34. Bikes get more traction and a closer garage camera.
		mc._garageSliderSpeed = 0.3f + 0.08f * look;
		mc._garageSliderAccel = 0.9f - 0.07f * look;
		mc._garageSliderTraction = bike ? 0.8f : 0.5f;
		mc._garageCameraDistance = bike ? 4f : 6f;
		// Bikes get BikeControl only. Cars get CarMain, CarControl, the impact and skid sounds,
		// and the dash and driver cameras.
		if (bike) v.AddComponent<BikeControl>();
		else
		{
			v.AddComponent<CarMain>();
			v.AddComponent<CarControl>();
			var sound = v.AddComponent<CarSound>();
			sound.BodyImpactAudio = Sound(v, "body_impact");
			sound.SkidAudio = Sound(v, "skid");
			var cams = v.AddComponent<CarCameras>();
			cams.FixedCameras = new[] { Make("dash_cam", v.transform, new Vector3(0, 1.2f, 0.5f), typeof(Camera)).camera };
			cams.DriverFront = Make("driver_view", v.transform, new Vector3(0, 1.2f, 0.2f), typeof(CamFreeView)).transform;
		}
		v.AddComponent<CarDamage>();
		var wheels = new List<Transform>();
		// The wheel order is fl, fr, rl, rr for cars and front, rear for bikes. The truck's axle
		// relies on indices 2 and 3, so the truck must stay a four-wheeled car.
		foreach (string wheel in bike ? new[] { "wheel_front", "wheel_rear" } : new[] { "wheel_fl", "wheel_fr", "wheel_rl", "wheel_rr" })
			wheels.Add(Make(wheel, v.transform, typeof(WheelCollider)).transform);
		Make("seat_driver", v.transform, new Vector3(0, 0.8f, 0));
		if (name == "truck")
		{
			var axle = Make("rear_axle", v.transform, typeof(TruckAxle)).GetComponent<TruckAxle>();
			axle.positionTarget = wheels[2];
			axle.rotationTarget = wheels[3];
		}
		// The mirror part sits in front at z 0.5 and the tail light at the back at z -1. Only the
		// tail light carries the brake-light flare.
		Part("part_mirror", v.transform, false);
		Part("part_tail_light", v.transform, true);
		mc.teamArrow = Make("team_arrow", v.transform, new Vector3(0, 3, 0), typeof(TeamArrow)).GetComponent<TeamArrow>();
		mc.otherTeamArrow = Make("other_team_arrow", v.transform, new Vector3(0, 3, 0), typeof(TeamArrow)).GetComponent<TeamArrow>();
		if (ai)
		{
			var driver = v.AddComponent<AIHandler>();
			driver.NavAgent = v.AddComponent<NavMeshAgent>();
			driver.NavGPS = v.AddComponent<AIGPSHandler>();
			driver.CarControlScript = v.GetComponent<CarControl>();
			driver.CarDamageScript = v.GetComponent<CarDamage>();
			// Each vehicle is either a bike or a car, so exactly one of CarControlScript and
			// bikeScript is null for any AI driver.
			driver.bikeScript = v.GetComponent<BikeControl>();
		}
		return v;
	}

	static void Part(string name, Transform vehicle, bool light)
	{
		GameObject part = Make(name, vehicle, new Vector3(0, 0.5f, light ? -1f : 0.5f), typeof(Rigidbody), typeof(BoxCollider));
		// The part starts kinematic, so it stays in place on the vehicle body.
		part.rigidbody.isKinematic = true;
		Look(part, name);
		Sound(part, "smash");
		part.AddComponent<MonitorJoint>();
		if (light) Make("brake_light", part.transform, typeof(LensFlare));
	}

	static void UiRoot(GameObject gm, GameObject screens)
	{
		// Each prefab below is a hidden template under the UI root, handed to Rooter through its
		// matching field.
		GameObject ui = Make("UI Root", null, typeof(UIRoot), typeof(UIPanel));
		var rooter = ui.AddComponent<Rooter>();
		Menus(Make("MooManager", ui.transform).transform);

		GameObject loading = Hidden("prefab_loading", ui.transform);
		Label("lbl_loading_screen", loading.transform, "Loading...");
		rooter.Loading_Prefab = loading;

		GameObject main = Hidden("prefab_mainmenu", ui.transform);
		Label("lbl_main_title", main.transform, "Main menu");
		// The start button sends the scene name registered for the city to GameManager through
		// loadScene.
		Button("btn_start", main.transform, "scene_TheCrazy", gm, "loadScene");
		Button("global_moregames", main.transform);
		rooter.MainMenu_Prefab = main;

		rooter.MobileHUD_Prefab = Hud(ui.transform, screens);

		GameObject back = Hidden("prefab_backscreen", ui.transform);
		Label("lbl_backscreen", back.transform, "Leave the game?");
		// Each choice's object is named from its enum value, as in "backscreen_no", and the choice
		// is stored on its handler.
		var choices = new[] { Backscreen_Handler.buttons.no, Backscreen_Handler.buttons.yes, Backscreen_Handler.buttons.rate };
		foreach (Backscreen_Handler.buttons choice in choices)
			Make("backscreen_" + choice, back.transform, typeof(UISprite), typeof(Backscreen_Handler)).GetComponent<Backscreen_Handler>().button = choice;
		rooter.BackScreen_Prefab = back;

		GameObject bonus = Hidden("prefab_bonus", ui.transform);
		Label("lbl_bonus", bonus.transform, "");
		rooter.BonusText_Prefab = bonus;

		GameObject combo = Hidden("prefab_combo", ui.transform);
		var combos = combo.AddComponent<Combo_Handler>();
		combos.bonusNumber = Label("lbl_combo_score", combo.transform, "");
		combos.bonusText = Label("lbl_combo_text", combo.transform, "");
		combos.bonusCombo = Label("lbl_combo", combo.transform, "");
		// Each combo label gets its own tweener on the same object, stored beside the label.
		combos.bonusNumberTween = combos.bonusNumber.gameObject.AddComponent<UITweener>();
		combos.bonusTextTween = combos.bonusText.gameObject.AddComponent<UITweener>();
		combos.bonusComboTween = combos.bonusCombo.gameObject.AddComponent<UITweener>();
		rooter.ComboText_Prefab = combo;

		GameObject confirm = Hidden("prefab_confirm", ui.transform);
		Label("lbl_confirm", confirm.transform, "Leave the city for the main menu?");
		// An empty myString stays empty rather than taking the button's name. The tap calls
		// GotoMainMenu on the Screen_Manager object.
		Button("btn_confirm_yes", confirm.transform, "", screens, "GotoMainMenu");
		rooter.ConfirmLevelEnd_Prefab = confirm;

		GameObject carSelect = Hidden("prefab_carselect", ui.transform);
		Label("lbl_carselect", carSelect.transform, "Garage");
		rooter.CarSelect_Prefab = carSelect;

		GameObject debug = Hidden("prefab_debug", ui.transform);
		Label("lbl_debug", debug.transform, "Progress wiped. The game will close momentarily.");
		rooter.Debug_Prefab = debug;

		GameObject ad = Hidden("prefab_loading_ad", ui.transform);
		Label("lbl_loading_ad", ad.transform, "Advert coming up...");
		rooter.LoadingAd_Prefab = ad;
	}

	// The in-game HUD: Instructor's message lines, distance and package labels and unlock buttons,
	// MissionStarter's mission sprites, the steering buttons and the global buttons.
	static GameObject Hud(Transform ui, GameObject screens)
	{
		// TiltQuat is added after ObjectHide, because Hidden puts ObjectHide first.
		GameObject hud = Hidden("prefab_hud", ui, typeof(TiltQuat));
		var handler = hud.AddComponent<mobileHUD_handler>();
		// The steering objects are kept in the order left, right, gas, brake.
		handler.steeringButtons = Array.ConvertAll(new[] { "steer_left", "steer_right", "steer_gas", "steer_brake" }, n => Sprite(n, hud.transform).gameObject);
		Button("global_select", hud.transform);
		Button("global_garage", hud.transform);
		Button("btn_levelend", hud.transform, null, screens);

		GameObject teacher = Make("instructor", hud.transform);
		var ins = teacher.AddComponent<Instructor>();
		ins.line1 = Label("line1", teacher.transform, "");
		ins.line2 = Label("line2", teacher.transform, "");
		ins.line3 = Label("line3", teacher.transform, "");
		ins.distanceLabel = Label("lbl_distance", teacher.transform, "");
		ins.NOSLabel = Label("lbl_hud_packages", teacher.transform, "");
		var cars = new GameObject[9];
		// There are nine car buttons, one per entry in VehicleNames, each sending its index to the
		// Instructor object. The literal 9 must change along with the vehicle list.
		for (int i = 0; i < 9; i++) cars[i] = IntButton("car_button_" + i, teacher.transform, teacher, i).gameObject;
		ins.carButton0 = cars[0]; ins.carButton1 = cars[1]; ins.carButton2 = cars[2];
		ins.carButton3 = cars[3]; ins.carButton4 = cars[4]; ins.carButton5 = cars[5];
		ins.carButton6 = cars[6]; ins.carButton7 = cars[7]; ins.carButton8 = cars[8];

		GameObject mission = Make("mission_hud", hud.transform);
		var ms = mission.AddComponent<MissionStarter>();
		Transform m = mission.transform;
		// All four prompt labels start inactive, and blinkySprites holds those same four objects.
		ms.gotContraSprite = Label("lbl_got_it", m, "You've got the package! Deliver it!", false).gameObject;
		ms.teamieGotContraSprite = Label("lbl_team_got_it", m, "Your team has the package!", false).gameObject;
		ms.otherTeamGotContraSprite = Label("lbl_they_got_it", m, "THEY have the package! Stop them!", false).gameObject;
		ms.getContraSprite = Label("lbl_get_it", m, "Get the package!", false).gameObject;
		ms.blinkySprites = new[] { ms.gotContraSprite, ms.teamieGotContraSprite, ms.otherTeamGotContraSprite, ms.getContraSprite };
		// Each health bar's container is deactivated, and the slider is built inside it.
		ms.enemyHealthSprites = Off(Make("enemy_health_1", m));
		ms.enemyHealthBar = Slider("enemy_health_bar_1", ms.enemyHealthSprites.transform);
		ms.enemyHealthSprites2 = Off(Make("enemy_health_2", m));
		ms.enemyHealthBar2 = Slider("enemy_health_bar_2", ms.enemyHealthSprites2.transform);
		ms.floatyObject = Sprite("floaty", m, false).gameObject;
		ms.otherFloatyObject = Sprite("other_floaty", m, false).gameObject;
		ms.startObject = Label("lbl_start_prompt", m, "Start the mission?").gameObject;
		ms.cancelObject = Button("btn_cancel_mission", m, "btn_cancel").gameObject;
		ms.previewObject = Sprite("mission_preview", m).gameObject;
		ms.sub_star_on = Sprites("preview_star_on_", ms.previewObject.transform, 4);
		ms.sub_star_off = Sprites("preview_star_off_", ms.previewObject.transform, 4);
		ms.dotObject = Sprite("person_dot", m, false);
		ms.arrowObject = Sprite("person_arrow", m, false).gameObject;
		ms.infoLabel = Label("lbl_mission_info", m, "");
		// superPosition is a straight line from 0 to 1.
		ms.superPosition = Curve(0, 0, 1, 1);
		ms.goSprite = Label("lbl_go", m, "GO!", false);
		// The X and Y curves are the same instance, rising from 1 through 1.4 to 3; Z falls from 1
		// to 0.
		ms.goXCurve = ms.goYCurve = Curve(0, 1, 0.5f, 1.4f, 1, 3);
		ms.goZCurve = Curve(0, 1, 1, 0);
		return hud;
	}

	// Every menu MooManager knows, inactive until shown, with the widgets and buttons its script reads.
	static void Menus(Transform moo)
	{
		// MooManager is added to its object before any menu is created beneath it.
		moo.gameObject.AddComponent<MooManager>();

		var loading = Menu<Moo_Loading>("moo_loading", moo);
		loading.topBanner = false;
		Label("lbl_loading", loading.transform, "Loading...");

		var intro = Menu<Moo_Intro>("moo_intro", moo);
		Label("lbl_intro", intro.transform, "Ready to ride?");
		Button("btn_play", intro.transform);

		var detect = Menu<Moo_Detect>("moo_detect", moo);
		detect.topBanner = false;
		detect.bottomBanner = true;
		Transform d = detect.transform;
		// The detect background carries both a UISprite and an NGUIScroller; the field keeps the
		// sprite.
		detect.backgroundScrollyBit = Make("detect_background", d, typeof(UISprite), typeof(NGUIScroller)).GetComponent<UISprite>();
		detect.mySlider = Slider("detect_progress", d);
		detect.detectingObject = Label("lbl_detecting", d, "Checking how fast your device runs...").gameObject;
		detect.detectedObject = Label("lbl_detected", d, "Done! Keep this setting?").gameObject;
		detect.detectedHi = Label("lbl_quality_high", d, "High quality").gameObject;
		detect.detectedLow = Label("lbl_quality_low", d, "Low quality").gameObject;
		Button("btn_yes", d);
		Button("btn_no", d);

		Select(Menu<Moo_Select>("moo_select", moo));

		var start = Menu<Moo_MissionStart>("moo_missionstart", moo);
		Transform s = start.transform;
		start.titleLabel = Label("lbl_mission_title", s, "");
		start.descriptionLabel = Label("lbl_mission_text", s, "");
		start.walkie_start = Sprite("walkie_start", s);
		start.walkie_end = Sprite("walkie_end", s);
		start.walkie_ingame = Sprite("walkie", s);
		// walkie_end starts 40 units above the other walkie sprites.
		start.walkie_end.transform.localPosition = new Vector3(0, 40, 0);
		start.staticA = Sprite("static_a", s);
		start.staticB = Sprite("static_b", s);
		start.sils = Widgets(Sprites("boss_", s, 3));
		start.blinkText = Label("lbl_tap_play", s, "Tap play to start!").gameObject;
		Button("btn_play", s);
		Button("btn_cancel", s);

		var eval = Menu<Moo_Eval>("moo_eval", moo);
		Transform e = eval.transform;
		// The evaluation menu gets its own UIPanel as well as a star_blip sound.
		eval.gameObject.AddComponent<UIPanel>();
		Sound(eval.gameObject, "star_blip");
		eval.img_eval = Sprite("eval_image", e).gameObject;
		// The evaluation image's start point is 400 units to the left of its end point at the
		// menu's origin.
		eval.img_eval_start = Make("eval_image_start", e, new Vector3(-400, 0, 0));
		eval.img_eval_end = Make("eval_image_end", e);
		eval.blinkObject = Label("lbl_next_level", e, "Next level unlocked!");
		eval.blinkObjectb = Sprite("new_badge", e);
		eval.blinkObject2 = Label("lbl_try_again", e, "Try again for the stars!");
		eval.sils = Widgets(Sprites("eval_boss_", e, 3));
		eval.staticA = Sprite("eval_static_a", e);
		eval.staticB = Sprite("eval_static_b", e);
		eval.starSpritesOn = Sprites("star_on_", e, 4);
		eval.starSpritesOff = Sprites("star_off_", e, 4);
		Button("btn_eval_retry", e);
		Button("btn_eval_close", e);

		var box = Menu<Moo_MessageBox>("moo_messagebox", moo);
		// The message box is an overlay and leaves the other menus shown.
		box.hideOthers = false;
		box.isOverlay = true;
		Transform b = box.transform;
		box.title = Label("lbl_msg_title", b, "");
		box.body = Label("lbl_msg_body", b, "");
		box.btn_yes = Button("msg_yes", b, "yes");
		box.btn_no = Button("msg_no", b, "no");
		box.btn_ok = Button("msg_ok", b, "ok");
		// Each caption label is a child of its button.
		box.lbl_yes = Label("lbl_yes", box.btn_yes.transform, "Yes");
		box.lbl_no = Label("lbl_no", box.btn_no.transform, "No");
		box.lbl_ok = Label("lbl_ok", box.btn_ok.transform, "OK");

		Garage(Menu<Moo_Purchase>("moo_purchase", moo));
	}

	// Level select: the levels panel (16 buttons from one by ButtonSpacer) and the options panel.
	static void Select(Moo_Select select)
	{
		Transform s = select.transform;
		// panelButtons and panels are listed in the same order, levels then options.
		select.panelButtons = new[] { Button("btn_levels", s).gameObject, Button("btn_options", s).gameObject };
		Button("btn_play", s);
		Button("btn_new", s);
		GameObject levels = Make("panel_levels", s);
		select.nosLabel = Label("lbl_select_packages", levels.transform, "");
		GameObject grid = Make("level_grid", levels.transform, typeof(UICenterOnChild));
		select.centerer = Get<UICenterOnChild>(grid);
		MooButton first = IntButton("vs0", grid.transform, select.gameObject, 0);
		var clicky = first.gameObject.AddComponent<ClickyUnlocky>();
		// The first level button carries two icons, four on-stars and four off-stars, with the
		// stars and the lock inactive. ButtonSpacer starts from this button.
		clicky.icons.Add(Sprite("icon_city", first.transform).gameObject);
		clicky.icons.Add(Sprite("icon_harbour", first.transform).gameObject);
		clicky.onStars = Sprites("star_on_", first.transform, 4, false);
		clicky.offStars = Sprites("star_off_", first.transform, 4, false);
		clicky.subObject = Sprite("lock", first.transform, false).gameObject;
		var spacer = grid.AddComponent<ButtonSpacer>();
		spacer.initialButton = clicky;
		select.initialSpacer = spacer;

		GameObject options = Make("panel_options", s);
		Label("lbl_options", options.transform, "Options");
		Button("global_minimap", options.transform);
		Button("global_moregames", options.transform);
		// The reset-progress button carries DebugClear instead of a MooButton, so taps do not go
		// through myString.
		Make("btn_reset_progress", options.transform, typeof(UISprite), typeof(DebugClear));
		var adButton = Make("btn_show_advert", options.transform, typeof(UISprite), typeof(Click_Handler));
		// The delegate is given only a method name and no target object.
		Get<Click_Handler>(adButton).onClick.Add(new EventDelegate { methodName = "forceInterstitial" });
		select.panels = new[] { levels, options };
	}

	// Garage: the CarDisplay with its car buttons, texts, sliders and play/buy/back buttons. The
	// turntable and its camera live in the city and are found by name.
	static void Garage(Moo_Purchase shop)
	{
		Transform p = shop.transform;
		GameObject cars = Make("panel_cars", p);
		shop.sub_cars = cars;
		// The garage has a single panel, the car list.
		shop.panels = new[] { cars };
		var display = Make("car_display", p).AddComponent<CarDisplay>();
		shop.carDisplay = display;
		// CarDisplay and Moo_Purchase hold references to each other.
		display.mooPurchase = shop;
		Transform c = cars.transform;
		GameObject grid = Make("car_grid", c, typeof(UICenterOnChild));
		display.centerComponent = Get<UICenterOnChild>(grid);
		for (int i = 0; i < VehicleNames.Length; i++)
			display.dragButtons.Add(IntButton("car_" + i, grid.transform, display.gameObject, i).gameObject);
		display.btn_play = Button("btn_playcar", c, "playCar").gameObject;
		// buyButtonString and btn_buy point at the same button object.
		display.buyButtonString = Button("btn_buy", c);
		display.btn_buy = display.buyButtonString.gameObject;
		display.txt_bought = Label("lbl_bought", c, "Bought!");
		display.txt_unlocked = Label("lbl_unlocked", c, "Unlocked!");
		display.txt_locked = Label("lbl_locked", c, "Locked");
		display.txt_flight_info = Label("lbl_flight", c, "This one can fly: steer it in the air!");
		display.infoLabel = Label("lbl_car_info", c, "");
		display.sliderSpeed = Slider("slider_speed", c);
		display.sliderAccel = Slider("slider_accel", c);
		display.sliderClimb = Slider("slider_climb", c);
		Button("btn_prev", c, "prev");
		Button("btn_next", c, "next");
		Button("btn_back", c, "back_normal");
	}
	#endregion

	#region main menu scene
	static void MainMenu()
	{
		Make("Squizzer", null, typeof(Squizzer));
		// The menu camera is tagged MainCamera and also carries the listener, effects and rotation
		// scripts.
		GameObject cam = Make("Menu Camera", null, new Vector3(0, 20, -40), typeof(Camera), typeof(AudioListener), typeof(CamEffects), typeof(GRCamRotate));
		cam.tag = "MainCamera";
		Look(Make("menu_backdrop", null), "city_skyline");
	}
	#endregion

	#region city scene
	static void City()
	{
		// Woken first: sends a city loaded without the boot scene back to scene 0.
		Make("Squizzer", null, typeof(Squizzer));

		// The city camera's rigidbody is kinematic, so physics does not move it.
		GameObject cam = Make("Main Camera", null, new Vector3(0, 3, -10), typeof(Camera), typeof(Rigidbody), typeof(AudioListener));
		cam.tag = "MainCamera";
		cam.rigidbody.isKinematic = true;
		cam.AddComponent<CamEffects>();
		var follow = cam.AddComponent<CamSmoothFollow>();
		// The vein overlay sprite is a child of the camera and starts inactive.
		follow.veinSprite = Sprite("veins", cam.transform, false);
		follow.veinObj = follow.veinSprite.gameObject;
		cam.AddComponent<MaterialSwitcher>();
		cam.AddComponent<CameraSwitch>();

		// start_stunt sits at the origin, and the TV and tower cameras below both look at it.
		Transform start = Make("start_stunt", null, Vector3.zero).transform;
		Make("start_drift", null, new Vector3(40, 0, 0));
		foreach (Vector3 at in new[] { new Vector3(0, 0, -5), new Vector3(150, 0, 100), new Vector3(-100, 0, 200) })
			Make("restore_point", null, at).tag = "Respawn";
		GameObject sun = Make("sun", null, new Vector3(0, 100, 0), typeof(Light));
		// The keeper object is given the sun as its target.
		Make("sun_keeper", null, typeof(KeepObjectAwake)).GetComponent<KeepObjectAwake>().targetObject = sun;
		Make("gps", null, typeof(PlayerGPSHandler));
		GameObject sirens = Make("sirens", null);
		Sound(sirens, "siren").loop = true;
		sirens.AddComponent<policeSirens>();

		Missions();
		Packages();
		LevelObjects();
		Traffic();
		GarageRoom();

		// The minimap camera sits 200 units up and is handed its own Camera.
		GameObject minimap = Make("minimap_camera", null, new Vector3(0, 200, 0), typeof(Camera));
		minimap.AddComponent<MinimapCamera>().SelfCamera = minimap.camera;
		Make("garage_sign", null, new Vector3(60, 0, -20), typeof(MinimapIcon));
		var flasher = Make("help_arrow", null, new Vector3(0, 2, 8), typeof(MeshFilter)).AddComponent<MeshFlasher>();
		flasher.flashMeshes = new[] { new Mesh { name = "arrow_a" }, new Mesh { name = "arrow_b" } };
		Make("side_portal", null, new Vector3(300, 0, 0), typeof(SidePortal)).GetComponent<SidePortal>().matchX = true;
		var tv = Make("tv_camera", null, new Vector3(20, 15, 20), typeof(Camera), typeof(CamSmoothLookAt));
		// The TV and tower cameras start disabled.
		tv.camera.enabled = false;
		Get<CamSmoothLookAt>(tv).target = start;
		var tower = Make("tower_camera", null, new Vector3(-20, 25, 0), typeof(Camera), typeof(CamSmoothLookAtFromPos));
		tower.camera.enabled = false;
		Get<CamSmoothLookAtFromPos>(tower).target = start;
		foreach (string name in new[] { "tower_a", "tower_b" })
		{
			// The two towers mirror each other at x ±30.
			GameObject building = Make(name, null, new Vector3(name == "tower_a" ? 30 : -30, 0, 90));
			Look(building, name + "_hi");
			// The high material goes on the renderer, and the low one is held by MaterialSwitch.
			building.AddComponent<MaterialSwitch>().lowMaterial = new Material { name = name + "_lo" };
		}
	}

	// One mission per level, deliveries and chases in turn. Round k (levels 2k and 2k + 1) is laid out
	// as round 0, moved k squares of 300 along the flat city.
	static void Missions()
	{
		// The place is looked up by round k, so this array of eight covers levels only while
		// maxLevels is at most 16.
		string[] places = { "the docks", "the market", "the station", "the bridge", "the park", "the old mill", "the depot", "the beach" };
		for (int i = 0; i < LevelManager.maxLevels; i++)
		{
			// For example, level 5 gives k 2, a chase, shifted by (600,0,0). Level 9 gives k 4,
			// wrapping to a new row at (0,0,300).
			int k = i / 2;
			bool chase = i % 2 == 1;
			var shift = new Vector3(k % 4 * 300, 0, k / 4 * 300);
			GameObject m = Make("mission_" + i, null, shift + (chase ? new Vector3(-30, 0, 40) : new Vector3(20, 0, 30)));
			var mission = m.AddComponent<MissionHandler>();
			mission.missionNumber = i;
			// Round 0 titles carry no number; level 5 is titled "Car Thieves 3".
			mission.missionTitle = (chase ? "Car Thieves" : "Special Delivery") + (k > 0 ? " " + (k + 1) : "");
			// The person trigger is a child of the mission object, at that object's position.
			mission.person = Trigger("m" + i + "_person", m.transform, Vector3.zero, "Untagged", typeof(CStartPlayer)).GetComponent<CStartPlayer>();
			if (!chase)
			{
				mission.missionText = "Grab both packages before THEM and bring each one to " + places[k] + "!";
				// Pickups and the end point have no parent, so their positions are world positions
				// of shift plus offset rather than offsets from the mission object.
				mission.pickup_locations = new[] {
					Trigger("m" + i + "_pickup_1", null, shift + new Vector3(60, 0, 80), "Untagged", typeof(MissionTarget), typeof(TriggerUp)).GetComponent<MissionTarget>(),
					Trigger("m" + i + "_pickup_2", null, shift + new Vector3(-40, 0, 120), "Untagged", typeof(MissionTarget), typeof(TriggerUp)).GetComponent<MissionTarget>() };
				mission.endObject = Trigger("m" + i + "_end", null, shift + new Vector3(100, 0, 150), "Untagged", typeof(MissionTarget), typeof(TriggerUp));
				// continue skips the chase setup below for delivery levels.
				continue;
			}
			// Round 0 chases name no place; later rounds add "from" and the round's place.
			mission.missionText = "Two stolen cars are getting away" + (k > 0 ? " from " + places[k] : "") + ". Ram them until they break down!";
			mission.chaseMode = true;
			mission.playBell = true;
			Transform route = Make("m" + i + "_route", null).transform;
			var points = new List<Transform>();
			// The route object is at the origin with no parent, so each waypoint lands at world
			// position shift plus its offset.
			foreach (Vector3 at in new[] { new Vector3(-80, 0, 60), new Vector3(-120, 0, 160), new Vector3(0, 0, 220), new Vector3(80, 0, 120) })
				points.Add(Make("m" + i + "_waypoint_" + points.Count, route, shift + at).transform);
			mission.chaseWaypoints = points.ToArray();
		}

		// There is one race, and it is not shifted by rounds.
		var race = Make("race_0", null, new Vector3(0, 0, -30)).AddComponent<RaceHandler>();
		race.raceTitle = "Harbour Sprint";
		race.raceDescription = "First to the docks wins.";
		race.startPositions = new[] { Make("race_0_start_1", race.transform, new Vector3(-3, 0, 0)), Make("race_0_start_2", race.transform, new Vector3(3, 0, 0)) };
	}

	// Packages of two groups: plain ones and blue ones, one of which spawns a zombie package.
	static void Packages()
	{
		Transform all = Make("packages", null).transform;
		// Each entry gives a name, a group (0 plain, 1 blue) and a position.
		var spots = new[] { ("package_a", 0, new Vector3(0, 0, 40)), ("package_b", 0, new Vector3(0, 0, 70)), ("package_c", 0, new Vector3(30, 0, 60)),
			("blue_package_a", 1, new Vector3(-20, 0, 60)), ("blue_package_b", 1, new Vector3(-40, 0, 20)) };
		foreach (var (name, group, at) in spots)
		{
			var coin = Trigger(name, all, at, "Untagged", typeof(CollectyCoin)).GetComponent<CollectyCoin>();
			coin.myName = name;
			coin.myGroup = group;
			// Only blue_package_b is set to spawn a zombie package.
			coin.spawnZombie = name == "blue_package_b";
		}
	}

	// Boost pad, cone, flipper, fence, a crate, a network coin, and the trigger zones the vehicle reads.
	static void LevelObjects()
	{
		Transform stuff = Make("level_objects", null).transform;
		GameObject pad = Trigger("boost_pad", stuff, new Vector3(0, 0, 20), "Untagged");
		Look(pad, "boost_arrows");
		// The boost pad and the cone share CGroundBoost; isCone and their sounds set them apart.
		pad.AddComponent<CGroundBoost>().mySource = Sound(pad, "boost");
		GameObject cone = Trigger("cone_1", stuff, new Vector3(6, 0, 30), "Untagged");
		Look(cone, "cone");
		var coneBoost = cone.AddComponent<CGroundBoost>();
		coneBoost.isCone = true;
		coneBoost.mySource = Sound(cone, "popcone");
		GameObject flipper = Trigger("flipper_1", stuff, new Vector3(-10, 0, 50), "Untagged");
		Look(flipper, "flipper");
		var flip = flipper.AddComponent<CFlipper>();
		flip.forcedExitSpeed = 25;
		// The flipper's target is 12 up and 60 ahead of the flipper.
		flip.targetObject = Make("flipper_target", stuff, new Vector3(-10, 12, 110));
		flip.myClip = Sound(flipper, "spring");
		GameObject fence = Make("fence_1", stuff, new Vector3(15, 0, 50), typeof(BoxCollider));
		Look(fence, "fence");
		fence.AddComponent<FenceCollider>();
		GameObject crate = Make("crate_1", stuff, new Vector3(10, 0, 10), typeof(BoxCollider), typeof(CDestroy));
		Look(crate, "crate");
		Trigger("network_coin", stuff, new Vector3(-5, 0, 10), "Untagged", typeof(CNetworkCoin));
		Trigger("river", stuff, new Vector3(0, -1, 250), "Water", typeof(WaterCollision));
		Trigger("mud_1", stuff, new Vector3(50, 0, 0), "MUD");
		Trigger("loop_1", stuff, new Vector3(80, 0, 0), "LoopTrigger");
		Trigger("gravity_1", stuff, new Vector3(110, 0, 0), "GravityTrigger");
		Trigger("tunnel_1", stuff, new Vector3(140, 0, 0), "TunnelTrigger");
		Trigger("air_correct_1", stuff, new Vector3(0, 10, 140), "AirCorrectTrigger");
		// The redirect trigger is turned so its forward points along +x.
		Trigger("redirect_1", stuff, new Vector3(-60, 0, 0), "RedirectTrigger").transform.forward = Vector3.right;
		Trigger("min_velo_1", stuff, new Vector3(-90, 0, 0), "MinVeloTrigger");
		Trigger("oob_1", stuff, new Vector3(0, 0, -200), "OOBTrigger");
		// These triggers read their strength from their name.
		Trigger("40", stuff, new Vector3(-120, 0, 0), "CannonTrigger").transform.forward = new Vector3(0, 1, 1);
		Trigger("12", stuff, new Vector3(-150, 0, 0), "NegateVeloTrigger");
		Trigger("500", stuff, new Vector3(-180, 0, 0), "FlyTriggerForward");
	}

	// Two waypoint loops and one car of traffic driving them.
	static void Traffic()
	{
		var spawner = Make("traffic", null).AddComponent<SimpleTrafficSpawner>();
		var groups = new List<Transform>();
		foreach (Vector3[] loop in new[] {
			new[] { new Vector3(-50, 0, -50), new Vector3(50, 0, -50), new Vector3(50, 0, 50), new Vector3(-50, 0, 50) },
			new[] { new Vector3(100, 0, 100), new Vector3(200, 0, 100), new Vector3(150, 0, 200) } })
		{
			// Loops are named traffic_loop_0 and traffic_loop_1 from the group count, with their
			// waypoints as children.
			Transform group = Make("traffic_loop_" + groups.Count, spawner.transform).transform;
			for (int i = 0; i < loop.Length; i++) Make("waypoint_" + i, group, loop[i]);
			groups.Add(group);
		}
		spawner.waypointGroups = groups.ToArray();
		// As an AI car that is not hidden, it gets the AI driver, the AIVehicle tag and the taxi's
		// look-3 stats, and stands at the given position.
		Vehicle("traffic_car", null, new Vector3(-50, 0, -80), false, true, false, 3).GetComponent<CarControl>().topSpeed = 10; // city traffic, on the road to its first waypoint
	}

	// The garage room, far from the streets: lit turntable with its spawn point and camera. Its first
	// child is shown in the garage and hidden in play.
	static void GarageRoom()
	{
		// The garage is placed at (1000, 0, 1000), away from the city layout.
		GameObject container = Make("xx_Garage_Container", null, new Vector3(1000, 0, 1000));
		GameObject room = Make("garage_room", container.transform);
		Look(room, "garage_walls");
		Make("garage_light", room.transform, new Vector3(0, 6, 0), typeof(Light));
		// The turntable parent and its spawn point are found by these exact names, so renaming
		// them breaks the garage.
		GameObject table = Make("named_turntable_parent", room.transform);
		Look(table, "turntable");
		Make("named_turntable_spawnpoint", table.transform, new Vector3(0, 0.3f, 0));
		Make("garage_camera", room.transform, new Vector3(0, 2, -6), typeof(Camera), typeof(GarageCamera));
	}
	#endregion
}
