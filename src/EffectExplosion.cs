/*
 * Emits one burst of grey particles from this object's ParticleEmitter at Start, each with a
 * random direction scaled by Effect.GetShapedValue. It then lets the ParticleAnimator remove the
 * object once the particles are gone. With _is3D off, every direction stays in the XZ plane.
 */
using UnityEngine;

public class EffectExplosion : MonoBehaviour
{
	public float _velocityRange;
	public float _exclusionPercent;
	public bool _is3D; // 3D or 2D
		
	void Start()
	{
		DoExplosion();
	}
				
	void DoExplosion()
	{
		// The float roll is cast to int, which drops the fraction, so a roll of 12.7 emits 12
		// particles.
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
						
		// Autodestruct removes the GameObject once it has no particles left, so no other cleanup
		// is needed here.
		GetComponent<ParticleEmitter>().GetComponent<ParticleAnimator>().autodestruct = true;
	}
				
	public Vector3 GetShapedVelocity()
	{
		float radAngle = Random.Range(0.0f, 360.0f) * Mathf.Deg2Rad;
					
		if(_is3D)
		{
			float radAngle2 = Random.Range(0.0f, 360.0f) * Mathf.Deg2Rad;
			float cos = Mathf.Cos(radAngle);
							
			// The two angles build a unit vector (cos a·cos b, cos a·sin b, sin a); for a = 90° it
			// is (0, 0, 1) whatever b is.
			return new Vector3(cos * Mathf.Cos(radAngle2), cos * Mathf.Sin(radAngle2), Mathf.Sin(radAngle)) *
				Effect.GetShapedValue(_velocityRange, _exclusionPercent);
		}
		else
		{
			return new Vector3(Mathf.Cos(radAngle), 0.0f, Mathf.Sin(radAngle)) *
				Effect.GetShapedValue(_velocityRange, _exclusionPercent);
		}
	}
}
