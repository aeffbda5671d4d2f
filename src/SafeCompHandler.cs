using UnityEngine;

/// <summary>
/// Null-safe access to objects' renderers: their materials and bounds. A missing object or
/// renderer gives null or empty bounds instead of an exception.
/// </summary>
public static class SafeCompHandler {

	/// <summary>
	/// The own material of the renderer on the active object with this name; null when there is no
	/// such object or it has no renderer.
	/// </summary>
	public static Material GetObjMat(string objName) {
		GameObject obj = GameObject.Find(objName);
		if (obj == null) {
			Debug.LogWarning("SafeCompHandler: no active object '" + objName + "'");
			return null;
		}
		return GetObjMat(obj);
	}

	/// <summary>
	/// The own material of the object's renderer (made on first access, so changing it touches no
	/// other object); null when there is no object or renderer.
	/// </summary>
	public static Material GetObjMat(GameObject obj) {
		Renderer rend = GetRend(obj);
		return rend != null ? rend.material : null;
	}

	/// <summary>
	/// World bounds of the object's renderer. Without a renderer: zero-size bounds at the object's
	/// position; without an object: empty bounds at the origin.
	/// </summary>
	public static Bounds GetRendBounds(GameObject obj) {
		if (obj == null) {
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		Renderer rend = GetRend(obj);
		return rend != null ? rend.bounds : new Bounds(obj.transform.position, Vector3.zero);
	}

	/// <summary>
	/// World size the object's renderer has at local scale 1: its bounds size divided by the
	/// object's own local scale. Multiplying it by a local scale gives the world size at that scale,
	/// so a caller can work out the scale for a wanted size. Zero on an axis the object is scaled
	/// to nothing on.
	/// </summary>
	public static Vector3 GetRendSize(GameObject obj) {
		Vector3 size = GetRendBounds(obj).size;
		if (obj == null) {
			return size;
		}
		Vector3 scale = obj.transform.localScale;
		size.x = scale.x != 0 ? size.x / Mathf.Abs(scale.x) : 0;
		size.y = scale.y != 0 ? size.y / Mathf.Abs(scale.y) : 0;
		size.z = scale.z != 0 ? size.z / Mathf.Abs(scale.z) : 0;
		return size;
	}

	/// <summary>
	/// World bounds enclosing the shown renderers (on active objects, enabled) of the object and its
	/// descendants, leaving out the objects to ignore together with their children. With no such
	/// renderer: zero-size bounds at the object's position.
	/// </summary>
	public static Bounds GetBoundsOfObjectGroupInWorldSpace(GameObject obj, GameObject[] objsToIgnore) {
		if (obj == null) {
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		bool found = false;
		Bounds bounds = new Bounds(obj.transform.position, Vector3.zero);
		foreach (Renderer rend in obj.GetComponentsInChildren<Renderer>()) {
			if (!rend.enabled || IsIgnored(rend.transform, obj.transform, objsToIgnore)) {
				continue;
			}
			if (found) {
				bounds.Encapsulate(rend.bounds);
			} else {
				bounds = rend.bounds;
				found = true;
			}
		}
		return bounds;
	}

	static Renderer GetRend(GameObject obj) {
		return obj != null ? obj.GetComponent<Renderer>() : null;
	}

	/// <summary>
	/// True when tr or one of its parents up to root is in the ignore list.
	/// </summary>
	static bool IsIgnored(Transform tr, Transform root, GameObject[] objsToIgnore) {
		if (objsToIgnore == null || objsToIgnore.Length == 0) {
			return false;
		}
		for (Transform t = tr; t != null; t = t.parent) {
			if (System.Array.IndexOf(objsToIgnore, t.gameObject) >= 0) {
				return true;
			}
			if (t == root) {
				break;
			}
		}
		return false;
	}
}
