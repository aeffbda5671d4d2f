/*
 * Fades a GUITexture's alpha to 1 with FadeIn or to 0 with FadeOut, starting from its current
 * color. Update advances the running fade and, when it finishes, reports "in" or "out" through the
 * static fadeEnded callback. Starting a new fade cancels the one in progress.
 */
using System;
using UnityEngine;

[RequireComponent (typeof (GUITexture))]
public class GUIScreenFader : MonoBehaviour 
{
	public static Action<string> fadeEnded;
	public static float fadeOutTime = 0.8f;
	public static float fadeInTime = 0.4f;
	
	GUITexture _guiTexture;
	
	Color _startColor;
	Color _targetColor;
	
	float _timer;
	float _duration;
	
	bool _run;
	
	void Run(float duration)
	{
		// The time scales with the alpha still to cover: from alpha 0.5, FadeIn(0.4) takes 0.5 *
		// 0.4 = 0.2 seconds.
		_duration = Mathf.Abs(_targetColor.a - _startColor.a) * duration;
		_timer = 0;
		_run = true;
	}
	
	public void FadeIn(float duration)
	{
		_run = false;
		
		if (_guiTexture == null)
			_guiTexture = gameObject.GetComponent<GUITexture>();
		
		if (_guiTexture == null)
			return;
		
		_startColor = _guiTexture.color;
		_targetColor = _startColor;
		_targetColor.a = 1;
		
		// A zero or negative duration sets the color at once and fires no fadeEnded.
		if (duration <= 0)
		{
			_guiTexture.color = _targetColor;
		}
		else Run(duration);		
	}
	
	public void FadeIn()
	{
		FadeIn(fadeInTime);
	}
	
	public void FadeOut(float duration)
	{
		_run = false;
		
		if (_guiTexture == null)
			_guiTexture = gameObject.GetComponent<GUITexture>();
		
		if (_guiTexture == null)
			return;
		
		_startColor = _guiTexture.color;
		_targetColor = _startColor;
		_targetColor.a = 0;
		
		if (duration <= 0)
		{
			_guiTexture.color = _targetColor;
		}
		else Run(duration);
	}
	
	public void FadeOut()
	{
		FadeOut(fadeOutTime);
	}
	
	void Update()
	{
		if (_run)
		{
			_timer += Time.deltaTime / _duration;
			
			if (_guiTexture != null)
				_guiTexture.color = Color.Lerp(_startColor, _targetColor, _timer);
			
			if (_timer >= 1)
			{
				if (_guiTexture != null)
					_guiTexture.color = _targetColor;
				
				if (fadeEnded != null)
				{
					// Which fade finished is read from the target alpha.
					if (_targetColor.a > 0.5f)
						fadeEnded("in");
					else fadeEnded("out");
				}
				
				_run = false;
			}
		}
	}
}
