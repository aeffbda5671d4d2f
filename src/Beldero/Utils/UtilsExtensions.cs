using System;
using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils {
	public static class UtilsExtensions {

		/// <summary>
		/// Marks a material made at runtime (for example by reading Renderer.material) for
		/// destruction together with the scene it was marked in. Returns the same material.
		/// </summary>
		public static Material MarkGC(this Material material) {
			if (material != null) {
				MarkedMaterialsCollector.Add(material);
			}
			return material;
		}

		/// <summary>
		/// True when all four channels are equal.
		/// </summary>
		public static bool SameAs(this Color32 color, ref Color32 other) {
			return color.r == other.r && color.g == other.g && color.b == other.b && color.a == other.a;
		}

		/// <summary>
		/// Calls action for every T component on the transform and all its descendants, inactive ones
		/// included, parents before children.
		/// </summary>
		public static void WalkHierarchy<T>(this Transform root, Action<T> action) where T : Component {
			if (root == null) {
				return;
			}
			foreach (T component in root.GetComponents<T>()) {
				action(component);
			}
			for (int i = 0; i < root.childCount; i++) {
				root.GetChild(i).WalkHierarchy<T>(action);
			}
		}
	}

	/// <summary>
	/// Scene object that holds the materials marked with MarkGC; it is destroyed with its scene and
	/// then destroys them. A new one is made in the next scene on the first mark there.
	/// </summary>
	public class MarkedMaterialsCollector : MonoBehaviour {
		static MarkedMaterialsCollector _current;

		readonly HashSet<Material> _materials = new HashSet<Material>();

		internal static void Add(Material material) {
			if (_current == null) {
				_current = new GameObject("_auto_" + typeof(MarkedMaterialsCollector).Name).AddComponent<MarkedMaterialsCollector>();
			}
			_current._materials.Add(material);
		}

		void OnDestroy() {
			foreach (Material material in _materials) {
				if (material != null) {
					Destroy(material);
				}
			}
			_materials.Clear();
			if (_current == this) {
				_current = null;
			}
		}
	}
}
