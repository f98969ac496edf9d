// The host's part: what Unity's player does around the scripts (time, NGUI taps, keys, axes, the physics engine's trigger and collision messages) and a text view of the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
	// Below this height the vehicle rests on the flat ground, its wheels down; above it, it is in the air.
	public const float GroundHeight = 0.5f;

	// The player's vehicle, as the game keeps it.
	public static Motorcycle_Controller Vehicle { get { return Motorcycle_Controller.playerCar; } }

	// Frames for that much time, as Engine.Run counts them.
	public static void Wait(float seconds)
	{
		for (int i = (int)Math.Round(seconds * 60f); i > 0; i--) Frame();
	}

	// One frame; then, standing in for the wheels' ground contact, every vehicle low enough has its
	// wheels down and any higher is in the air.
	public static void Frame()
	{
		Engine.Frame();
		foreach (Motorcycle_Controller car in UnityEngine.Object.FindObjectsOfType<Motorcycle_Controller>())
			car.wheelFLdown = car.wheelFRdown = car.wheelRLdown = car.wheelRRdown = car.transform.position.y <= GroundHeight;
	}

	// A tap: NGUI sends OnClick to the tapped object's scripts. With several active objects of that
	// name, the one in the top menu is tapped. False when no active object has the name.
	public static bool Click(string name)
	{
		GameObject target = FindActive(name);
		if (target == null) return false;
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Frame();
		return true;
	}

	public static void Key(KeyCode key)
	{
		Input.PressKey(key);
		Frame();
	}

	// Holds the key down for that long.
	public static void Key(KeyCode key, float seconds)
	{
		Input.SetKey(key, true);
		Wait(seconds);
		Input.SetKey(key, false);
	}

	public static void Axis(string name, float value)
	{
		Input.SetAxis(name, value);
		Frame();
	}

	// A finger drags across the upper half of the screen by dx pixels, over a fifth of a second.
	public static void Drag(float dx)
	{
		Input.mousePosition = new Vector3(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.75f, 0);
		Input.SetMouseButton(0, true);
		for (int i = 0; i < 12; i++)
		{
			Frame();
			Input.mousePosition += new Vector3(dx / 12f, 0, 0);
		}
		Input.SetMouseButton(0, false);
		Frame();
	}

	// The vehicle drives into the trigger (put at its place, at its own height, keeping its speed) and
	// both sides get OnTriggerEnter with each other's collider; Exit only sends OnTriggerExit.
	public static string Enter(string name) { return Touch(name, "OnTriggerEnter", true); }
	public static string Exit(string name) { return Touch(name, "OnTriggerExit", false); }

	// The vehicle drives into the object (keeping its speed) and both sides get OnCollisionEnter with a
	// hard hit: the vehicle's speed, at least 20.
	public static string Hit(string name)
	{
		Motorcycle_Controller car = Vehicle;
		GameObject other = FindActive(name);
		if (car == null) return "no vehicle to drive";
		if (other == null) return "no active object named " + name;
		DriveTo(car, Level(car, other.transform.position), false);
		Vector3 v = car.rigidbody.velocity;
		Vector3 hit = (v.sqrMagnitude > 0.01f ? v.normalized : car.transform.forward) * Mathf.Max(v.magnitude, 20f);
		other.SendMessage("OnCollisionEnter", new Collision { gameObject = car.gameObject, relativeVelocity = hit }, SendMessageOptions.DontRequireReceiver);
		car.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = other, relativeVelocity = hit * -1f }, SendMessageOptions.DontRequireReceiver);
		Frame();
		return null;
	}

	// The vehicle is driven there: it faces the way it went and stops; at ground height its wheels are down.
	public static string Move(float x, float y, float z)
	{
		Motorcycle_Controller car = Vehicle;
		if (car == null) return "no vehicle to drive";
		DriveTo(car, new Vector3(x, y, z), true);
		Frame();
		return null;
	}

	static string Touch(string name, string message, bool driveThere)
	{
		Motorcycle_Controller car = Vehicle;
		GameObject other = FindActive(name);
		if (car == null) return "no vehicle to drive";
		if (other == null) return "no active object named " + name;
		Collider theirs = other.GetComponent<Collider>();
		if (theirs == null || !theirs.enabled) return name + " has no collider to touch";
		if (driveThere) DriveTo(car, Level(car, other.transform.position), false);
		other.SendMessage(message, car.collider, SendMessageOptions.DontRequireReceiver);
		car.gameObject.SendMessage(message, theirs, SendMessageOptions.DontRequireReceiver);
		Frame();
		return null;
	}

	// A vehicle that stops there faces the way it went; one driving through keeps its speed and, when
	// moving, its heading.
	static void DriveTo(Motorcycle_Controller car, Vector3 to, bool stop)
	{
		Vector3 way = to - car.transform.position;
		way.y = 0;
		bool moving = car.rigidbody.velocity.sqrMagnitude > 0.01f;
		if (way.sqrMagnitude > 0.01f && (stop || !moving)) car.transform.rotation = Quaternion.LookRotation(way);
		car.transform.position = to;
		if (stop)
		{
			car.rigidbody.velocity = Vector3.zero;
			car.rigidbody.angularVelocity = Vector3.zero;
		}
		car.wheelFLdown = car.wheelFRdown = car.wheelRLdown = car.wheelRRdown = to.y <= GroundHeight;
	}

	// Driving stays at the vehicle's height: a package floating above the road is reached on the road.
	static Vector3 Level(Motorcycle_Controller car, Vector3 to) { return new Vector3(to.x, car.transform.position.y, to.z); }

	static GameObject FindActive(string name)
	{
		List<GameObject> found = UnityEngine.Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).ToList();
		MooMenu top = MooManager.self != null ? MooManager.self.currentMenu : null;
		GameObject inTop = top == null ? null : found.FirstOrDefault(g => Under(g.transform, top.transform));
		return inTop != null ? inTop : found.FirstOrDefault();
	}

	static bool Under(Transform t, Transform root)
	{
		for (; t != null; t = t.parent) if (t == root) return true;
		return false;
	}

	// What the screen shows: the open menus and UI prefabs with their visible labels, sliders,
	// sprites and buttons, then the vehicle, the others and the mission.
	public static string Screen()
	{
		var sb = new StringBuilder();
		string banner = AdHandler.bannerShown ? (AdHandler.bannerTop ? "top" : "bottom") : "none";
		bool lowDetail = MaterialSwitcher.self != null && MaterialSwitcher.self.switcherEnabled;
		sb.AppendLine("-- " + Application.loadedLevelName + ", " + F(Time.time) + " s" + (Time.timeScale != 1f ? ", time x" + F(Time.timeScale) : "")
			+ ", music " + (BGMonitor.self == null ? "none" : new[] { "off", "hi", "lo" }[Mathf.Clamp(BGMonitor.self.audioEnabled, 0, 2)])
			+ ", quality " + (Moo_Detect.qualityHi ? "high" : "low") + (lowDetail ? " (low-detail materials)" : "") + ", banner " + banner
			+ (Application.quitRequested ? ", quit" : ""));
		if (MooManager.self != null)
		{
			string open = string.Join(", ", MooManager.self.menuStack.Where(m => m != null && m.state != MooMenu.stateType.state_down).Select(m => m.name + " (" + m.state + ")"));
			sb.AppendLine("menus: " + (open.Length > 0 ? open : "none open"));
			foreach (MooMenu menu in MooManager.self.menuList)
				if (menu != null && menu.gameObject.activeInHierarchy) Describe(sb, menu.transform);
		}
		if (Rooter.self != null)
			foreach (Transform t in Rooter.self.transform)
				if (t.gameObject.activeInHierarchy && t.GetComponent<MooManager>() == null) Describe(sb, t);
		Motorcycle_Controller car = Vehicle;
		if (car != null)
			sb.AppendLine("vehicle: " + car.name.Replace("(Clone)", "") + " at " + car.transform.position + ", speed " + F(car.rigidbody.velocity.magnitude)
				+ (car.isGrounded ? ", on the ground" : ", in the air") + (car.boostTime > 0 ? ", boost " + F(car.boostTime) : "")
				+ (car.isBearer ? ", carrying the package" : "") + (car.carHealth < 1 ? ", health " + F(car.carHealth) : ""));
		else if (GameManager.playerInGarage) sb.AppendLine("vehicle: in the garage");
		foreach (Motorcycle_Controller other in UnityEngine.Object.FindObjectsOfType<Motorcycle_Controller>())
			if (other != car) sb.AppendLine("other vehicle: " + other.name + " at " + other.transform.position + ", speed " + F(other.rigidbody.velocity.magnitude));
		Camera cam = CamEffects.currentCamera;
		if (cam != null && cam.enabled)
			sb.AppendLine("camera: at " + cam.transform.position + ", facing " + cam.transform.forward + ", fov " + F(cam.fieldOfView));
		MissionHandler mission = MissionManager.currentMission;
		if (mission != null)
			sb.AppendLine("mission " + mission.missionNumber + " \"" + mission.missionTitle + "\": " + mission.currentState + ", you " + mission.playerScore
				+ ", them " + mission.enemyScore + ", time left " + TT.formatTime(mission.getTimeLeft()));
		return sb.ToString().TrimEnd();
	}

	static void Describe(StringBuilder sb, Transform root)
	{
		var lines = new List<string>();
		var sprites = new List<string>();
		var buttons = new List<string>();
		Walk(root, root, lines, sprites, buttons);
		if (lines.Count + sprites.Count + buttons.Count == 0) return;
		sb.AppendLine("[" + root.name + "]");
		foreach (string line in lines) sb.AppendLine("  " + line);
		if (sprites.Count > 0) sb.AppendLine("  sprites: " + string.Join(", ", sprites));
		if (buttons.Count > 0) sb.AppendLine("  buttons: " + string.Join(", ", buttons));
	}

	static void Walk(Transform t, Transform root, List<string> lines, List<string> sprites, List<string> buttons)
	{
		if (!t.gameObject.activeInHierarchy) return;
		GameObject go = t.gameObject;
		bool button = t != root && go.GetComponents<MonoBehaviour>().Any(IsTappable);
		UILabel label = go.GetComponent<UILabel>();
		UISlider slider = go.GetComponent<UISlider>();
		UISprite sprite = go.GetComponent<UISprite>();
		if (button)
		{
			ClickyUnlocky level = go.GetComponent<ClickyUnlocky>();
			if (level != null)
			{
				int stars = level.onStars.Count(s => s != null && s.activeSelf);
				bool locked = level.subObject != null && level.subObject.activeSelf;
				buttons.Add(go.name + "(" + (locked ? "locked" : stars + "*") + ")");
			}
			else buttons.Add(go.name);
			return;
		}
		if (label != null && label.isVisible && Markup.Replace(label.text, "").Trim().Length > 0)
			lines.Add(go.name + ": " + label.text.Replace("\n", " / "));
		else if (slider != null)
			lines.Add(go.name + ": " + F(slider.value));
		else if (sprite != null && sprite.isVisible && t != root)
			sprites.Add(go.name);
		if (slider != null) return;
		foreach (Transform child in t) Walk(child, root, lines, sprites, buttons);
	}

	static bool IsTappable(MonoBehaviour mb)
	{
		return mb != null && mb.enabled && mb.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic) != null;
	}

	static readonly System.Text.RegularExpressions.Regex Markup = new System.Text.RegularExpressions.Regex(@"\[([0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-)\]");

	static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }
}
