using UnityEngine;

/// <summary>
/// Base of a component that the scene holds once: Instance is the one found in the scene, or one
/// made on a new object named after the type when there is none.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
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
