using UnityEngine;
using UnityEngine.SceneManagement;

namespace Beldero.Utils {
	public static class SceneObjects {

		/// <summary>
		/// The first T component in the loaded scenes. Active objects are searched first; with
		/// includeInactive, inactive objects of the active scene too. Null when there is none.
		/// </summary>
		public static T FirstComponent<T>(bool includeInactive) where T : Component {
			T found = Object.FindObjectOfType<T>();
			if (found != null || !includeInactive) {
				return found;
			}
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects()) {
				found = root.GetComponentInChildren<T>(true);
				if (found != null) {
					return found;
				}
			}
			return null;
		}
	}
}
