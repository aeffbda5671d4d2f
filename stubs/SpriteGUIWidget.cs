// Stand-in for the sprite GUI asset's SpriteGUIWidget: a sprite button that broadcasts its message when tapped.
using UnityEngine;

public class SpriteGUIWidget : MonoBehaviour {
	public enum CollisionModes { None, Box }

	public CollisionModes CollisionMode = CollisionModes.Box;
	public string message;
	// Sent as the message's string argument when set.
	public string argument;

	void OnMouseDownMT() {
		if (CollisionMode == CollisionModes.None || string.IsNullOrEmpty(message)) return;
		if (string.IsNullOrEmpty(argument)) Messenger.Broadcast(message);
		else Messenger.Broadcast<string>(message, argument);
	}
}
