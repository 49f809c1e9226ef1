/*
 * Runs a continuous directional particle stream. Start registers for LOD changes, sets up audio
 * and calls Init, which spawns the LOD's emitters, records per-emitter emission data, and picks
 * that LOD's wave flags and position offsets. StartEffect aims the object and starts a coroutine.
 * While _active, each frame it eases toward _effectDirection and emits from each emitter with a
 * random forward speed, an optional sideways wave and a random positional spread. StopEffect
 * clears _active, which ends the loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectProjectedBehaviour : EffectBase
{
	public bool[]		_useWaveLowLOD;
	public bool[]		_useWaveMediumLOD;
	public bool[]		_useWaveHighLOD;
	/// <summary>
	/// This is indexed by emitter position in _effectInfos, so it needs at least as many entries as
	/// there are emitters.
	/// </summary>
	private bool[]		_useWave;
			
	public Vector2[]	_posOffsetsLowLOD;
	public Vector2[]	_posOffsetsMediumLOD;
	public Vector2[]	_posOffsetsHighLOD;
	private Vector2[]	_posOffsets;
			
	private List<Effect.Info>		_effectInfos;
	public float	_projectionForce;
	public float	_projectionForceNoise;
			
	private	Effect.EffectWave	_effectWave;
			
	public Vector3	_effectDirection;
	
	void	Start()
	{
		RegisterLODInterest();
		SetupAudioSources();
		Init();
	}
			
	protected override void	Init()
	{
		if(EffectManager.Instance != null)
		{
			_effectLODSetting = EffectManager.Instance._globalEffectLOD;
		}
					
		_effectDirection = transform.forward;
					
		SpawnEffectEmitters();
		SetupEmitterValues();
					
		switch(_effectLODSetting)
		{
			case Effect.EFFECT_LOD.LOW:
				_useWave = _useWaveLowLOD;
				_posOffsets = _posOffsetsLowLOD;
				break;
			case Effect.EFFECT_LOD.MEDIUM:
				_useWave = _useWaveMediumLOD;
				_posOffsets = _posOffsetsMediumLOD;
				break;
			case Effect.EFFECT_LOD.HIGH:
				_useWave = _useWaveHighLOD;
				_posOffsets = _posOffsetsHighLOD;
				break;
		}
	}
						
	void	SetupEmitterValues()
	{
		_effectInfos = new List<Effect.Info>();
						
		foreach(ParticleEmitter emitter in _currentEmitters)
		{
			_effectInfos.Add(new Effect.Info(emitter.minEmission, emitter.maxEmission, emitter, Color.grey));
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
				
		StopAmbientAudio(false);
		StartAudioEffects();
	}
			
	public void	StopEffect()
	{
		StopAmbientAudio(true);
		_active = false;
	}
			
	protected override IEnumerator	ActionAudio()
	{
		if(_activationAudioSource != null)
		{
			StartActivateAudio();
		}
				
		// Ambient audio starts only if the effect is still active after the delay, so a quick
		// StopEffect skips it.
		yield return new WaitForSeconds(_activateToAmbientDelay);
				
		if(!_active)
		{
			yield break;
		}
				
		if(_ambientAudioSource != null)
		{
			StartAmbientAudio();
		}
	}
			
	IEnumerator		ActionEffect()
	{
		_active = true;
				
		transform.rotation = Quaternion.LookRotation(_effectDirection, Vector3.up);
				
		_effectWave = new Effect.EffectWave(-1.0f, 1.0f, 25.0f);
						
		while(_active)
		{
			// A Lerp factor of 0.1 closes a tenth of the remaining angle each frame, so direction
			// changes ease in.
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(_effectDirection, Vector3.up), 0.1f);
					
			for(int i = 0; i < _effectInfos.Count; i++)
			{
				float numToEmitThisFrame = _effectInfos[i]._numToEmitThisFrame;
							
				// Whole particles are emitted while the count exceeds 1, and the rest is stored:
				// 3.4 emits three and leaves 0.4, while exactly 2.0 emits one and leaves 1.0.
				while(numToEmitThisFrame > 1.0f)
				{
					numToEmitThisFrame--;
									
					// The wave value adds velocity along transform.right only for emitters flagged
					// in _useWave.
					_effectInfos[i]._emitter.Emit(GetPositionOffset(i),
						transform.forward * GetEmitterVelocityMod() + (_useWave[i] ? transform.right * _effectWave._waveValue : Vector3.zero),
							_effectInfos[i]._size, _effectInfos[i]._energy, _effectInfos[i]._color, Random.Range(0.0f, 360.0f), Random.Range(5.0f, 25.0f));
				}
							
				_effectInfos[i]._carryOver = numToEmitThisFrame;
			}

			_effectWave.GetNextOscillation();
						
			yield return null;
		}
		
		StopEffect();
	}
			
	Vector3		GetPositionOffset(int index)
	{
		// Emitters with no offset entry emit from the exact centre.
		if(index >= _posOffsets.Length)
		{
			return transform.position;
		}
		
		return transform.position + transform.right * Random.Range(-_posOffsets[index].x, _posOffsets[index].x) +
			transform.up * Random.Range(-_posOffsets[index].y, _posOffsets[index].y);
	}
			
	float	GetEmitterVelocityMod()
	{
		return Random.Range(_projectionForce, _projectionForce + _projectionForceNoise);
	}
}
