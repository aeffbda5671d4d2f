/*
 * Plays two voice prompts from Sounds/<language>: a timed prompt repeated after a delay from
 * GameplayDLCControl, and a prompt for the in-app purchase view. Update starts the WaitPlay
 * countdown whenever _isTimePlay is set. WaitPlay clears that flag, counts down, plays the timed
 * prompt and sets the flag again for the next round. A playing clip is faded out before another
 * starts, and _isFade keeps two fades from running at once.
 */
using System.Collections;
using UnityEngine;


public class MainVoiceController : MonoSingleton<MainVoiceController>
{
	public float fadeAudio = 0.5f;

	AudioSource _audioSource;

	float _waitTime;
	float _fadeTime;
	bool _isTimePlay;
	bool _isFade;
	
	const string _IN_TIME_AUDIO_NAME = "MAIN_05";
	const string _IN_APP_AUDIO_NAME = "MAIN_09";

	float _WaitTime
	{
		get
		{
			return GameplayDLCControl.DrawMoreAudioDelay;
		}
	}

	bool _InTimeAudioIsEnabled
	{
		get
		{
			return !GameProgress.IsEmpty && GameplayDLCControl.IsDrawMoreAudioEnabled;
		}
	}


	public void Enable(bool isEnable)
	{
		if (_audioSource.isPlaying && !_isFade)
		{
			StartCoroutine(FadeOut(_audioSource, _fadeTime));
			StartCoroutine(MgCoroutineHelper.WaitThenCallback(_fadeTime, () =>
			{
				ResetAll(isEnable);
			}));
		}
		else if (!_audioSource.isPlaying)
		{
			ResetAll(isEnable);
		}
	}

	void ResetAll(bool isEnable)
	{
		// Stopping by name works because Update always starts WaitPlay by name. The timed loop is
		// re-armed only when enabling and only when the timed prompt is allowed.
		StopCoroutine("WaitPlay");
		_waitTime = _WaitTime;
		_audioSource.enabled = isEnable;
		_audioSource.clip = null;
		_isTimePlay = isEnable && _InTimeAudioIsEnabled;
	}

	string GetAudioClipName(PlayState playState)
	{
		switch (playState)
		{
			case PlayState.inAppAudio:
				return _IN_APP_AUDIO_NAME;
			case PlayState.inTimeAudio:
				return _IN_TIME_AUDIO_NAME;
			default:
				return string.Empty;
		}
	}

	void PlayAudio(PlayState playState)
	{
		if (!_audioSource.enabled)
			return;

		float stopCall = 0.0f;

		// stopCall delays the new clip by _fadeTime whenever something is playing, whether this
		// call starts the fade or one is already running.
		if (_audioSource.isPlaying && !_isFade)
		{
			StartCoroutine(FadeOut(_audioSource, _fadeTime));
			stopCall = _fadeTime;
		}
		else if (_audioSource.isPlaying && _isFade)
		{
			stopCall = _fadeTime;
		}

		StartCoroutine(MgCoroutineHelper.WaitThenCallback(stopCall, () =>
		{
			// Clips load from Sounds/<current language>/<clip name>. The wait lasts the running
			// fade, so clips don't overlap; a fade that ends a frame later leaves this clip playing.
			_audioSource.clip = Resources.Load("Sounds/" + AppState.instance.currentLang + "/" + GetAudioClipName(playState)) as AudioClip;
			_audioSource.Play();
			_waitTime = _WaitTime + _audioSource.clip.length;			
		}));
	}

	void StopAudio(PlayState playState)
	{
		if (!_audioSource.enabled)
			return;

		if (!_audioSource.isPlaying)
			return;

		// Only the clip for the given state is faded, so closing the in-app view leaves a timed
		// prompt playing; the names match because clips are loaded by asset name.
		if (_audioSource.clip.name == GetAudioClipName(playState) && !_isFade)
		{
			StartCoroutine(FadeOut(_audioSource, _fadeTime));
		}
	}

	IEnumerator FadeOut(AudioSource audioSource, float FadeTime)
	{
		_isFade = true;
		float startVolume = audioSource.volume;
		AudioClip fadedClip = audioSource.clip;

		// Volume drops linearly: from 1 with a FadeTime of 0.5 it loses 2 per second, about half a
		// second in all. The start volume is restored afterwards, so the next clip plays at the
		// earlier level.
		while (audioSource.volume > 0)
		{
			audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
			
			yield return null;
		}

		// A prompt that PlayAudio started while the fade ran its last frame is left playing.
		if (audioSource.clip == fadedClip || audioSource.clip == null)
		{
			audioSource.Stop();
			audioSource.clip = null;
		}
		audioSource.volume = startVolume;
		_isFade = false;
	}

	IEnumerator WaitPlay()
	{
		// Cleared first so that Update doesn't start another WaitPlay while this one counts.
		_isTimePlay = false;
		float startWait = _waitTime;

		while (_waitTime > 0)
		{
			if (_isTimePlay)
				yield break;

			// startWait is positive whenever this runs, so each step is just Time.deltaTime in
			// seconds. If _isTimePlay is set meanwhile, this countdown quits and Update starts a
			// fresh one.
			_waitTime -= startWait * Time.deltaTime / startWait;

			yield return null;
		}

		PlayAudio(PlayState.inTimeAudio);
		_isTimePlay = true;
		_waitTime = startWait;
	}

	void ControlInTimeAudioFromServer()
	{
		// The stopped countdown leaves _waitTime partly used, so the next WaitPlay continues from
		// the time that remains.
		StopCoroutine("WaitPlay");
		_isTimePlay = _InTimeAudioIsEnabled;
	}

	void RunInTimeAudio()
	{
		_fadeTime = fadeAudio;
		_waitTime = _WaitTime;
		_isTimePlay = _InTimeAudioIsEnabled;
	}

	void WaitAndRunInTimeAudio()
	{
		GameProgress.FinishGettingLangProgressEvent -= WaitAndRunInTimeAudio;
		RunInTimeAudio();
	}

	void OnCreateUIView(string activeProductId, GameObject parentUIView)
	{
		if (GameplayDLCControl.IsInAppAudioEnabled)
			PlayAudio(PlayState.inAppAudio);
	}

	void OnCloseUIView(bool refreshBoughtProducts)
	{
		StopAudio(PlayState.inAppAudio);
	}

	void Awake()
	{
		GameplayDLCControl.UpdateDataFromServerEvent += ControlInTimeAudioFromServer;
		Messenger.AddListener<string, GameObject>("mg_iapCreateUIView", OnCreateUIView);
		Messenger.AddListener<bool>("mg_iapCloseUIView", OnCloseUIView);
	}

	void Start()
	{
		_audioSource = GetComponent<AudioSource>();
		_audioSource.enabled = PersVoiceoverState.IsEnabled;
		
		if (GameProgress.NeedToGetLangProgress)
		{
			GameProgress.FinishGettingLangProgressEvent += WaitAndRunInTimeAudio;
		}
		else
		{
			RunInTimeAudio();
		}
	}

	void Update()
	{
		if (_isTimePlay && _audioSource.enabled)
		{
			StartCoroutine("WaitPlay");
		}
	}

	void OnDestroy()
	{
		GameplayDLCControl.UpdateDataFromServerEvent -= ControlInTimeAudioFromServer;
		GameProgress.FinishGettingLangProgressEvent -= WaitAndRunInTimeAudio;
		
		if (Messenger.eventTable.ContainsKey("mg_iapCreateUIView"))
			Messenger.RemoveListener<string, GameObject>("mg_iapCreateUIView", OnCreateUIView);
		
		if (Messenger.eventTable.ContainsKey("mg_iapCloseUIView"))
			Messenger.RemoveListener<bool>("mg_iapCloseUIView", OnCloseUIView);
	}
}
