using UnityEngine;

/// <summary>
/// Base of a component that the scene holds once: Instance is the one found in the scene, or one
/// made on a new object named after the type when there is none.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
	public static T Instance {
		get { return Beldero.Utils.MonoBehaviourSingleton<T>.Instance; }
	}
}
