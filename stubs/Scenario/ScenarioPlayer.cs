// Stand-in for the scenario engine's ScenarioPlayer: runs a scenario's lines (wait, voice, anim, customanim, setactive, broadcast, nested, labels, goto, variables, if) and deactivates its object at the end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class ScenarioPlayer : MonoBehaviour {
	[Serializable]
	public class SourceCode {
		public string[] lines = new string[0];
	}

	public SourceCode source_code = new SourceCode();

	// Variables are global: every scenario sees the same ones.
	static Dictionary<string, object> variables = new Dictionary<string, object>();

	public static void SetVar(string name, object value) { variables[name] = value; }

	public static int GetIntVar(string name, int defaultValue, bool log) {
		object value;
		int result;
		if (variables.TryGetValue(name, out value) && int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out result)) return result;
		if (log) Debug.Log("ScenarioPlayer: no int variable " + name);
		return defaultValue;
	}

	/// <summary>A GameObject variable, the main camera's object for MainCamera, else a scene object by name or path (inactive ones too).</summary>
	public static GameObject FindObject(string name) {
		object value;
		if (variables.TryGetValue(name, out value) && value is GameObject) return (GameObject)value;
		if (name == "MainCamera") return Camera.main != null ? Camera.main.gameObject : null;
		var found = GameObject.Find(name);
		if (found != null) return found;
		var last = name.Split('/').Last();
		return Player.objects.FirstOrDefault(o => o.name == last && (last == name || PathOf(o).EndsWith(name)));
	}
	static string PathOf(GameObject o) { return o.transform.parent == null ? o.name : PathOf(o.transform.parent.gameObject) + "/" + o.name; }

	void OnEnable() {
		StartCoroutine(Run(source_code.lines));
	}

	IEnumerator Run(string[] lines) {
		for (int pc = 0; pc < lines.Length; pc++) {
			string line = lines[pc].Trim();
			if (line.Length == 0 || line[0] == '!' || line[0] == '@' || line == "endif") continue;
			var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			float seconds;
			switch (words[0]) {
				case "wait":
					if (words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
						yield return new WaitForSeconds(seconds);
						continue;
					}
					break;
				case "voice":
					if (words.Length > 1) {
						yield return Voice(words[1], words.Contains("sync=1"));
						continue;
					}
					break;
				case "anim":
					if (words.Length > 2) {
						yield return Anim(words);
						continue;
					}
					break;
				case "customanim":
					if (words.Length > 4) {
						var tween = CustomAnim(words);
						if (tween != null) {
							if (words.Contains("async")) StartCoroutine(tween); else yield return tween;
							continue;
						}
					}
					break;
				case "setactive":
					var target = words.Length > 2 ? FindObject(words[1]) : null;
					if (target != null) {
						target.SetActive(words[2] == "1");
						continue;
					}
					break;
				case "broadcast":
					if (words.Length == 2) { Messenger.Broadcast(words[1]); continue; }
					if (words.Length > 2) { Messenger.Broadcast<string>(words[1], words[2]); continue; }
					break;
				case "nested":
					var child = words.Length > 1 ? transform.Find(words[1]) : null;
					if (child != null && child.GetComponent<ScenarioPlayer>() != null) {
						child.gameObject.SetActive(true);
						while (child != null && child.gameObject.activeSelf) yield return null;
						continue;
					}
					break;
				case "goto":
					int label = words.Length > 1 ? Array.FindIndex(lines, l => l.Trim() == words[1]) : -1;
					if (label >= 0) { pc = label; continue; }
					break;
				case "if":
					if (words.Length > 3) {
						if (!Compare(words)) pc = SkipToEndif(lines, pc);
						continue;
					}
					break;
				default:
					if (words.Length > 2 && words[1] == ":=") {
						variables[words[0]] = words.Length > 4 && words[3] == "+" ? (object)(GetIntVar(words[2], 0, false) + int.Parse(words[4])) : Value(words[2]);
						continue;
					}
					break;
			}
			Debug.Log("ScenarioPlayer " + name + ": skips line '" + line + "'");
		}
		gameObject.SetActive(false);
		Messenger.Broadcast(ScenarioStages.Stage_End.EventName);
	}

	static object Value(string word) {
		int i;
		if (int.TryParse(word, out i)) return i;
		object v;
		return word.StartsWith("[") && variables.TryGetValue(word, out v) ? v : word;
	}

	static bool Compare(string[] words) {
		object v;
		string left = variables.TryGetValue(words[1], out v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : "";
		string right = Convert.ToString(Value(words[3]), CultureInfo.InvariantCulture);
		return words[2] == "!=" ? left != right : left == right;
	}

	static int SkipToEndif(string[] lines, int pc) {
		for (int depth = 0; ++pc < lines.Length;) {
			string l = lines[pc].Trim();
			if (l.StartsWith("if ")) depth++;
			else if (l == "endif" && depth-- == 0) return pc;
		}
		return pc;
	}

	IEnumerator Voice(string clipName, bool sync) {
		if (GetIntVar("[voiceVolume]", 1, false) == 0) yield break;
		object lang;
		string folder = variables.TryGetValue("[mgLanguage]", out lang) ? Convert.ToString(lang) : AppStateProxy.CurrentLangStr;
		var clip = Resources.Load<AudioClip>("Sounds/" + folder + "/" + clipName);
		if (clip == null) {
			Debug.Log("ScenarioPlayer " + name + ": no voice " + folder + "/" + clipName);
			yield break;
		}
		var source = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
		source.clip = clip;
		source.Play();
		if (sync) yield return new WaitForSeconds(clip.length);
	}

	IEnumerator Anim(string[] words) {
		var obj = FindObject(words[1]);
		var animation = obj != null ? obj.GetComponent<Animation>() : null;
		var state = animation != null ? animation[words[2]] : null;
		if (state == null) {
			Debug.Log("ScenarioPlayer " + name + ": no clip " + words[2] + " on " + words[1]);
			yield break;
		}
		var speedWord = words.FirstOrDefault(w => w.StartsWith("speed="));
		state.speed = speedWord != null ? float.Parse(speedWord.Substring(6), CultureInfo.InvariantCulture) : 1;
		animation.Play(words[2]);
		if (!words.Contains("async") && state.speed > 0) yield return new WaitForSeconds(state.length / state.speed);
	}

	// customanim <object> <Component>.<field> <from> <to> time=<seconds> [async]
	IEnumerator CustomAnim(string[] words) {
		var obj = FindObject(words[1]);
		var parts = words[2].Split('.');
		var component = obj != null && parts.Length == 2 ? obj.GetComponent(parts[0]) : null;
		const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		var field = component != null ? component.GetType().GetField(parts[1], flags) : null;
		var property = component != null && field == null ? component.GetType().GetProperty(parts[1], flags) : null;
		if (field == null && property == null) return null;
		Type type = field != null ? field.FieldType : property.PropertyType;
		Action<object> set = v => { if (field != null) field.SetValue(component, v); else property.SetValue(component, v); };
		var timeWord = words.FirstOrDefault(w => w.StartsWith("time="));
		float time = timeWord != null ? float.Parse(timeWord.Substring(5), CultureInfo.InvariantCulture) : 0;
		float[] from = ParseVector(words[3]), to = ParseVector(words[4]);
		return Tween(time, t => set(Lerp(type, from, to, t)));
	}

	static float[] ParseVector(string text) {
		return text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
	}
	static object Lerp(Type type, float[] from, float[] to, float t) {
		Func<int, float> at = i => i < from.Length && i < to.Length ? from[i] + (to[i] - from[i]) * t : 0;
		if (type == typeof(Vector2)) return new Vector2(at(0), at(1));
		if (type == typeof(Vector3)) return new Vector3(at(0), at(1), at(2));
		return at(0);
	}
	static IEnumerator Tween(float time, Action<float> apply) {
		for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime) {
			apply(elapsed / time);
			yield return null;
		}
		apply(1);
	}
}
