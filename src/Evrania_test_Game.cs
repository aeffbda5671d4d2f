/*
 * Runs the game scene. Start clones the character named by the static persName out of persPool
 * into persContainerTr with a reset local transform. It then swaps the camera's animation clips
 * for the character's PersCameraAnimClips, activates the character, spawns a copy of its DRAW
 * child and fades the screen out. A "StopGame" message returns to the start screen, and the
 * listener is removed on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class Evrania_test_Game : MonoBehaviour {

	public Transform persPool;
	public Transform persContainerTr;
	public Animation persCameraAnimation;

	public static string persName;

	GameObject _drawPersScenObj;
	/// <summary>
	/// One state is kept per distinct name that has a clip. Removal happens after the loop so the
	/// Animation is not changed while it is being enumerated.
	/// </summary>
	void RemoveAllAnimClipsFromPersCamera(Animation cameraAnimation) {
		if (cameraAnimation == null) return;

		if (cameraAnimation.GetClipCount () > 0) {
			List<AnimationState> toRemoveClips = new List<AnimationState> ();

			bool found = false;
			foreach (AnimationState state in cameraAnimation) {
				if (state.clip != null) {
					found = false;
					foreach (AnimationState stateToRemove in toRemoveClips) {
						if (stateToRemove.name == state.name) {
							found = true;
							break;
						}
					}
					if (!found) toRemoveClips.Add (state);
				}
			}
			
			for (var i = toRemoveClips.Count - 1; i >= 0; i--)
				cameraAnimation.RemoveClip(toRemoveClips [i].clip.name);
		}
	}


	void OnStopGame(string command) {
		Evrania_test_Switcher.LoadStartScreen();
	}

	void Awake() {
		Messenger.AddListener<string>("StopGame", OnStopGame);
	}

	void Start() {
		ScenarioStages.Stage_Draw.trigger_random_color = false;

		var personTr = persPool.Find(persName);
		GameObject persObj = null;
		if (personTr != null) {
			persObj = Instantiate (personTr.gameObject, persContainerTr);
			
			persObj.transform.localPosition = Vector3.zero;
			persObj.transform.localRotation = Quaternion.identity;
			persObj.transform.localScale = Vector3.one;
		}
		// An unknown name stops here, so no clips are swapped and no fade-out is started.
		if(persObj == null)
			return;

		var drawPersTr = persObj.transform.Find ("DRAW");
		if (drawPersTr != null) {
			_drawPersScenObj = drawPersTr.gameObject;
		}

		var anims = persObj.GetComponent<PersCameraAnimClips> ();
		// A character without PersCameraAnimClips also returns before the fade-out.
		if (anims == null)
			return;
		
		RemoveAllAnimClipsFromPersCamera (persCameraAnimation);

		foreach (var anim in anims.cameraAnimClips) {
			persCameraAnimation.AddClip (anim, anim.name);
		}

		persObj.SetActive (true); {
			// The DRAW copy is created without a parent, at scene root.
			var tempObj = Instantiate (_drawPersScenObj);
			tempObj.SetActive (true);
			GlobalSingletonBehaviour<GUIScreenFaderController>.instance.FadeOut();
		}
	}

	void OnDestroy() {
		if (Messenger.eventTable.ContainsKey("StopGame"))
			Messenger.RemoveListener<string>("StopGame", OnStopGame);
	}
}
