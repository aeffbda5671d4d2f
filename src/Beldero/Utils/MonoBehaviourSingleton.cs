using UnityEngine;

namespace Beldero.Utils {
	/// <summary>
	/// Scene-wide access to the one component of type T: the one found in the scene, or one made
	/// on a new object named after the type when there is none.
	/// </summary>
	public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour {
		static T _instance;

		public static T Instance {
			get {
				if (_instance == null) {
					_instance = Object.FindObjectOfType<T>();
					if (_instance == null) {
						_instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return _instance;
			}
		}
	}
}
