using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Emits its emitters at a list of points, each with its own remaining lifetime, until the list is
/// empty.
/// </summary>
public class EffectTrackerBehaviour : EffectBase
{
    /// <summary>
    /// The emitters we'll spawn as mesh particle emitters for this effect; empty until Start
    /// </summary>
    private List<Effect.Info> _effectInfos = new List<Effect.Info>();
   
    /// <summary>
    /// The duration in which the emitters are active at each emisison point
    /// </summary>
    public float _emissionDuration;

    /// <summary>
    /// A list of positions and the lifetimes of those positions for the base MeshEmitters
    /// </summary>
    List<KeyValuePair<Vector3, float>> _emitterPositions = new List<KeyValuePair<Vector3, float>>();

    /// <summary>
    /// Should the emitters stay active until effect is stopped manually
    /// </summary>
    public bool _timeless;

    /// <summary>
    /// Add random amount to emission duration time
    /// </summary>
    public float _emissionNoise;

    /// <summary>
    /// How long the effect should remain active
    /// </summary>
    public float _timeOut = -1;

    /// <summary>
    /// Should the effect destroy itself when the effec tis completed
    /// </summary>
    [SerializeField]
    public bool _destroyWhenFinsihed;

    /// <summary>
    /// Same order as the other effects: LOD interest, audio, then emitter setup.
    /// </summary>
    private void Start()
    {
        RegisterLODInterest();
        SetupAudioSources();
        Init();
    }

    /// <summary>
    /// Base Init sets up the emitter as well as any subclass that overrides the Init function
    /// </summary>
    protected override void Init()
    {
        // Without an EffectManager the LOD keeps its prior value.
        if (EffectManager.Instance != null)
        {
            _effectLODSetting = EffectManager.Instance._globalEffectLOD;
        }
		SpawnEffectEmitters();
        SetupEmitterValues();
        // A timeout of zero or below, the -1 default included, disables the self-destruct check.
        if(_timeOut > 0)
        {
            StartCoroutine(CheckForTimeout());
        }
	}

    /// <summary>
    /// Calculate the values of the particle emitters that are spawned
    /// </summary>
    void SetupEmitterValues()
    {
        _effectInfos = new List<Effect.Info>();
        foreach (var emitter in _currentEmitters)
        {
            // Velocity span is local plus world velocity, widened by the random velocity on each
            // axis in both directions.
            Vector3 minVelocity = emitter.localVelocity + emitter.worldVelocity + new Vector3(-emitter.rndVelocity.x, -emitter.rndVelocity.y, -emitter.rndVelocity.z);
            Vector3 maxVelocity = emitter.localVelocity + emitter.worldVelocity + new Vector3(emitter.rndVelocity.x, emitter.rndVelocity.y, emitter.rndVelocity.z);

            _effectInfos.Add( new Effect.Info(emitter.minEmission, emitter.maxEmission,emitter, minVelocity, maxVelocity) );
        }
    }

    /// <summary>
    /// Add a positin for the Effect to emit emitters from
    /// </summary>
    /// <param name="position"></param>
    public void AddEmissionPoint(Vector3 position)
    {
        //Get a random lifetime as defined by the _emissionDuration plus the potential _emissionNoise
        AddEmissionPoint(position, Random.Range(_emissionDuration, _emissionDuration + _emissionNoise));
    }

    /// <summary>
    /// Add a position for the Effect to emit mesh emitters from
    /// </summary>
    public void AddEmissionPoint(Vector3 position, float lifeTime)
    {
        
        // Points may repeat; each copy emits on its own until its lifetime runs out.
        _emitterPositions.Add(new KeyValuePair<Vector3, float>(position, lifeTime));


        //This is our emissions iteration.  Start effect if it was just added
        if (!_active)
        {
            // Only the first point after an idle spell starts the coroutine; later ones join the
            // running loop's list.
            StartCoroutine(ActionEffect());
        }
	}

   /// <summary>
   /// Destroys the effect if it has not become active before the timeout has elapsed
   /// </summary>
    IEnumerator CheckForTimeout()
    {
        // Counts only frames spent inactive; once ActionEffect sets _active the loop exits and
        // nothing is destroyed.
        float currentTime = 0;
        
        while(!_active)
        {
            currentTime += Time.deltaTime;
            yield return null;

            //End our effect
            if(currentTime >= _timeOut)
            {
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Continually emit the fire emitters at the emission positions then when the effect is ended we'll adjust the 
    /// decay rate of the flame so that it dies and turn off the original fire emitter from emitting more emitters.
    /// </summary>
    IEnumerator ActionEffect()
    {
        // Set before the first yield so CheckForTimeout and later AddEmissionPoint calls see it
        // right away.
        _active = true;
        
        StartAudioEffects();
        
        // With _timeless set, points are never culled, so this loop and the sound run until the
        // list is otherwise emptied.
        while(_emitterPositions.Count > 0)
        {
            //Go over all emitters we need to emit
            for (int emitterIter = 0; emitterIter < _emitterPositions.Count; emitterIter++)
            {
                //Go over all of the emitter iterations we have (mesh emitter is the first, smoke emitter the next, etc..)
                for (int effectIter = 0; effectIter < _effectInfos.Count; effectIter++)
                {
                    //Keep track of the number of emissions we have
                    float toEmit = _effectInfos[effectIter]._numToEmitThisFrame;

                    // Same fractional scheme as the rain: whole emissions now, remainder to
                    // carry-over.
                    while(toEmit > 1)
                    {
                        toEmit--;
                        _effectInfos[effectIter]._emitter.Emit(_emitterPositions[emitterIter].Key, 
                            _effectInfos[effectIter]._velocity, 
                            _effectInfos[effectIter]._size, 
                            _effectInfos[effectIter]._energy, 
                            _effectInfos[effectIter]._color, 
                            Random.Range(0.0f, 360.0f), 
                            Random.Range(5.0f, 25.0f));
                    }

                    // The carry-over is written per emitter, not per point, so every point reads
                    // the same count.
                    _effectInfos[effectIter]._carryOver = toEmit;
                }
            }

            // Yielding before the cull makes a point added this frame emit at least once.
            yield return null;
           
            //If this effect stops on it's own we have to continue checking until all emission points are complete
            if(!_timeless)
            {
                CullEmitterPositions();
            }
        }

        _active = false;
        StopAmbientAudio(true);
       
        if(_destroyWhenFinsihed)
        {
            // Every ParticleAnimator below this object, its own included; the rest goes with it.
            var particleControllers = transform.GetComponentsInChildren<ParticleAnimator>();

            // Runs backwards while unparenting so the children are cut loose from this object
            // before it is destroyed.
            for(var i = particleControllers.Length - 1; i >= 0; i--)
            {
                // Autodestruct lets the detached particles finish and clean themselves up after
                // the owner is gone.
                particleControllers[i].autodestruct = true;
                particleControllers[i].transform.parent = null;
            }

            Destroy(gameObject);
        }
	}

    /// <summary>
    /// Go through all emitter positions and decrement their life times.  Destroy those that are expired.
    /// </summary>
    void CullEmitterPositions()
    {
        // Runs backwards so RemoveAt does not shift entries not yet visited.
        for (int emitterIter = _emitterPositions.Count - 1; emitterIter >= 0; emitterIter--)
        {
            //Keep track of all values from the iter position
            KeyValuePair<Vector3, float> keyVal = _emitterPositions[emitterIter];
            Vector3 position = keyVal.Key;
            float lifeTime = keyVal.Value;

            //Decrement the life time
            lifeTime -= Time.deltaTime;

            //If we exceeded our lifetime remove the position
            if (lifeTime <= 0.0f)
            {
                // A lifetime reaching exactly zero also counts as expired.
                _emitterPositions.RemoveAt(emitterIter);
            }
            else
            {
                //Update the life of our position
                _emitterPositions[emitterIter] = new KeyValuePair<Vector3, float>(position, lifeTime);
            }
        }
    }
}
