// The start: does the host's part of Unity (loads scenes, delivers input, runs frames) and nothing more.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Host loop for the scenes: every command that changes something is followed by Player.Frame, so
/// the next command sees its effect.
/// </summary>
public static class Program {
	/// <summary>
	/// Loads the scene given by the first argument, or scene 0 if there is none, and runs one
	/// frame. It then reads commands until standard input ends, which quits just as "quit" does.
	/// </summary>
	public static int Main(string[] args) {
		Scenes.Register();
		SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
		Player.Frame();
		string line;
		while ((line = Console.ReadLine()) != null) {
			// Splits into at most two parts, so "slider MusicSlider 0.5" gives the command
			// "slider" and the argument "MusicSlider 0.5"; blank lines are skipped.
			var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			string arg = words.Length > 1 ? words[1] : "";
			Console.WriteLine("> " + line.Trim());
			switch (words[0]) {
				// Parsing with the invariant culture reads "2.5" the same way in every locale.
				case "run": Player.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
				case "tap": WithObject(arg, go => { Player.Tap(go); Player.Frame(); }); break;
				// Key names are matched ignoring case, so "space" gives KeyCode.Space.
				case "key": Player.KeyUp(arg == "escape" ? KeyCode.Escape : (KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Player.Frame(); break;
				case "gui": Player.ClickGUI(arg); Player.Frame(); break;
				case "slider": SetValue(arg, (go, v) => go.GetComponent<Slider>().value = float.Parse(v, CultureInfo.InvariantCulture)); break;
				case "toggle": SetValue(arg, (go, v) => go.GetComponent<Toggle>().isOn = v == "1"); break;
				case "paint": SetValue(arg, Paint); break;
				case "pause": Player.Pause(true); Player.Frame(); break;
				case "resume": Player.Pause(false); Player.Frame(); break;
				case "list": foreach (var root in Roots()) List(root.transform, ""); break;
				case "quit": Player.Quit(); return 0;
				default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		}
		Player.Quit();
		return 0;
	}

	/// <summary>
	/// In Unity, FindObjectsOfType returns active objects only, so inactive roots are not listed.
	/// </summary>
	static GameObject[] Roots() {
		return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject).ToArray();
	}

	/// <summary>
	/// GameObject.Find searches active objects only, so the command reports any inactive object as
	/// not found.
	/// </summary>
	static void WithObject(string name, Action<GameObject> act) {
		var go = GameObject.Find(name);
		if (go == null) Console.WriteLine("no active object " + name);
		else act(go);
	}

	/// <summary>
	/// "MusicSlider 0.5" gives the object MusicSlider and the value "0.5". A missing value is
	/// passed on as "".
	/// </summary>
	static void SetValue(string arg, Action<GameObject, string> set) {
		var parts = arg.Split(' ');
		WithObject(parts[0], go => { set(go, parts.Length > 1 ? parts[1] : ""); Player.Frame(); });
	}

	// What the child's strokes do: the drawable under the object is painted in one colour ("r,g,b").
	static void Paint(GameObject go, string rgb) {
		// The drawable is looked up among inactive children as well. For example, "255,128,0"
		// paints Color32(255,128,0,255).
		var drawable = go.GetComponentInChildren<ContourDrawable>(true);
		var c = rgb.Split(',').Select(byte.Parse).ToArray();
		if (drawable == null) Console.WriteLine("no drawable under " + go.name);
		else drawable.Paint(new Color32(c[0], c[1], c[2], 255));
	}

	// The "screen": the active objects, with what their components show.
	static void List(Transform t, string indent) {
		// An inactive object hides its whole subtree, matching what the screen would show.
		if (!t.gameObject.activeInHierarchy) return;
		var shown = t.GetComponents<Component>().Select(Describe).Where(s => s != null);
		Console.WriteLine(indent + t.name + " " + string.Join(" ", shown));
		foreach (Transform child in t) List(child, indent + "  ");
	}

	/// <summary>
	/// Returns null for Transform, which every object has, so each line lists only the other
	/// components. Any type not handled here is shown by its type name.
	/// </summary>
	static string Describe(Component c) {
		if (c is TextMesh) return "[text \"" + ((TextMesh)c).text + "\"]";
		if (c is Text) return "[text \"" + ((Text)c).text + "\"]";
		if (c is Slider) return "[slider " + ((Slider)c).value.ToString("0.00", CultureInfo.InvariantCulture) + "]";
		if (c is Toggle) return "[toggle " + (((Toggle)c).isOn ? 1 : 0) + "]";
		if (c is Camera) return "[camera size " + ((Camera)c).orthographicSize.ToString("0.00", CultureInfo.InvariantCulture) + " at " + c.transform.position + "]";
		if (c is GUITexture) return "[fader alpha " + ((GUITexture)c).color.a.ToString("0.00", CultureInfo.InvariantCulture) + "]";
		if (c is AudioSource) {
			var audio = (AudioSource)c;
			// The clip name is shown only while the source is playing.
			return "[audio volume " + audio.volume.ToString("0.00", CultureInfo.InvariantCulture) + (audio.isPlaying ? " playing " + audio.clip.name : "") + "]";
		}
		if (c is Renderer) {
			var material = ((Renderer)c).sharedMaterial;
			if (material == null) return "[" + c.GetType().Name + "]";
			return "[" + c.GetType().Name + (material.mainTexture != null ? " texture " + material.mainTexture.name : "") + " color " + material.color + "]";
		}
		if (c is Transform) return null;
		return "[" + c.GetType().Name + "]";
	}
}
