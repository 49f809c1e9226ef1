/*
 * Charges and fires projectiles. StartEffect starts a coroutine that raises the launch speed from
 * _projectionForceMin by _projectionForceIncrements per second, capped at _projectionForceMax.
 * Reaching the cap fires at once; StopEffect ends the charge, and the coroutine fires at the
 * current speed on its next frame. Firing clones each EffectImpactInstantiator prefab for the
 * current LOD, which is read from EffectManager on enable and updated on LOD_SETTING_CHANGED.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectProjectileBehaviour : MonoBehaviour
{
	public float							_projectionForceMin;
	public float							_projectionForceMax;
	public float							_projectionForceIncrements;
	private float							_projectionForceCurrent;
			
	public EffectImpactInstantiator[]		_projectileLowLOD;
	public EffectImpactInstantiator[]		_projectileMediumLOD;
	public EffectImpactInstantiator[]		_projectileHighLOD;
			
	public bool					_active;
			
	public Vector3				_effectDirection;
	/// <summary>
	/// It stays HIGH when no EffectManager exists at Init.
	/// </summary>
	public Effect.EFFECT_LOD	_effectLODSetting = Effect.EFFECT_LOD.HIGH;
	
	void	OnEnable()
	{
		// Made on each enable; OnDisable removes it, but only while playing.
		EventManager.Instance.RegisterCallback(EventManager.EventID.LOD_SETTING_CHANGED, HandleLODChange);
		Init();
	}

	void	Init()
	{
		if(EffectManager.Instance != null)
		{
			_effectLODSetting = EffectManager.Instance._globalEffectLOD;
		}
					
		_effectDirection = transform.forward;
	}

	void	HandleLODChange(EventManager.EventID eventID)
	{
		if(eventID == EventManager.EventID.LOD_SETTING_CHANGED)
		{
			_effectLODSetting = EffectManager.Instance._globalEffectLOD;
		}
	}
			
	public void	StartEffect()
	{
		StartEffect(transform.forward);
	}
			
	public void	StartEffect(Vector3 direction)
	{
		_effectDirection = direction;
		StartCoroutine(ActionEffect());
	}
			
	public void	StopEffect()
	{
		_active = false;
	}

	IEnumerator		ActionEffect()
	{
		_active = true;
					
		_projectionForceCurrent = _projectionForceMin;
					
		transform.rotation = Quaternion.LookRotation(_effectDirection, Vector3.up);
					
		while(_active)
		{
			// The aim eases toward _effectDirection by half the remaining angle per frame, but
			// only while InputManager's hit info has a collider.
			if(InputManager.s_hitInfo.collider != null)
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(_effectDirection, Vector3.up), 0.5f);
			}
						
			// For example, with min 5, max 20 and increments 10, a 0.05 s frame gives 5.5, and the
			// speed reaches 20 after 1.5 s and fires then.
			_projectionForceCurrent = Mathf.Clamp(_projectionForceCurrent += _projectionForceIncrements * Time.deltaTime, _projectionForceMin, _projectionForceMax); 
						
			if(_projectionForceCurrent >= _projectionForceMax)
			{
				_active = false;
				FireProjectile(_projectionForceCurrent);
				yield break;
			}
						
			yield return null;
		}
					
		// This is reached only after _active was cleared from outside, and it fires with whatever
		// speed was charged.
		FireProjectile(_projectionForceCurrent);
	}
			
	void	FireProjectile(float projectileForce)
	{
		switch(_effectLODSetting)
		{
			case Effect.EFFECT_LOD.LOW:
				for(int i = 0; i < _projectileLowLOD.Length; i++)
				{
					EffectImpactInstantiator projectile = (EffectImpactInstantiator)Instantiate(_projectileLowLOD[i],
						transform.position, transform.rotation);
					// VelocityChange ignores mass, so the charged value becomes the projectile's
					// launch speed, in units per second, along this object's forward.
					projectile.GetComponent<Rigidbody>().AddForce(transform.forward * projectileForce, ForceMode.VelocityChange);
					// Init then gives the projectile this LOD and starts its audio and impact
					// timeout.
					projectile.Init(_effectLODSetting);
				}
				break;
			case Effect.EFFECT_LOD.MEDIUM:
				for(int i = 0; i < _projectileMediumLOD.Length; i++)
				{
					EffectImpactInstantiator projectile = (EffectImpactInstantiator)Instantiate(_projectileMediumLOD[i],
						transform.position, transform.rotation);
					projectile.GetComponent<Rigidbody>().AddForce(transform.forward * projectileForce, ForceMode.VelocityChange);
					projectile.Init(_effectLODSetting);
				}
				break;
			case Effect.EFFECT_LOD.HIGH:
				for(int i = 0; i < _projectileHighLOD.Length; i++)
				{
					EffectImpactInstantiator projectile = (EffectImpactInstantiator)Instantiate(_projectileHighLOD[i],
						transform.position, transform.rotation);
					projectile.GetComponent<Rigidbody>().AddForce(transform.forward * projectileForce, ForceMode.VelocityChange);
					projectile.Init(_effectLODSetting);
				}
				break;
		}
	}
	
	void	OnDisable()
	{
		if(Application.isPlaying)
		{
			EventManager.Instance.UnregisterCallback(EventManager.EventID.LOD_SETTING_CHANGED, HandleLODChange);
		}
	}
			
	float	GetProjectileVelocityMod()
	{
		return Random.Range(_projectionForceMin, _projectionForceMin + _projectionForceIncrements);     
	}
}
