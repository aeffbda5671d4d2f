// Stand-in for the Unity engine's built-in components: Camera, Renderer, Material, Animation, AudioSource, TextMesh, colliders, particles, UI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine {
	public enum ThreadPriority { Low, BelowNormal, Normal, High }
	public struct LayerMask {
		static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		public static int NameToLayer(string layerName) {
			// An unknown name is appended and given a new index here, whereas Unity returns -1 for
			// a layer name that is not defined.
			if (!layers.Contains(layerName)) layers.Add(layerName);
			return layers.IndexOf(layerName);
		}
	}

	/// <summary>Orthographic; the view box is orthographicSize high each way and aspect times that wide.</summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;
		public float aspect { get { return Screen.width / (float)Screen.height; } }
		public static Camera main {
			get {
				return Player.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
					.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}
		/// <summary>
		/// Points are mapped as by an orthographic camera facing along z, with rotation left out; a
		/// Unity camera is perspective unless set orthographic.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p) {
			var c = transform.position;
			return new Vector3((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			var c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
		}
	}

	public class Texture : Object {
		public int width, height;
	}
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		static Texture2D black;
		public static Texture2D blackTexture { get { return black ?? (black = new Texture2D(4, 4) { name = "black" }); } }
	}
	public class Shader : Object {
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object {
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; name = source.name; }
		Material() { }
		/// <summary>
		/// Here only _Color, _MainTex and floats already set count; in Unity the answer comes from
		/// the material's shader.
		/// </summary>
		public bool HasProperty(string propertyName) { return propertyName == "_Color" || propertyName == "_MainTex" || floats.ContainsKey(propertyName); }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0; }
	}

	/// <summary>A unit cube on its transform: bounds centre is the position, size the absolute lossy scale.</summary>
	public class Renderer : Component {
		public bool enabled = true;
		[SerializeField] Material[] m_Materials = { };
		public Bounds bounds {
			// Rotation is left out here, unlike Unity, whose bounds enclose the rotated mesh.
			get { var s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))); }
		}
		public Material sharedMaterial {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length > 0) m_Materials[0] = value; else m_Materials = new[] { value }; }
		}
		public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
		// Like Unity, the first access gives this renderer its own copy.
		bool instanced;
		public Material material {
			get {
				if (!instanced) {
					instanced = true;
					sharedMaterial = sharedMaterial == null ? new Material((Shader)null) : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}
	}
	public class MeshRenderer : Renderer { }

	public class Collider : Component {
		public bool enabled = true;
	}
	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		// The box in the world (rotation left out): where the host's touch finds it.
		internal Bounds worldBounds {
			get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z))); }
		}
	}

	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
		public int fontSize;
	}
	public class GUITexture : Behaviour {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Unity's Play() and Stop() also reach child systems; here Play() and Stop() change only
		/// this system.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) {
			foreach (var p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) p.Play();
		}
		public void Stop() { isPlaying = false; }
	}

	public class AnimationClip : Object {
		public float length;
	}
	public class AnimationState {
		public string name;
		public AnimationClip clip;
		public float time;
		public float speed = 1;
		public bool enabled;
		public float length { get { return clip.length; } }
		public float normalizedTime { get { return length > 0 ? time / length : 1; } set { time = value * length; } }
	}

	/// <summary>Named clips with a playing state each; a clip plays once for its length over its speed.</summary>
	public class Animation : Behaviour, IEnumerable {
		public AnimationClip clip;
		public bool playAutomatically = true;
		[SerializeField] AnimationClip[] m_Animations = { };
		List<AnimationState> _states;
		List<AnimationState> states {
			get {
				if (_states == null) {
					_states = new List<AnimationState>();
					foreach (var c in m_Animations.Concat(clip != null ? new[] { clip } : new AnimationClip[0]))
						if (c != null && !_states.Any(s => s.name == c.name)) _states.Add(new AnimationState { name = c.name, clip = c });
				}
				return _states;
			}
		}
		void Start() { if (playAutomatically && clip != null) Play(); }

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
		public bool IsPlaying(string name) { var s = this[name]; return s != null && s.enabled; }
		public bool Play() { return clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name); }
		public bool Play(string animation) {
			var state = this[animation];
			if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			// Every state, the played one included, is rewound here; in Unity, playing a clip that
			// is already playing does not rewind it.
			foreach (var s in states) { s.enabled = false; s.time = 0; }
			state.enabled = true;
			return true;
		}
		public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
		// Like the editor's, an added clip joins the serialized list, so copies of the object have it.
		public void AddClip(AnimationClip clip, string newName) {
			RemoveClip(newName);
			if (clip.name != newName) clip = new AnimationClip { name = newName, length = clip.length };
			m_Animations = m_Animations.Concat(new[] { clip }).ToArray();
			states.Add(new AnimationState { name = newName, clip = clip });
		}
		public void RemoveClip(string clipName) {
			m_Animations = m_Animations.Where(c => c == null || c.name != clipName).ToArray();
			states.RemoveAll(s => s.name == clipName);
		}
		public int GetClipCount() { return states.Count; }
		public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }
		// Clips here carry no curves, so sampling has nothing to apply.
		public void Sample() { }
		internal void Advance(float dt) {
			foreach (var s in states.Where(s => s.enabled).ToArray()) {
				s.time += dt * s.speed;
				// The state stops and rewinds at its end whatever the clip, unlike Unity, where a
				// wrap mode can loop or hold it.
				if (s.time >= s.length || s.time < 0) { s.enabled = false; s.time = 0; }
			}
		}
	}

	/// <summary>Plays its clip for the clip's length.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool playOnAwake = true;
		public float time;
		public bool isPlaying { get; private set; }
		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play() { if (clip != null) { time = 0; isPlaying = true; } }
		public void Stop() { isPlaying = false; time = 0; }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
			if (clip == null) return;
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.Play();
			Object.Destroy(go, clip.length);
		}
		internal void Advance(float dt) {
			if (!isPlaying || clip == null) return;
			time += dt;
			if (time >= clip.length) Stop();
		}
	}
}

namespace UnityEngine.UI {
	public class Text : MonoBehaviour {
		public string text = "";
		public Color color = Color.white;
	}
	public class Slider : MonoBehaviour {
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0, maxValue = 1;
		[SerializeField] float m_Value;
		public float value {
			get { return m_Value; }
			set {
				value = Mathf.Clamp(value, minValue, maxValue);
				if (value == m_Value) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}
	}
	public class Toggle : MonoBehaviour {
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;
		public bool isOn {
			get { return m_IsOn; }
			set {
				if (value == m_IsOn) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
