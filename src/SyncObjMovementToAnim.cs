using UnityEngine;


public class SyncObjMovementToAnim : MonoBehaviour 
{
	public Transform objToMoveTr;
	public Animation syncAnimComp;
	public string syncAnimSuffix;

	bool _isRunning;
	bool _animIsPlaying;

	string _fullAnimClipName;

	Vector3 _startLPos;
	Vector3 _targetLPos;

	/// <summary>
	/// Arms the move. The motion begins when a clip whose name contains syncAnimSuffix starts
	/// playing.
	/// </summary>
	public void Run(Vector3 targetPos)
	{
		_targetLPos = targetPos;
		_isRunning = true;
	}

	string GetPlayingClipName()
	{
		foreach (AnimationState state in syncAnimComp)
		{
			if (syncAnimComp.IsPlaying(state.name))
				return state.name;
		}
		return string.Empty;
	}

	void Update () 
	{
		if (!_isRunning)
			return;
		
		if (!_animIsPlaying && syncAnimComp.isPlaying)
		{
			_fullAnimClipName = GetPlayingClipName();
			if (!string.IsNullOrEmpty(_fullAnimClipName))
			{
				if (_fullAnimClipName.Contains(syncAnimSuffix))
				{
					_animIsPlaying = true;

					// The start position is captured when the clip starts, not when Run is called.
					_startLPos = objToMoveTr.localPosition;
				}
			}
		}

		if (_animIsPlaying)
		{
			// The position follows the clip's normalizedTime, so the move matches the animation's
			// progress; once the clip has stopped (its time reset) it ends at the target.
			objToMoveTr.localPosition = Vector3.Lerp(_startLPos, _targetLPos, syncAnimComp.isPlaying ? syncAnimComp[_fullAnimClipName].normalizedTime : 1f);

			if (_animIsPlaying && !syncAnimComp.isPlaying)
			{
				_animIsPlaying = false;
				_isRunning = false;
			}
		}
	}
}
