/*
 * Switches Caltavel_SuperCamera on when the Animation starts, and off again once the animated
 * RectSize and CamPos stop changing after it ends. Update moves through three states: idle,
 * playing and waiting to stop.
 */
using UnityEngine;


[RequireComponent(typeof(Caltavel_SuperCamera))]
[RequireComponent(typeof(Animation))]
public class ControlSuperCamera : MonoBehaviour 
{
	Animation _animComp;
	Caltavel_SuperCamera _superCameraComp;

	bool _animIsPlaying;
	bool _waitToStop;

	Vector2 _prevRectSize;
	Vector3 _prevCamPos;

	void Start () 
	{
		// Drives Caltavel_SuperCamera only while the animation plays, plus the settle frames after
		// it.
		_animComp = GetComponent<Animation>();
		_superCameraComp = GetComponent<Caltavel_SuperCamera>();

		_animIsPlaying = false;
	}
	
	void Update () 
	{
		if (!_animIsPlaying && _animComp.isPlaying)
		{
			_animIsPlaying = true;
			_superCameraComp.enable = true;
			_waitToStop = false;
		}
		else if (_animIsPlaying || _waitToStop)
		{
			if (!_waitToStop && !_animComp.isPlaying)
			{
				_animIsPlaying = false;
				_waitToStop = true;
				_prevRectSize = _superCameraComp.RectSize;
				_prevCamPos = _superCameraComp.CamPos;
			}
			else if (_waitToStop)
			{
				// The camera is disabled only after a frame in which both values match the
				// snapshot from the frame before. If the animation restarts meanwhile, the first
				// branch takes over again.
				if (_superCameraComp.RectSize != _prevRectSize || _superCameraComp.CamPos != _prevCamPos)
				{
					_prevRectSize = _superCameraComp.RectSize;
					_prevCamPos = _superCameraComp.CamPos;
				}
				else
				{
					_waitToStop = false;
					_superCameraComp.enable = false;
				}
			}
		}
	}

}
