/*
 * Turns on the assigned EventSystem object at Awake only when no EventSystem is current yet, so a
 * second one isn't activated where one already runs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AvoidEventSystemDuplicates : MonoBehaviour {
	public GameObject eventSystemObj;

	void Awake() {
		if (eventSystemObj != null && EventSystem.current == null) {
			eventSystemObj.SetActive(true);
		}
	}
}
