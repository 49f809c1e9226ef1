/*
 * Drives a fired projectile from launch to impact. Init stores the LOD, plays activate and looping
 * ambient audio, and starts a per-frame coroutine that turns the object along its velocity. The
 * first collision on a layer in _cullingMask, or the timeout, ends that loop. It then strips any
 * light, collider and rigidbody, stops or releases the listed emitters and objects, spawns the
 * LOD's impact prefabs, and hands over to the impact-audio coroutine, which destroys the object.
 * Every audio and spawn step reads _effectLOD, so Init must run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectImpactInstantiator : MonoBehaviour
{
	public Transform[]			_lowLODEffects;
	public Transform[]			_mediumLODEffects;
	public Transform[]			_highLODEffects;
	/// <summary>
	/// This field is set only by Init; LOW, MEDIUM and HIGH select which of the three array sets
	/// below are used.
	/// </summary>
	private Effect.EFFECT_LOD	_effectLOD;
	
	public AudioClip[]			_lowQualityActivateSFX;
	public AudioClip[]			_mediumQualityActivateSFX;
	public AudioClip[]			_highQualityActivateSFX;
	public AudioClip[]			_lowQualityAmbientSFX;
	public AudioClip[]			_mediumQualityAmbientSFX;
	public AudioClip[]			_highQualityAmbientSFX;
	public AudioClip[]			_lowQualityImpactSFX;
	public AudioClip[]			_mediumQualityImpactSFX;
	public AudioClip[]			_highQualityImpactSFX;
	
	public AudioSource			_activateAudioSource;
	public AudioSource			_impactAudioSource;
	public AudioSource			_ambientAudioSource;
	
	public ParticleEmitter[]	_impactEmittersToShutdown;
	public ParticleEmitter[]	_exitEmittersToShutdown;
	public Transform[]			_exitObjectsToUnparent;
	public Transform[]			_exitObjectsToDestroy;
	
	public float				_timeOut;
	/// <summary>
	/// It is set once, on the first accepted collision or on timeout; it ends UpdateObject and
	/// turns later collisions into no-ops.
	/// </summary>
	private bool				_impacted;
	
	public LayerMask			_cullingMask;
	
	public void		Init(Effect.EFFECT_LOD LOD)
	{
		_effectLOD = LOD;
				
		if(_activateAudioSource != null)
		{
			// Activate and impact clips play once; the ambient source is set to loop later, in
			// PlayAmbientAudio.
			_activateAudioSource.playOnAwake = _activateAudioSource.loop = false;
		}
				
		if(_ambientAudioSource != null)
		{
			_ambientAudioSource.playOnAwake = false;
		}
				
		if(_impactAudioSource != null)
		{
			_impactAudioSource.playOnAwake = _impactAudioSource.loop = false;
		}
		
		PlayActivateAudio();
		PlayAmbientAudio();
		
		StartCoroutine(UpdateObject());
	}
			
	IEnumerator		UpdateObject()
	{
		float		birthTime = Time.time;
				
		while(!_impacted)
		{
			// Once more than _timeOut seconds pass without a hit, a null collision forces the
			// impact; with _timeOut 3, the projectile resolves on the first frame after 3 s.
			if(Time.time - birthTime > _timeOut)
			{
				OnCollisionEnter(null);
			}
					
			if(GetComponent<Rigidbody>() != null)
			{
				// Zero velocity is skipped because LookRotation needs a nonzero forward vector.
				if(GetComponent<Rigidbody>().velocity.sqrMagnitude > 0.0f)
				{
					transform.rotation = Quaternion.LookRotation(GetComponent<Rigidbody>().velocity);
				}
			}
			
			yield return null;
		}
	}
				
	void	OnCollisionEnter(Collision info)
	{
		// Null means a forced timeout; real collisions on layers outside _cullingMask are ignored,
		// and so is all after the first impact.
		if(_impacted || (info != null &&
			(_cullingMask.value & 1 << info.gameObject.layer) == 0))
		{
			return;
		}
		
		_impacted = true;
					
		if(GetComponent<Light>() != null)
		{
			Destroy(GetComponent<Light>());
		}
					
		if(GetComponent<Collider>() != null)
		{
			Destroy(GetComponent<Collider>());
		}
					
		if(GetComponent<Rigidbody>() != null)
		{
			Destroy(GetComponent<Rigidbody>());
		}
		
		// Exit emitters are unparented and stop emitting but keep their live particles, so the
		// trail survives when this object is destroyed.
		for(int i = 0; i < _exitEmittersToShutdown.Length; i++)
		{
			_exitEmittersToShutdown[i].transform.parent = null;
			_exitEmittersToShutdown[i].emit = false;
		}
		
		// Impact emitters stop and lose their particles at once.
		for(int i = 0; i < _impactEmittersToShutdown.Length; i++)
		{
			_impactEmittersToShutdown[i].emit = false;
			_impactEmittersToShutdown[i].ClearParticles();
		}
		
		// Unparented objects outlive this object; those in _exitObjectsToDestroy are destroyed
		// now.
		for(int i = 0; i < _exitObjectsToUnparent.Length; i++)
		{
			_exitObjectsToUnparent[i].transform.parent = null;
		}
		
		for(int i = 0; i < _exitObjectsToDestroy.Length; i++)
		{
			Destroy(_exitObjectsToDestroy[i].gameObject);
		}
					
		// Impact prefabs spawn at the current position with no rotation, so they do not take the
		// projectile's heading.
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
		
		// Destruction is left to PlayImpactAudio so the impact sound can finish on this object's
		// source.
		StartCoroutine(PlayImpactAudio());
	}
				
	void	StopActivateAudio()
	{
		if(_activateAudioSource != null && _activateAudioSource.isPlaying)
		{
			_activateAudioSource.Stop();
		}
	}
			
	void	PlayAmbientAudio()
	{
		if(_ambientAudioSource == null)
		{
			return;
		}

		// Looping is forced here because Init leaves the ambient source's loop setting alone.
		_ambientAudioSource.loop = true;
		
		switch(_effectLOD)
		{
			case Effect.EFFECT_LOD.LOW:
				if(_lowQualityAmbientSFX != null && _lowQualityAmbientSFX.Length > 0)
				{
					// Integer Random.Range excludes its upper bound, so any index from 0 to
					// Length-1 can be picked; a null or empty array keeps the clip already on the
					// source.
					_ambientAudioSource.clip = _lowQualityAmbientSFX[Random.Range(0, _lowQualityAmbientSFX.Length)];
				}
				break;
						
			case Effect.EFFECT_LOD.MEDIUM:
				if(_mediumQualityAmbientSFX != null && _mediumQualityAmbientSFX.Length > 0)
				{
					_ambientAudioSource.clip = _mediumQualityAmbientSFX[Random.Range(0, _mediumQualityAmbientSFX.Length)];
				}
				break;
						
			case Effect.EFFECT_LOD.HIGH:
				if(_highQualityAmbientSFX != null && _highQualityAmbientSFX.Length > 0)
				{
					_ambientAudioSource.clip = _highQualityAmbientSFX[Random.Range(0, _highQualityAmbientSFX.Length)];
				}
				break;
		}
		
		// This plays either the picked clip or one preassigned on the source; with neither, it
		// stays silent.
		if(_ambientAudioSource.clip != null)
		{
			_ambientAudioSource.Play();
		}
	}
			
	public void	StopAmbientAudio()
	{
		if(_ambientAudioSource != null && _ambientAudioSource.isPlaying)
		{
			_ambientAudioSource.Stop();
		}
	}
			
	void	PlayActivateAudio()
	{
		// The source is stopped first, so a repeat call restarts with a newly picked clip.
		if(_activateAudioSource != null)
		{
			_activateAudioSource.Stop();
		}
					
		AudioClip clip = null;
							
		switch(_effectLOD)
		{
			case Effect.EFFECT_LOD.LOW:
				if(_lowQualityActivateSFX != null && _lowQualityActivateSFX.Length > 0)
				{
					clip = _lowQualityActivateSFX[Random.Range(0, _lowQualityActivateSFX.Length)];
				}
				break;
						
			case Effect.EFFECT_LOD.MEDIUM:
				if(_mediumQualityActivateSFX != null && _mediumQualityActivateSFX.Length > 0)
				{
					clip = _mediumQualityActivateSFX[Random.Range(0, _mediumQualityActivateSFX.Length)];
				}
				break;
						
			case Effect.EFFECT_LOD.HIGH:
				if(_highQualityActivateSFX != null && _highQualityActivateSFX.Length > 0)
				{
					clip = _highQualityActivateSFX[Random.Range(0, _highQualityActivateSFX.Length)];
				}
				break;
		}
		
		if(clip != null)
		{
			_activateAudioSource.clip = clip;
			_activateAudioSource.Play();
		}
	}
			
	IEnumerator		PlayImpactAudio()
	{
		StopActivateAudio();
		StopAmbientAudio();

		// Without an impact source there is nothing to wait for, so the object is destroyed at
		// once.
		if(_impactAudioSource == null)
		{
			Destroy(gameObject);
			yield break;
		}
					
		switch(_effectLOD)
		{
			case Effect.EFFECT_LOD.LOW:
				if(_lowQualityImpactSFX != null && _lowQualityImpactSFX.Length > 0)
				{
					_impactAudioSource.clip = _lowQualityImpactSFX[Random.Range(0, _lowQualityImpactSFX.Length)];
				}
				break;
						
			case Effect.EFFECT_LOD.MEDIUM:
				if(_mediumQualityImpactSFX != null && _mediumQualityImpactSFX.Length > 0)
				{
					_impactAudioSource.clip = _mediumQualityImpactSFX[Random.Range(0, _mediumQualityImpactSFX.Length)];
				}
				break;
						
			case Effect.EFFECT_LOD.HIGH:
				if(_highQualityImpactSFX != null && _highQualityImpactSFX.Length > 0)
				{
					_impactAudioSource.clip = _highQualityImpactSFX[Random.Range(0, _highQualityImpactSFX.Length)];
				}
				break;
		}
		
		if(_impactAudioSource.clip != null)
		{
			_impactAudioSource.Play();
			// Waiting the clip's length keeps the object, and so its AudioSource, alive until the
			// sound ends; destroying it earlier would cut the sound off.
			yield return new WaitForSeconds(_impactAudioSource.clip.length);
			Destroy(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
