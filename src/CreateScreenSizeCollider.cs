/*
 * Sizes and centres this object's BoxCollider at Start so it covers the main camera's orthographic
 * view plus a margin. Objects without a BoxCollider are left unchanged, and Camera.main must
 * exist.
 */
using UnityEngine;

public class CreateScreenSizeCollider : MonoBehaviour {
	void Start() {
		BoxCollider trigger = GetComponent<BoxCollider>();
		if (trigger == null) {
			return;
		}
		// Orthographic size is half the view height, so width is size*aspect*2 and height is
		// size*2, each plus 50 units; e.g. size 5 with aspect 1.5 gives 65 by 60.
		Vector2 screenSize = new Vector2(Camera.main.orthographicSize * Camera.main.aspect * 2 + 50,
		                                 Camera.main.orthographicSize * 2 + 50);
		Vector2 globalScreenCenter;
		globalScreenCenter = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0); 
		// The collider's center is in local space, so the camera's XY point at z 0 is converted
		// from world space first.
		Vector3 localScreenCenter = transform.InverseTransformPoint(globalScreenCenter);
		trigger.center = localScreenCenter; 
		trigger.size = new Vector3(screenSize.x, screenSize.y, 1);
	}
}
