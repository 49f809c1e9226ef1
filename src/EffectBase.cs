using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of the emitter-driven effects: spawns the emitter prefabs of its LOD as children, follows
/// LOD changes, and plays the activation sound and then the ambient loop.
/// </summary>
public abstract class EffectBase : MonoBehaviour
{
	public ParticleEmitter[]		_lowLODEmitters;
	public ParticleEmitter[]		_mediumLODEmitters;
	public ParticleEmitter[]		_highLODEmitters;

	public AudioClip[]				_lowQualityActivateSFX;
	public AudioClip[]				_mediumQualityActivateSFX;
	public AudioClip[]				_highQualityActivateSFX;
	public AudioClip[]				_lowQualityAmbientSFX;
	public AudioClip[]				_mediumQualityAmbientSFX;
	public AudioClip[]				_highQualityAmbientSFX;

	public AudioSource				_activationAudioSource;
	public AudioSource				_ambientAudioSource;
	public float					_activateToAmbientDelay;

	public Effect.EFFECT_LOD		_effectLODSetting = Effect.EFFECT_LOD.HIGH;
	public bool						_active;

	protected List<ParticleEmitter>	_currentEmitters = new List<ParticleEmitter>();
	private bool					_lodInterest;

	/// <summary>
	/// A LOD change sets the effect up again; the registration is removed when disabled and made
	/// again when enabled.
	/// </summary>
	protected void	RegisterLODInterest()
	{
		EventManager.Instance.RegisterCallback(EventManager.EventID.LOD_SETTING_CHANGED, HandleLODChange);
		_lodInterest = true;
	}

	void	OnEnable()
	{
		if(_lodInterest && EventManager.Instance != null)
		{
			RegisterLODInterest();
		}
	}

	void	HandleLODChange(EventManager.EventID eventID)
	{
		if(eventID == EventManager.EventID.LOD_SETTING_CHANGED)
		{
			Init();
		}
	}

	void	OnDisable()
	{
		// Its coroutines stop with it, so an effect enabled again starts afresh.
		_active = false;
		if(Application.isPlaying && EventManager.Instance != null)
		{
			EventManager.Instance.UnregisterCallback(EventManager.EventID.LOD_SETTING_CHANGED, HandleLODChange);
		}
	}

	/// <summary>
	/// The activation sound plays once; the ambient sound loops.
	/// </summary>
	protected void	SetupAudioSources()
	{
		if(_activationAudioSource != null)
		{
			_activationAudioSource.playOnAwake = _activationAudioSource.loop = false;
		}

		if(_ambientAudioSource != null)
		{
			_ambientAudioSource.playOnAwake = false;
			_ambientAudioSource.loop = true;
		}
	}

	protected abstract void	Init();

	/// <summary>
	/// Replaces the previous emitters with this LOD's emitter prefabs, as children of the effect.
	/// </summary>
	protected void	SpawnEffectEmitters()
	{
		foreach(ParticleEmitter emitter in _currentEmitters)
		{
			if(emitter != null)
			{
				Destroy(emitter.gameObject);
			}
		}
		_currentEmitters.Clear();

		ParticleEmitter[] prefabs = PickForLOD(_lowLODEmitters, _mediumLODEmitters, _highLODEmitters);

		if(prefabs == null)
		{
			return;
		}

		foreach(ParticleEmitter prefab in prefabs)
		{
			ParticleEmitter emitter = (ParticleEmitter)Instantiate(prefab, transform.position, transform.rotation);
			emitter.transform.parent = transform;
			_currentEmitters.Add(emitter);
		}
	}

	T[]		PickForLOD<T>(T[] low, T[] medium, T[] high)
	{
		switch(_effectLODSetting)
		{
			case Effect.EFFECT_LOD.LOW:
				return low;
			case Effect.EFFECT_LOD.MEDIUM:
				return medium;
			default:
				return high;
		}
	}

	protected void	StartAudioEffects()
	{
		StartCoroutine(ActionAudio());
	}

	/// <summary>
	/// The activation sound, then the ambient loop once the delay has passed.
	/// </summary>
	protected virtual IEnumerator	ActionAudio()
	{
		StartActivateAudio();

		yield return new WaitForSeconds(_activateToAmbientDelay);

		StartAmbientAudio();
	}

	public void		StartActivateAudio()
	{
		PlayClip(_activationAudioSource, _lowQualityActivateSFX, _mediumQualityActivateSFX, _highQualityActivateSFX);
	}

	public void		StartAmbientAudio()
	{
		PlayClip(_ambientAudioSource, _lowQualityAmbientSFX, _mediumQualityAmbientSFX, _highQualityAmbientSFX);
	}

	/// <summary>
	/// Plays a random clip of this LOD's, when there is a source and a clip.
	/// </summary>
	void	PlayClip(AudioSource source, AudioClip[] low, AudioClip[] medium, AudioClip[] high)
	{
		AudioClip[] clips = PickForLOD(low, medium, high);

		if(source == null || clips == null || clips.Length == 0)
		{
			return;
		}

		source.clip = clips[Random.Range(0, clips.Length)];
		source.Play();
	}

	/// <summary>
	/// Stops the ambient loop, and the activation sound too when stopActivateAudio is set.
	/// </summary>
	public void		StopAmbientAudio(bool stopActivateAudio)
	{
		if(_ambientAudioSource != null && _ambientAudioSource.isPlaying)
		{
			_ambientAudioSource.Stop();
		}

		if(stopActivateAudio && _activationAudioSource != null && _activationAudioSource.isPlaying)
		{
			_activationAudioSource.Stop();
		}
	}
}
