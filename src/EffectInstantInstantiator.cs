/*
 * Spawns every prefab in the array for the LOD passed to Init, at this object's position with no
 * rotation. It then destroys itself within the same call, so the spawned effects live on as
 * separate objects.
 */
using UnityEngine;

public class EffectInstantInstantiator : MonoBehaviour
{
	public Transform[]			_lowLODEffects;
	public Transform[]			_mediumLODEffects;
	public Transform[]			_highLODEffects;
	private Effect.EFFECT_LOD	_effectLOD;
			
	public void		Init(Effect.EFFECT_LOD LOD)
	{
		_effectLOD = LOD;
					
		switch(_effectLOD)
		{
			case Effect.EFFECT_LOD.LOW:
				foreach(Transform effect in _lowLODEffects)
				{
					Instantiate(effect, transform.position, Quaternion.identity);
				}
				break;
						
			case Effect.EFFECT_LOD.MEDIUM:
				foreach(Transform effect in _mediumLODEffects)
				{
					Instantiate(effect, transform.position, Quaternion.identity);
				}
				break;
						
			case Effect.EFFECT_LOD.HIGH:
				foreach(Transform effect in _highLODEffects)
				{
					Instantiate(effect, transform.position, Quaternion.identity);
				}
				break;
		}
		
		Destroy(gameObject);
	}
}
