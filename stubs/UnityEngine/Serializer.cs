// Stand-in for the Unity engine's serializer: one JSON populator for prefabs, .asset files, JsonUtility and FullInspector; Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine {
	internal static class Serializer {
		const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

		// Unity's rule: public or [SerializeField] fields, never [NonSerialized] ones; FullInspector adds auto-properties.
		internal static IEnumerable<FieldInfo> SerializedFields(Type t) {
			for (var cur = t; cur != null && cur != typeof(object) && cur != typeof(Object) && cur != typeof(Component); cur = cur.BaseType)
				foreach (var f in cur.GetFields(Fields))
					if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.Name.EndsWith(">k__BackingField")))
						yield return f;
		}

		class Resolver : DefaultContractResolver {
			protected override List<MemberInfo> GetSerializableMembers(Type t) {
				var list = new List<MemberInfo>();
				for (var cur = t; cur != null && cur != typeof(object); cur = cur.BaseType) {
					bool engineBase = cur == typeof(Object) || cur == typeof(Component) || cur == typeof(MonoBehaviour) || cur == typeof(ScriptableObject);
					foreach (var m in cur.GetMembers(Fields)) {
						var f = m as FieldInfo;
						var p = m as PropertyInfo;
						if (f != null && !engineBase && !f.IsNotSerialized && !f.Name.Contains("k__BackingField") && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
							list.Add(f);
						else if (p != null && (!engineBase || p.Name == "name") && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0
							&& !p.GetCustomAttributes(true).Any(a => a.GetType().Name == "NotSerializedAttribute"))
							list.Add(p);
					}
				}
				return list;
			}
			// Transform and Animation are enumerable, yet a prefab sets their fields like any component's.
			protected override JsonContract CreateContract(Type t) {
				return typeof(Object).IsAssignableFrom(t) ? CreateObjectContract(t) : base.CreateContract(t);
			}
			// Like Unity's serializer, a [Serializable] class without a parameterless constructor is made without one.
			protected override JsonObjectContract CreateObjectContract(Type t) {
				var c = base.CreateObjectContract(t);
				if (c.DefaultCreator == null && t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)) c.DefaultCreator = () => New(t);
				return c;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms) {
				var p = base.CreateProperty(member, ms);
				p.Writable = true;
				p.Readable = true;
				return p;
			}
		}

		// A field of an engine object type takes a Resources path, "./a/b" inside the same prefab, or an inline object.
		class ObjectRefConverter : JsonConverter {
			public GameObject root;
			public override bool CanConvert(Type t) { return typeof(Object).IsAssignableFrom(t); }
			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer) {
				var token = JToken.Load(reader);
				if (token.Type == JTokenType.String) return Resolve((string)token, t, root);
				if (token.Type != JTokenType.Object) return null;
				var obj = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
				using (var r = token.CreateReader()) serializer.Populate(r, obj);
				return obj;
			}
			/// <summary>
			/// Engine object references are always written as null here, where Unity's JsonUtility
			/// writes an instance ID.
			/// </summary>
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { writer.WriteNull(); }
		}

		internal static object Resolve(string path, Type t, GameObject root) {
			GameObject go;
			if (path == "." || path.StartsWith("./")) {
				var tr = path == "." ? root.transform : root.transform.Find(path.Substring(2));
				go = tr != null ? tr.gameObject : null;
			}
			else {
				var asset = Resources.Load(path, typeof(Component).IsAssignableFrom(t) ? typeof(GameObject) : t);
				go = asset as GameObject;
				if (go == null) return asset;
			}
			if (go == null) return null;
			if (t.IsAssignableFrom(typeof(GameObject))) return go;
			return go.GetComponent(t);
		}

		internal static JsonSerializer Create(GameObject root) {
			var s = new JsonSerializer {
				ContractResolver = new Resolver(),
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			};
			s.Converters.Add(new ObjectRefConverter { root = root });
			s.Converters.Add(new StringEnumConverter());
			return s;
		}

		internal static void Populate(object target, JToken json, GameObject root) {
			using (var r = json.CreateReader()) Create(root).Populate(r, target);
		}
		internal static object Read(string json, Type t) { return JToken.Parse(json).ToObject(t, Create(null)); }
		internal static string Write(object o, bool pretty) {
			return JToken.FromObject(o, Create(null)).ToString(pretty ? Formatting.Indented : Formatting.None);
		}

		/// <summary>Like Unity's serializer: null fields of [Serializable] class types get new instances.</summary>
		internal static void FillSerializable(object o, int depth) {
			if (depth > 7) return;
			foreach (var f in SerializedFields(o.GetType())) {
				var ft = f.FieldType;
				// Null arrays stay null here, unlike Unity, which gives a serialized array field
				// an empty array.
				if (f.GetValue(o) != null || !ft.IsClass || ft.IsAbstract || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft)
					|| !ft.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(ft) || ft.IsArray) continue;
				var v = New(ft);
				FillSerializable(v, depth + 1);
				f.SetValue(o, v);
			}
		}

		internal static object New(Type t) {
			return t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		/// <summary>A prefab JSON: {"name","active","components":[{"type":..}],"children":[..]}, built outside the scene.</summary>
		internal static GameObject BuildPrefab(JObject json) {
			var pending = new List<KeyValuePair<object, JObject>>();
			var root = BuildTree(json, null, pending);
			foreach (var p in pending) Populate(p.Key, p.Value, root);
			return root;
		}
		static GameObject BuildTree(JObject json, Transform parent, List<KeyValuePair<object, JObject>> pending) {
			var go = new GameObject((string)json["name"] ?? "GameObject", false);
			go.activeSelf_ = (bool?)json["active"] ?? true;
			if (json["tag"] != null) go.tag = (string)json["tag"];
			if (json["layer"] != null) go.layer = (int)json["layer"];
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (JObject cj in (JArray)json["components"] ?? new JArray()) {
				var type = FindType((string)cj["type"]);
				var c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
				var fields = (JObject)cj.DeepClone();
				fields.Remove("type");
				pending.Add(new KeyValuePair<object, JObject>(c, fields));
			}
			foreach (JObject child in (JArray)json["children"] ?? new JArray()) BuildTree(child, go.transform, pending);
			return go;
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		internal static Type FindType(string name) {
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.Where(x => typeof(Object).IsAssignableFrom(x)).FirstOrDefault(x => x.FullName == name || x.Name == name);
			if (t == null) throw new ArgumentException("No engine object type named " + name);
			return types[name] = t;
		}

		/// <summary>Instantiate's copy: the hierarchy, each component's serialized fields, references inside it pointing at the copies.</summary>
		internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map) {
			var pairs = new List<KeyValuePair<Component, Component>>();
			var clone = CloneObject(src, null, map, pairs);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			return clone;
		}
		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			var go = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
			go.activeSelf_ = src.activeSelf_;
			map[src] = go;
			map[src.transform] = go.transform;
			var t = go.transform;
			if (parent != null) { t.parent_ = parent; parent.children.Add(t); }
			t.localPosition = src.transform.localPosition;
			t.localRotation = src.transform.localRotation;
			t.localScale = src.transform.localScale;
			foreach (var c in src.components.Skip(1)) {
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (var child in src.transform.children) CloneObject(child.gameObject, t, map, pairs);
			return go;
		}
		internal static void CopyFields(object from, object to, Dictionary<object, object> map) {
			foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
		}
		static object CopyValue(object v, Dictionary<object, object> map, int depth) {
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || depth > 7) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			var t = v.GetType();
			if (t.IsArray) {
				var a = (Array)v;
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (v is IList && t.IsGenericType) {
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) copy.Add(CopyValue(x, map, depth + 1));
				return copy;
			}
			// Dictionaries are copied here, whereas Unity's serializer does not serialize them, so
			// Unity's Instantiate leaves such a field as the new object's constructor made it.
			if (v is IDictionary && t.IsGenericType) {
				var copy = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) copy[e.Key] = CopyValue(e.Value, map, depth + 1);
				return copy;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) {
				var copy = Activator.CreateInstance(t);
				foreach (var f in SerializedFields(t)) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
				return copy;
			}
			// A value of a class that is not [Serializable], or that has no parameterless
			// constructor, is shared with the original here, while Unity's Instantiate, copying
			// through serialization, does not carry over fields of types it cannot serialize.
			return v;
		}
	}
}
