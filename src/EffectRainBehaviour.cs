using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EffectRainBehaviour : EffectBase
{
    
    /// <summary>
    /// Different effect impact objects depending on the LOD
    /// </summary>
    [Tooltip("The effect impact object to use when low LOD is in effect")]
    public EffectImpactInstantiator _projectileObjectLowLOD;
    
    [Tooltip("The effect impact object to use when medium LOD is in effect")]
    public EffectImpactInstantiator _projectileObjectMediumLOD;
    
    [Tooltip("The effect impact object to use when high LOD is in effect")]
    public EffectImpactInstantiator _projectileObjectHighLOD;
    
    private List<Effect.Info> _effectInfos;

    /// <summary>
    /// An array of effects that creates an effects when raycast impacts the ground
    /// </summary>
    [Tooltip("Array of effects that go off with each ground impact")]
    public EffectInstantInstantiator[] _impactEffectEmitters;

    /// <summary>
    /// This is the radius of the circular plane that is used to determine how large the effect
    /// should happen on the ground.
    /// </summary>
    [Tooltip("This is the radius of the ground plane that the rain effect occurs on")]
    public float _effectArea;

    /// <summary>
    /// How long to run the entire effect
    /// </summary>
    [Tooltip("Total duration of the effect")]
    public float _effectDuration;

    /// <summary>
    /// How high in the air do we start the rain effect
    /// </summary>
    [Tooltip("This is the height above the creature that the effect operates")]
    public float _effectStartHeight;

    /// <summary>
    /// How many rain lines do we create per frame
    /// </summary>
    [Tooltip("How many rain lines do we create per frame")]
    public float _numRainStreaks;

    /// <summary>
    /// How useful should each rain line be?
    /// </summary>
    [Tooltip("The amount of energy of each rain line")]
    public float _energy;

    /// <summary>
    /// The time between impact effects that use the ImpactEffectEmitter
    /// </summary>
    [Tooltip("The frequency of the impact effect when the raycast impacts the ground")]
    public float _impactEffectFrequency;

    /// <summary>
    /// This is the time that lags from when the effect starts to when we begin checking the impact of the rain
    /// </summary>
    [Tooltip("The delay of the impact effect.  Allows the rain lines to flow downward before impact")]
    public float _impactEffectDelay;

    /// <summary>
    /// This height alters the position of the impact effect to make it look more realistic
    /// </summary>
    [Tooltip("Offset of the height of the impact effect")]
    public float _impactEffectHeightOffset;

    /// <summary>
    /// This is the amount of time that elapses before a projectile is emitted
    /// </summary>
    [Tooltip("The frequency of the projectiles that create an impact effect when the fall to the ground")]
    public float _projectileFrequency;

    /// <summary>
    /// A random amount to add to _projectileFrequency for noise
    /// </summary>
    [Tooltip("A random amount in which to modify the frequence of the projectiles")]
    public float _projectileFrequencyNoise;

    /// <summary>
    /// We use this vector to determine the direction of the streak based on the window size
    /// </summary>
    [Tooltip("The direction to support the rain lines")]
    public Vector3 _velocity;

    /// <summary>
    /// The raycast used for the impact effect
    /// </summary>
    private RaycastHit _hitInfo;

    //Keep track of the center of our effect
    private Vector3 _position;

    //Counts the rains started; only the latest one stops the effect when it ends
    private int _lastRain;

    /// <summary>
    /// The time that lapses before the rain visuals begin to play
    /// </summary>
    [Tooltip("Adds a delay between the audio effects and the visual effect")]
    public float _visualsDelay;

    /// <summary>
    /// Layer culling mask
    /// </summary>
    [Tooltip("Layer culling mask")]
    public LayerMask _cullingMask;

    /// <summary>
    /// LOD registration and audio setup come before Init so the first emitter spawn already sees
    /// them.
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
        // Without an EffectManager in the scene the LOD keeps whatever value it already had.
        if (EffectManager.Instance != null)
        {
            _effectLODSetting = EffectManager.Instance._globalEffectLOD;
        }
        // Default center; StartEffect(position) overwrites it before the rain coroutine reads it.
        _position = transform.position;
        SpawnEffectEmitters();
        SetupEmitterValues();
	}

    /// <summary>
    /// Calculate the values of the particle emitters that are spawned
    /// </summary>
    private void SetupEmitterValues()
    {
        // One Info per spawned emitter, rebuilt on every Init so the list matches the current
        // emitters.
        _effectInfos = new List<Effect.Info>();
        foreach (var emitter in _currentEmitters)
        {
            // Min and max are pinned equal so every streak gets the same energy and emission
            // count.
            emitter.maxEnergy = emitter.minEnergy = _energy;
            emitter.maxEmission = emitter.minEmission = _numRainStreaks;
            emitter.localVelocity = _velocity;
            _effectInfos.Add(new Effect.Info
                (_numRainStreaks, _numRainStreaks, emitter, _velocity, _velocity, Color.grey));
        }
    }

    /// <summary>
    /// Start the rain effect!
    /// </summary>
    public void StartEffect()
    {
        StartEffect(transform.position);
    }


    /// <summary>
    /// Start the rain effect!
    /// </summary>
    public void StartEffect(Vector3 position)
    {
        //Set our centralized position or fire ball so emitters stay centered where we want them
        _position = position;

        // Each call starts its own coroutine; calling again while one runs gives two overlapping
        // rains, and StopEffect ends them all.
        StartCoroutine(ActionEffect());
        StartAudioEffects();
    }

    /// <summary>
    /// End the effect immediately
    /// </summary>
    public void StopEffect()
    {
        _active = false;
        StopAmbientAudio(true);
    }

    /// <summary>
    /// Simulate the falling rain
    /// </summary>
    private IEnumerator ActionEffect()
    {
        _active = true;
        int rain = ++_lastRain;

        //Hold the position where we start the effect so that we know where to emit our emitters;
        Vector3 dropPos = _position;

        //Move up the height
        dropPos.y += _effectStartHeight;

        // The whole loop runs for _effectDuration + _impactEffectDelay, so impacts keep landing
        // after streaks stop; e.g. 5 s duration and 1 s delay give 6 s of impacts and 5 s of
        // streaks. StopEffect ends it at once.
        float startTime                 = Time.time;
        float startFrequencyTime        = Time.time;
        // Impact checks start _impactEffectDelay seconds after this point, but the visuals delay
        // below is not added to it.
        float startImpactEffectCheck    = Time.time + _impactEffectDelay;

        //Used to keep track of when the projectiles should be spawned
        float projectileTimeCurrent     = 0;

        // Fractional emit count; whole parts are emitted now and the remainder is written back as
        // carry-over.
        float toEmit                    = 0;

        //Decide when to spawn a random projectile
        float thisProjectileFreq = Random.Range(_projectileFrequency, _projectileFrequency + _projectileFrequencyNoise);

        //Delay the visuals from playing
        yield return new WaitForSeconds(_visualsDelay);

        //Player FX for remaining time
        while (_active && Time.time - startTime < _effectDuration + _impactEffectDelay)
        {
            //Have to separate by different emitter type for culling
            if (Time.time - startTime < _effectDuration)
            {
                // All streaks of a frame share one random point on the disc, picked once per
                // frame.
                Vector3 emitPos = new Vector3(dropPos.x, dropPos.y, dropPos.z);

                //Get an emit position within a small media of the effect disc
                Vector3 adjustedEmitPos = Effect.GetRandomPointInCircle(emitPos, _effectArea);

                //Implmenting our own low pass filter so we can have fractions of emissions per frame
                for (int emitIter = 0; emitIter < _effectInfos.Count; emitIter++)
                {
                    toEmit = _effectInfos[emitIter]._numToEmitThisFrame;

                    // Strictly greater than 1, so a value of exactly 1.0 emits nothing this frame
                    // and is carried over.
                    while (toEmit > 1)
                    {
                        toEmit--;
                        _effectInfos[emitIter]._emitter.Emit(adjustedEmitPos,
                            _effectInfos[emitIter]._velocity,
                            _effectInfos[emitIter]._size,
                            _effectInfos[emitIter]._energy,
                            _effectInfos[emitIter]._color,
                            Random.Range(0.0f, 360.0f),
                            Random.Range(5.0f, 25.0f));
                    }
                    // Stores the leftover fraction (at most 1) so the next frame's count can
                    // include it.
                    _effectInfos[emitIter]._carryOver = toEmit;
                }

                //Check to see if we should create a projectile
                if (projectileTimeCurrent >= thisProjectileFreq)
                {
                    //Emit a projectile at a random position in our cicular effect disc
                    EffectImpactInstantiator projectileEffect = null;
                    // An LOD whose prefab is null spawns no projectile; the timer then is not
                    // reset and a new interval is drawn next frame.
                    switch (_effectLODSetting)
                    {
                        case Effect.EFFECT_LOD.LOW:
                            if (_projectileObjectLowLOD != null)
                            {
                                // Instantiate returns Object, so the cast is needed to call Init
                                // and reach the Rigidbody.
                                projectileEffect = (EffectImpactInstantiator)Instantiate(_projectileObjectLowLOD, Effect.GetRandomPointInCircle(dropPos, _effectArea), Quaternion.identity);
                            }
                            break;
                        case Effect.EFFECT_LOD.MEDIUM:
                            if (_projectileObjectMediumLOD != null)
                            {
                                projectileEffect = (EffectImpactInstantiator)Instantiate(_projectileObjectMediumLOD, Effect.GetRandomPointInCircle(dropPos, _effectArea), Quaternion.identity);
                            }
                            break;
                        case Effect.EFFECT_LOD.HIGH:
                            if (_projectileObjectHighLOD != null)
                            {
                                projectileEffect = (EffectImpactInstantiator)Instantiate(_projectileObjectHighLOD, Effect.GetRandomPointInCircle(dropPos, _effectArea), Quaternion.identity);
                            }
                            break;
                    }

                    //Ensure that we spawned an effect
                    if (projectileEffect != null)
                    {
                        //Add a force in the -Y direction.  This is a real fast projectile
                        projectileEffect.GetComponent<Rigidbody>().AddForce(-transform.up * 45, ForceMode.VelocityChange);

                        //Init it so that it gets the correct LOD
                        projectileEffect.Init(_effectLODSetting);

                        //Reset our frequency counter
                        projectileTimeCurrent = 0;
                    }

                    //Choose another random projectile
                    thisProjectileFreq = Random.Range(_projectileFrequency, _projectileFrequency + _projectileFrequencyNoise);

                }

                //Increment our projectile frequency
                projectileTimeCurrent += Time.deltaTime;
            }

            //Check to see if the impact effect occurs, has to exist, and if we've moved past the _impactEffectFrequency time
            if (Time.time > startImpactEffectCheck && _impactEffectEmitters.Length > 0 && Time.time - startFrequencyTime > _impactEffectFrequency)
            {
                //Launch a random ray within the circle of the impact effect disc area
                Ray ray = new Ray(Effect.GetRandomPointInCircle(dropPos, _effectArea), -Vector3.up);

                //If the ray hit something spawn the impact effect
                if (Physics.Raycast(ray, out _hitInfo, Mathf.Infinity, _cullingMask))
                {
                    //Effect for each emitter
                    foreach (EffectInstantInstantiator impactEffect in _impactEffectEmitters)
                    {
                        //Instantiate the effect
                        EffectInstantInstantiator fx = (EffectInstantInstantiator)Instantiate(
                            impactEffect,
                            _hitInfo.point - (Vector3.up * _impactEffectHeightOffset),
                            Quaternion.identity);

                        //Initialize the effect with the correct starting LOD
                        fx.Init(_effectLODSetting);
                    }
                }

                //Reset our effect frequency time
                startFrequencyTime = Time.time;
            }


            // One step per frame; Time.deltaTime above assumes this cadence.
            yield return null;
        }

        //Done with effect so stop it, unless a later rain is still falling
        if (rain == _lastRain)
        {
            StopEffect();
        }
    }

}
