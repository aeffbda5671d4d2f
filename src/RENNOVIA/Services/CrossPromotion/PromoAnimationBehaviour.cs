using UnityEngine;
using System.Collections;

namespace RENNOVIA.Services.CrossPromotion {
	/// <summary>
	/// This behaviour could fit in its parent's class, but since it's a very isolated calculation out of such Unity's events like OnUpdate and so forth, it needs to be kept separated from everything to ensure it doesn't get overwritten by such other events.
	/// It does all the initial calculations, like getting the prefab's bounds for determining if it's bigger than the target rendering space (the screen size on iPad by default) and starting the intro and background animations in place.
	/// </summary>
	public class PromoAnimationBehaviour : MonoBehaviour {

		#region variables

		/// <summary>
		/// Both clips must exist on the Animation, otherwise mainAnimation reports null and nothing
		/// plays.
		/// </summary>
		public const string introClipName = "intro";
		public const string backgroundClipName = "background";
		private bool _initialized;
		private bool _resetting;
		private float _minDelay;
		private float _maxDelay;
		private bool _playingIntro = true;
		private Animation _mainAnimation;
		private bool _autoPlayAtStart = true;
		private bool _useDefaultBckgAnim = true;

		#endregion
		#region GETTERS & SETTERS

		/// <summary>
		/// False from the start of initialisation or a reset until its coroutine has put the
		/// animation back in place.
		/// </summary>
		public bool isReady { get { return !_resetting; } }

		// data members
		public Animation mainAnimation {
			get {
				if(_mainAnimation == null) {
					_mainAnimation = gameObject.GetComponentInChildren<Animation>();
					// A found Animation missing either clip is discarded, and the lookup runs
					// again on each access.
					if(_mainAnimation != null && (_mainAnimation[introClipName] == null || _mainAnimation[backgroundClipName] == null)) {
						_mainAnimation = null;
					}
				}
				return _mainAnimation;
			}
		}

		#endregion
		#region API methods

		public void InitAndGetPrefabBounds(System.Action<Bounds> callback) {
			// Runs once per component; later calls are ignored and their callback never fires.
			if(_initialized) {
				return;
			}

			_initialized = true;
			_resetting = true;

			StartCoroutine(AsyncInitAndGetPrefabBounds(callback));
		}

		public void Configure(bool autoPlayAtStart, bool useDefaultBckgAnim, float minDelay, float maxDelay) {
			_autoPlayAtStart = autoPlayAtStart;
			_useDefaultBckgAnim = useDefaultBckgAnim;
			_minDelay = minDelay;
			_maxDelay = maxDelay;
		}

		public void Configure(bool autoPlayAtStart, bool useDefaultBckgAnim) {
			_autoPlayAtStart = autoPlayAtStart;
			_useDefaultBckgAnim = useDefaultBckgAnim;
		}

		// since an app might want to show more than one banner in a specific time period, need to be able to set everything back to normal and start animation sequence from the very beginning of an already configured prefab
		public void Reset(System.Action callback = null) {
			_resetting = true;
			// Stops pending intro or background coroutines before sampling back to the start.
			Stop();
			StartCoroutine(ResetAnim(callback));

			// intro has played at start, need to change
			_playingIntro = true;
		}

		// main function. Plays the correct animation depending on the current position in the animation process, the intro animation if called for the very first time or the background animation in succession if it's called again
		public void Run() {
			// First call plays the intro; later calls go straight to the background loop until
			// Reset sets the flag again.
			if(_playingIntro) {
				_playingIntro = false;
				StartCoroutine(PlayIntroAnimAndWait());
			} else {
				StartBackgroundLoop();
			}
		}

		public void Stop(bool stopPlayingAnimation = false) {
			StopAllCoroutines();
			if(stopPlayingAnimation) {
				// Needs a valid mainAnimation; without both clips this dereferences null.
				mainAnimation.Stop();
			}
		}

		public void PlayIntroAnimation() {
			if(mainAnimation != null) {
				mainAnimation.Play(introClipName);
			}
		}

		public void PlayBackgroundAnimation() {
			if(mainAnimation != null) {
				mainAnimation.Play(backgroundClipName);
			}
		}
		
		#endregion
		#region internal utilities

		// utility for updating an animation clip with a specific sample and time
		private bool SampleAnimation(Animation animComp, string clipName, float time) {
			try {
				// Forces the pose for a given time without playing: enable, sample, disable.
				// Missing clips end up in the catch and return false.
				animComp[clipName].time = time;
				animComp[clipName].enabled = true;
				animComp.Sample();
				animComp[clipName].enabled = false;
				return true;
			} catch(System.Exception e) {
				if(Debug.isDebugBuild) {
					Debug.LogWarning("SampleAnimation() failed! " + e + " At " + Time.time);
				}
				return false;
			}
		}

		#endregion
		#region asynchronous events

		// prepares for animation playing by getting the prefab's bounding box and placing it in place
		private IEnumerator AsyncInitAndGetPrefabBounds (System.Action<Bounds> callback) {
			#region prepare

			if(mainAnimation == null) {
				if(callback != null) {
					// Without a usable animation the callback still runs, with empty bounds, so
					// configuration can continue.
					callback(new Bounds());
				}
				_resetting = false;
				yield break;
			}

			mainAnimation.Stop();
			mainAnimation.playAutomatically = false;
			// Clears the default clip so nothing plays on its own and replaces the sampled pose.
			mainAnimation.clip = null;

			// put the object in the final point so its bounds can be calculated
			mainAnimation.Play(introClipName);
			// Samples the intro's last frame, so bounds are measured with the prefab in its final
			// shown position.
			SampleAnimation(mainAnimation, introClipName, mainAnimation[introClipName].length);

			// wait until next frame for objects to settle through the animator component
			yield return new WaitForEndOfFrame();
			Bounds calculatedBounds = CrossUtils.GetBoundsOfObjectGroupInWorldSpace(gameObject);

			// Back to the intro's first frame so later playback starts from its beginning.
			SampleAnimation(mainAnimation, introClipName, 0);	// put back the object in place so it can start animation normally

			// wait for objects to settle
			yield return new WaitForEndOfFrame();

			#endregion

			if(callback != null) {
				callback(calculatedBounds);
			}

			// animation is ready right now (it was also ready before initializing so corroborate on that; at least it doesn't cause any errors at first glance, and puts animation in place)
			_resetting = false;
		}

		// utility; for putting the animation back in place and waiting for next frame so the banner doesn't show up in the middle of the screen while it's moving
		private IEnumerator ResetAnim(System.Action callback) {
			if(mainAnimation == null) {
				_resetting = false;
				yield break;

			}
			mainAnimation.Stop();

			// push forward the bckg animation so the intro animation runs properly
			mainAnimation.Play(backgroundClipName);
			// Samples the background's first frame before the intro's, clearing any pose left by
			// the background loop.
			SampleAnimation(mainAnimation, backgroundClipName, 0);
			yield return new WaitForEndOfFrame();

			// put back the object in place so it can start animation normally
			mainAnimation.Play(introClipName);
			SampleAnimation(mainAnimation, introClipName, 0);

			yield return new WaitForEndOfFrame();

			if(callback != null) {
				callback();
			}

			// animation is ready right now (it was also ready before initializing so corroborate on that; at least it doesn't cause any errors at first glance, and puts animation in place)
			_resetting = false;
		}

		// plays whole intro sequence
		private IEnumerator PlayIntroAnimAndWait() {
			if(_autoPlayAtStart) {
				PlayIntroAnimation();
			} else if(mainAnimation != null) {
				// Without auto intro it jumps straight to the final intro pose and waits one
				// frame.
				SampleAnimation(mainAnimation, introClipName, mainAnimation[introClipName].length);
				yield return new WaitForEndOfFrame();
			}
			// Polls each frame until the intro clip ends before looping the background.
			while(mainAnimation != null && mainAnimation.isPlaying) {
				yield return new WaitForEndOfFrame();
			}

			StartBackgroundLoop();
		}

		private void StartBackgroundLoop() {
			// Also stops the coroutine calling this, so the intro coroutine ends here.
			StopAllCoroutines();
			if(_useDefaultBckgAnim) {
				StartCoroutine(PlayBackgroundClipContinuously());
			}
		}

		// plays background animation after resetting
		private IEnumerator PlayBackgroundClipContinuously() {
			if(_playingIntro || mainAnimation == null) {
				yield break;
			}

			float clipLength = mainAnimation.GetClip(backgroundClipName).length;
			// Each wait spans the clip plus a random extra delay; for a 2 s clip with delays 1 and
			// 3 the replay waits between 3 and 5 s.
			float delayFloor = clipLength + _minDelay;
			float delayCeil = clipLength + _maxDelay;

			while(true) {
				yield return new WaitForSeconds(Random.Range(delayFloor, delayCeil));
				PlayBackgroundAnimation();
			}
		}

		#endregion
	}
}
