using UnityEngine;

/// <summary>
/// Keeps its object (the letter's place) at a point of the main camera's view.
/// </summary>
public class LetterAnchor : MonoBehaviour {
	public Vector2 viewportPosition = new Vector2(0.5f, 0.5f);

	public void UpdatePosition() {
		Camera cam = Camera.main;
		if (cam == null) {
			return;
		}
		Vector3 point = cam.ViewportToWorldPoint(new Vector3(viewportPosition.x, viewportPosition.y, 0f));
		transform.position = new Vector3(point.x, point.y, transform.position.z);
	}
}
