/*
 * Starts a coroutine at Start that, one frame later, emits a grey particle burst like the base
 * class. It then casts _numBits rays in random directions from this object and passes each hit
 * point to the required EffectTrackerBehaviour as an emission point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(EffectTrackerBehaviour))]
public class EffectExplosionBits : EffectExplosion
{
	private EffectTrackerBehaviour		_locationTracker;
	
	public int		_numBits;
	public float	_bitRange;
	
	public LayerMask		_cullingMask;
			
	void Start()
	{
		_locationTracker = GetComponent<EffectTrackerBehaviour>();

		StartCoroutine(DoExplosion());
	}
	
	IEnumerator DoExplosion()
	{
		// Everything below runs on the next frame rather than during Start.
		yield return null;
		
		int numToEmit = (int)Random.Range(GetComponent<ParticleEmitter>().minEmission, GetComponent<ParticleEmitter>().maxEmission);
				
		for(int i = 0; i < numToEmit; i++)
		{
			GetComponent<ParticleEmitter>().Emit(transform.position, GetShapedVelocity(),
				Random.Range(GetComponent<ParticleEmitter>().minSize, GetComponent<ParticleEmitter>().maxSize),
				Random.Range(GetComponent<ParticleEmitter>().minEnergy, GetComponent<ParticleEmitter>().maxEnergy),
				Color.grey,
				Random.Range(0.0f, 360.0f),
				Random.Range(25.0f, 350.0f));
		}
		
		RaycastHit raycastInfo;
		
		for(int i = 0; i < _numBits; i++)
		{
			// A miss adds nothing, so the tracker gets at most _numBits points; rays stop at
			// _bitRange and hit only layers in _cullingMask.
			if(Physics.Raycast(transform.position, GetBitDirection(), out raycastInfo, _bitRange, _cullingMask))
			{
				_locationTracker.AddEmissionPoint(raycastInfo.point);
			}
		}
	}
			
	public Vector3 GetBitDirection()
	{
		float radAngle = Random.Range(0.0f, 360.0f) * Mathf.Deg2Rad;
					
		if(_is3D)
		{
			float radAngle2 = Random.Range(0.0f, 360.0f) * Mathf.Deg2Rad;
			float cos = Mathf.Cos(radAngle);
							
			// This is the same unit direction as GetShapedVelocity but unscaled, because Raycast
			// takes its length from _bitRange.
			return new Vector3(cos * Mathf.Cos(radAngle2), cos * Mathf.Sin(radAngle2), Mathf.Sin(radAngle));
		}
		else
		{
			return new Vector3(Mathf.Cos(radAngle), 0.0f, Mathf.Sin(radAngle));
		}
	}
}
