using UnityEngine;

/// <summary>
/// App-wide component kept across scene loads. `instance` is the one in the scene or, when there is
/// none, one made on a new object named "_auto_&lt;T&gt;". A second one that wakes up destroys its
/// object. Subclasses put their Awake and OnDestroy work in DoAwake and DoDestroy.
/// </summary>
public class GlobalSingletonBehaviour<T> : MonoBehaviour where T : GlobalSingletonBehaviour<T> {
	static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				_instance = Object.FindObjectOfType<T>();
				if (_instance == null) {
					// AddComponent runs Awake, which takes the new component as the instance.
					_instance = new GameObject("_auto_" + typeof(T).Name).AddComponent<T>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Makes sure the instance exists (found or made); with logRun, logs which object holds it.
	/// </summary>
	public static void Run(bool logRun) {
		T inst = instance;
		if (logRun && Debug.isDebugBuild) {
			Debug.Log(typeof(T).Name + " runs on '" + inst.gameObject.name + "' at " + Time.time);
		}
	}

	void Awake() {
		if (_instance != null && _instance != this) {
			Destroy(gameObject);
			return;
		}
		_instance = (T)this;
		DontDestroyOnLoad(gameObject);
		DoAwake();
	}

	void OnDestroy() {
		if (_instance != this) {
			return;
		}
		DoDestroy();
		_instance = null;
	}

	protected virtual void DoAwake() {
	}

	protected virtual void DoDestroy() {
	}
}
