// The host's part that Unity's scene and prefabs would hold: builds them in code, with blank
// placeholders for art, then runs frames for the commands read from standard input.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public static class Program {
	/// <summary>
	/// Echoes each line read from standard input after "&gt; ", trims it and runs it as a command.
	/// The loop ends at end of input or once Application.Quit has set Host.quit.
	/// </summary>
	public static void Main() {
		Build();
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			Command(line.Trim());
		}
	}

	/// <summary>
	/// Creates an object at (x, y, 0) with the given tag and layer, and a positive box adds a
	/// square BoxCollider2D of that side. Activity is set last. The layers match the masks the
	/// scripts use: 11 for buttons and icons, 8 for grid cells, and 9 for modules and Units.
	/// </summary>
	static GameObject Make(string name, float x, float y, Transform parent = null, string tag = "Untagged", int layer = 0, float box = 0, bool active = true) {
		var o = new GameObject(name) { tag = tag, layer = layer };
		o.transform.position = new Vector3(x, y, 0);
		o.transform.parent = parent;
		if (box > 0) o.AddComponent<BoxCollider2D>().size = new Vector2(box, box);
		o.SetActive(active);
		return o;
	}

	// Buttons are on layer 11 with a collider; these stand in a line from (x, y), a unit apart along (dx, dy).
	static Transform[] Buttons(Transform parent, string tag, float x, float y, float dx, float dy, params string[] names) =>
		names.Select((name, i) => Make(name, x + i * dx, y + i * dy, parent, tag, 11, 1).transform).ToArray();

	static Transform Hidden(Transform t) {
		t.gameObject.SetActive(false);
		return t;
	}

	/// <summary>
	/// The TextMesh goes on first, so the returned script can find it with GetComponent.
	/// </summary>
	static T Text<T>(GameObject o) where T : Component, new() {
		o.AddComponent<TextMesh>();
		return o.AddComponent<T>();
	}

	public static void Build() {
		// The camera shows 800 x 600 px at 60 px a unit, so from (-22, 7) it sees x -28.67 to
		// -15.33 and y 2 to 12. The screens below are laid out inside such windows.
		var camera = Make("Main Camera", -22, 7, null, "MainCamera");
		var c = camera.AddComponent<cam>();
		camera.AddComponent<ClickOptions>();
		camera.AddComponent<Drag>();
		camera.AddComponent<Drop>();
		camera.AddComponent<Camera>();
		Make("INTRO", -22, 7, null, "Intro", 11, 1);

		var audio = Make("Audio", 0, 0);
		var sounds = audio.AddComponent<Audio>();
		// Every AudioClip field of Audio gets a clip named after that field, so PlayOneShot
		// prints, for example, "sound closeWindow". modSounds gets four clips, for indexes 0 to 3.
		foreach (var f in typeof(Audio).GetFields().Where(f => f.FieldType == typeof(AudioClip))) f.SetValue(sounds, new AudioClip { name = f.Name });
		sounds.modSounds = Enumerable.Range(0, 4).Select(i => new AudioClip { name = "modSound" + i }).ToArray();
		foreach (var o in new[] { audio, Make("Music", 0, 0) }) {
			o.AddComponent<Volume>();
			o.AddComponent<AudioSource>();
		}

		// The main menu, at x -8: node pages, its options menu and the hint point alert.
		var mainMenu = Make("MainMenu", -8, 7).AddComponent<MainMenu>();
		mainMenu.menu = Make("SoundMenu", -8, 10, null, "SoundMenu", active: false).transform;
		Buttons(mainMenu.menu, "Untagged", -14, 10, 1, 0, "s_volume_up", "s_volume_down", "m_volume_up", "m_volume_down", "moreGames", "rateGame", "closeApplication");
		Buttons(mainMenu.menu, "Options", -7, 10, 1, 0, "close", "closeMenu");
		Buttons(null, "Options", -14, 3, 1, 0, "optionsMenu", "nodeEditor");
		Buttons(null, "Untagged", -12, 3, 1, 0, "but1", "but2", "but3");
		c.HintPointsAlert = Hidden(Buttons(null, "Options", -4, 3, 0, 0, "HintPointsAlert")[0]);
		var nodes1 = Make("Nodes1", -8, 6.5f).transform;
		for (int n = 1; n <= 3; n++) Make("node" + n, -13 + 2 * n, 6.5f, nodes1, "Node", 11, 1).AddComponent<Node>().NodeCounter = n;
		// node50 is at y -14.5, far below the y 2 to 12 that the camera sees at y 7.
		Make("node50", -11, -14.5f, Make("Nodes2", -8, -14.5f).transform, "Node", 11, 1).AddComponent<Node49>().NodeCounter = 50;

		// The level editor, at x 4, around the grid of x 1..7, y 3..11.
		var allMenu = Make("AllMenu", 4, 7).AddComponent<AllMenu>();
		// Drag accepts a press only on an icon whose parent is this object. It takes the icon's
		// name, here Rotator, as the prefab name for Resources.Load.
		allMenu.iconPref = Make("objectIcons", -1, 11).transform;
		Buttons(allMenu.iconPref, "Untagged", -1, 11, 0, 0, "Rotator");
		Buttons(null, "Options", -2, 11, 0, -1, "simulate", "hint", "options", "resetModules");
		c.OptionsMenu = Hidden(Make("InGameMenu", -2, 4.5f, null, "SoundMenu").transform);
		Buttons(c.OptionsMenu, "Options", -2, 5, 0, 0, "closeInGame");
		Buttons(c.OptionsMenu, "Untagged", -2, 4, 0, 0, "exitToMainMenu");
		allMenu.Indicator = Text<Indicator>(Make("Indicator", -1, 9)).transform;
		// The four alerts stand at x -1, from y 7 down to y 4, and all start hidden. Only
		// CompleteAlert is re-tagged Options, and ModuleAlert is not handed to cam.
		var alerts = Buttons(null, "Untagged", -1, 7, 0, -1, "OrderAlert", "CollisionAlert", "CompleteAlert", "ModuleAlert").Select(Hidden).ToArray();
		alerts[2].tag = "Options";
		(c.OrderAlert, c.CollisionAlert, c.CompleteAlert) = (alerts[0], alerts[1], alerts[2]);
		var panel = Make("OrderCount", 8.5f, 7);
		allMenu.OrderCountPref = Hidden(panel.transform);
		Buttons(panel.transform, "Options", 8, 11, 0, -1, "ord_arrow_up", "ord_arrow_down", "switch_arrow_up", "switch_arrow_down", "rot_Left", "rot_Right", "RP", "switcher", "help");
		Buttons(panel.transform, "Options", 9, 11, 0, -1, "recycle", "done");
		panel.AddComponent<OrderCount>().help = Make("HelpPanel", 9, 8, null, "Tutorial", 11, 1, false).transform;
		Make("AllTutorials", 4, 7).AddComponent<AllTutorials>().MainObjective = Make("MainObjective", 9, 6, null, "Tutorial", 11, 1, false).transform;
		c.SimulateMenu = Hidden(Make("SimulateMenu", 10, 8.5f).transform);
		Buttons(c.SimulateMenu, "Options", 10, 11, 0, -1, "build", "stop", "play", "play2", "play3", "step");
		var lights = c.SimulateMenu.gameObject.AddComponent<SimulateMenu>();
		(lights.play, lights.play2, lights.play3, lights.step) = (Light("play", 9), Light("play2", 8), Light("play3", 7), Light("step", 6));
		Transform Light(string name, float y) => Make(name + "Light", 9, y, c.SimulateMenu, active: false).transform;

		// The hint view, at x 18.
		Buttons(null, "Options", 16, 3, 1, 0, "CloseHint", "GetHint");
		Text<HintPointsCounter>(Make("HintPointsCounter", 18, 11));
		var hintText = Make("HintText", 18, 10).AddComponent<HintText>();
		hintText.enabled = false;
		hintText.message = Make("message", 18, 10, hintText.transform, active: false).transform;

		// Prefabs: the module, and the levels with their grid cells "xXy", a Unit and a hint.
		var rotator = Make("Rotator", 0, 0, null, "Obj", 9, 0.9f);
		rotator.AddComponent<LineRenderer>();
		var r = rotator.AddComponent<Rotator>();
		rotator.AddComponent<OrderVar>();
		r.red = true;
		foreach (var (name, x, y, on) in new[] { ("PointerStart", 0, 0, true), ("PointerFinish", 0, 0, true), ("PointGizmo", 0, 1, true), ("RightGizmo", 1, 0, true), ("LeftGizmo", -1, 0, true),
			("Select", 0, 0, false), ("Error", 0, 0, false), ("Standby", 0, 0, false), ("Order", 0, 0, true), ("red_sprite", 0, 0, true), ("green_sprite", 0, 0, false) })
			typeof(Rotator).GetField(name).SetValue(r, Make(name, x, y, rotator.transform, active: on).transform);
		r.Order.gameObject.AddComponent<TextMesh>();
		Host.Register("Rotator", rotator);
		foreach (int n in new[] { 1, 2, 3, 50 }) {
			var level = Make("Level", 0, 0, null, "Level");
			// Each level has 7 x 9 = 63 grid cells, x 1 to 7 and y 3 to 11, with names like "4x6".
			// This is the same range that cam.Save and Level.Start walk.
			for (int x = 1; x < 8; x++)
				for (int y = 3; y < 12; y++)
					if (n != 2 || x != 5 || y != 6) Make(x + "x" + y, x, y, level.transform, layer: 8, box: 1);
			Make("Unit", 4, 6, level.transform, "Unit", 9, 0.8f).AddComponent<Unit>();
			if (n == 2) Make("Block", 5, 6, level.transform, "Block", 0, 1);
			level.AddComponent<Level>().Hint = Make("Hint", 18, 7, level.transform, active: false).transform;
			Host.Register("" + n, level);
		}
	}

	public static void Command(string line) {
		int space = line.IndexOf(' ');
		// Splits at the first space: "drag Rotator 3x5" gives verb "drag" and rest "Rotator 3x5".
		// With no space, the whole line is the verb and rest is empty.
		string verb = space < 0 ? line : line[..space], rest = space < 0 ? "" : line[(space + 1)..];
		switch (verb) {
			case "click":
				Click(rest, rest);
				break;
			case "drag":
				int last = rest.LastIndexOf(' ');
				// The release name is what follows the last space, so the press name may contain
				// spaces. With no space at all, the press name is empty and is reported as not
				// active.
				Click(rest[..Math.Max(last, 0)], rest[(last + 1)..]);
				break;
			case "key" when rest == "escape":
				Host.Key(KeyCode.Escape);
				Host.Frame();
				break;
			case "wait":
				for (int i = (int)Math.Round(double.Parse(rest) * 60); i > 0; i--) Host.Frame();
				break;
			case "show":
				Show(rest);
				break;
			case "prefs":
				Console.WriteLine(PlayerPrefs.HasKey(rest) ? rest + " = \"" + PlayerPrefs.GetString(rest) + "\"" : rest + " is not set");
				break;
			default:
				Console.WriteLine("commands: click NAME, drag NAME NAME, key escape, wait SECONDS, show NAME, prefs KEY");
				break;
		}
	}

	// Press over one object and release over another, each on screen.
	static void Click(string press, string release) {
		Vector3? from = OnScreen(press), to = OnScreen(release);
		if (from == null || to == null) return;
		Host.Press(from.Value);
		// A frame after each event lets Drag see the button go down and Drop see it come up. Frame
		// clears both flags at its end.
		Host.Frame();
		Host.Release(to.Value);
		Host.Frame();
	}

	static Vector3? OnScreen(string name) {
		// Among active objects with that name, one on layer 11 comes first, so "Rotator" means the
		// icon rather than a placed module.
		var o = Host.objects.Where(g => g.name == name && g.activeInHierarchy).OrderBy(g => g.layer != 11).FirstOrDefault();
		if (o == null) {
			Console.WriteLine("no active " + name);
			return null;
		}
		var p = Camera.main.WorldToScreenPoint(o.transform.position);
		// With the camera at x 4, an object at x 1 lands at (1 - 4) * 60 + 400 = 220 px.
		if (p.x >= 0 && p.x <= 800 && p.y >= 0 && p.y <= 600) return p;
		Console.WriteLine(name + " is off screen");
		return null;
	}

	static void Show(string name) {
		if (name == "Var") Console.WriteLine(string.Join(" ", typeof(Var).GetFields().Select(f => f.Name + "=" + f.GetValue(null))));
		else if (!Host.objects.Any(g => g.name == name)) Console.WriteLine("no " + name);
		foreach (var o in Host.objects.Where(g => g.name == name)) {
			Console.WriteLine($"{o.name} at {o.transform.position} angle {o.transform.rotation.eulerAngles.z:0.##} active {o.activeSelf}");
			foreach (var c in o.components.Skip(1))
				Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(" ", c.GetType().GetFields().Select(f => f.Name + "=" + Value(f.GetValue(c)))));
		}
	}

	/// <summary>
	/// string is matched before IEnumerable because a string is also enumerable and would otherwise
	/// print as a list of characters.
	/// </summary>
	static string Value(object v) => v switch {
		null => "null",
		UnityEngine.Object o => o.name,
		string s => "\"" + s + "\"",
		IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Value)) + "]",
		_ => v.ToString()
	};
}
