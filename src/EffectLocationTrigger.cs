/*
 * Reports where this object collides to a parent EffectTrackerBehaviour as an emission point, with
 * an optional duration. By default it destroys itself on the first collision it accepts.
 */
using UnityEngine;

public class EffectLocationTrigger : MonoBehaviour
{
	private EffectTrackerBehaviour	_parentTracker;

	public float					_trackDuration;
	public LayerMask				_cullingMask;

	public bool						_destroySelfOnCollision = true;

	public void		Init(EffectTrackerBehaviour parentTracker)
	{
		// -1 marks no duration, so collisions use the tracker's one-argument AddEmissionPoint.
		Init(parentTracker, -1.0f);
	}

	public void		Init(EffectTrackerBehaviour parentTracker, float trackDuration)
	{
		_parentTracker = parentTracker;
		_trackDuration = trackDuration;
	}
			
	void	OnCollisionEnter(Collision info)
	{
		if(info != null &&
			(_cullingMask.value & 1 << info.gameObject.layer) == 0)
		{
			return;
		}
		
		if(_parentTracker != null)
		{
			// Only a positive duration is passed on; otherwise the tracker picks its own.
			if(_trackDuration <= 0.0f)
			{
				_parentTracker.AddEmissionPoint(info.contacts[0].point);
			}
			else
			{
				_parentTracker.AddEmissionPoint(info.contacts[0].point, _trackDuration);
			}
		}

		if(_destroySelfOnCollision)
		{
			Destroy(gameObject);
		}
	}
}
