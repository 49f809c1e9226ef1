/*
 * Builds the effects demo in code and reports on it. Build makes the camera, the ground, the
 * event, effect and input managers, and a set of emitter prefabs. It then makes four effect
 * prefabs, each with its demo component, and an EffectTester that lists them. The fireball
 * projectile's impact component is shared by the rain and the fireball, and it leaves the burst
 * and bits explosions behind. Describe reads the scene's live components and needs the Camera and
 * Input that Build sets, so Build must run first.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part for the effects demo scene: what the editor's scene and prefabs would hold,
/// built in code on the engine stand-in.
/// </summary>
public class DemoScene
{
    /// <summary>
    /// Bit for layer 0 alone. It is the culling mask of the input, bits, impact and rain
    /// components, and the projectile is moved to layer 1 so it falls outside it.
    /// </summary>
    public const int GroundMask = 1 << 0;
    public Camera Camera;
    public EffectTester Tester;
    public InputManager Input;
    /// <summary>
    /// Set near the end of Build and handed to the tester in this order.
    /// </summary>
    public Transform Rain, Wall, Fireball, Flamethrower;

    public static DemoScene Build()
    {
        var scene = new DemoScene();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 10, -10);
        // Looking along minus the position turns the camera toward the origin: from (0, 10, -10)
        // the forward is (0, -10, 10), 45 degrees downward.
        cam.transform.rotation = Quaternion.LookRotation(-cam.transform.position);
        scene.Camera = cam.AddComponent<Camera>();
        var ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0, -1, 0);
        // Centred at y = -1 with height 2, so the ground's top is y = 0 and it spans -20 to 20 in
        // x and z.
        ground.AddComponent<BoxCollider>().size = new Vector3(40, 2, 40);
        new GameObject("EventManager").AddComponent<EventManager>();
        new GameObject("EffectManager").AddComponent<EffectManager>()._globalEffectLOD = Effect.EFFECT_LOD.HIGH;
        // Make keeps the object inactive while the mask and dot are set.
        scene.Input = Make<InputManager>("InputManager", i => { i._cullingMask = GroundMask; i._dot = Host.Prefab("Dot").transform; });

        // Emitters the effects drive themselves, and the bursts that impacts leave behind.
        ParticleEmitter streak = Emitter("RainStreak", 60, 0.5f), flame = Emitter("Flame", 80, 0.6f), smoke = Emitter("Smoke", 20, 1.5f);
        EffectExplosion burst = Emitter("FireBurst", 12, 0.8f).gameObject.AddComponent<EffectExplosion>();
        burst._velocityRange = 3; burst._exclusionPercent = 20;
        var bitsEmitter = Emitter("FireBits", 8, 0.8f);
        EffectExplosionBits bits = bitsEmitter.gameObject.AddComponent<EffectExplosionBits>();
        bits._velocityRange = 4; bits._numBits = 6; bits._bitRange = 3; bits._cullingMask = GroundMask;
        // At low and medium the bits' tracker gets flame, and at high flame plus smoke;
        // SetupEffect also adds its audio sources and clips.
        SetupEffect(bitsEmitter.GetComponent<EffectTrackerBehaviour>(), new[] { flame }, new[] { flame }, new[] { flame, smoke });
        var tracker = bitsEmitter.GetComponent<EffectTrackerBehaviour>();
        tracker._emissionDuration = 1; tracker._destroyWhenFinsihed = true; tracker._timeOut = 2;
        // Impacts leave only the burst at low, and at high the bits as well; medium reuses low
        // below.
        Transform[] low = { burst.transform }, high = { burst.transform, bits.transform };

        var projectile = Host.Prefab("FireballProjectile");
        // Moves the projectile off layer 0, the only bit GroundMask holds.
        projectile.layer = 1;
        // The Rigidbody is also what Describe uses to count projectiles; the ground impact prefab
        // has none and is not counted.
        projectile.AddComponent<Rigidbody>();
        projectile.AddComponent<SphereCollider>().radius = 0.25f;
        projectile.AddComponent<Light>();
        var impact = projectile.AddComponent<EffectImpactInstantiator>();
        impact._lowLODEffects = low; impact._mediumLODEffects = low; impact._highLODEffects = high;
        impact._ambientAudioSource = projectile.AddComponent<AudioSource>();
        impact._impactAudioSource = projectile.AddComponent<AudioSource>();
        // One array with a single half-second clip, shared by all three qualities.
        impact._lowQualityImpactSFX = impact._mediumQualityImpactSFX = impact._highQualityImpactSFX = new[] { Clip("Impact", 0.5f) };
        impact._highQualityAmbientSFX = new[] { Clip("Whoosh", 1) };
        // Empty arrays rather than null, so there is simply nothing to shut down, unparent or
        // destroy.
        impact._impactEmittersToShutdown = impact._exitEmittersToShutdown = new ParticleEmitter[0];
        impact._exitObjectsToUnparent = impact._exitObjectsToDestroy = new Transform[0];
        impact._timeOut = 4; impact._cullingMask = GroundMask;
        // The ground impact leaves only the burst at every LOD.
        var instant = Host.Prefab("GroundImpact").AddComponent<EffectInstantInstantiator>();
        instant._lowLODEffects = instant._mediumLODEffects = instant._highLODEffects = low;

        var rain = Host.Prefab("FireRain");
        var rainFx = rain.AddComponent<EffectRainBehaviour>();
        rain.AddComponent<FireRainDemo>();
        // High lists the streak twice, so SpawnEffectEmitters makes two streak emitters.
        SetupEffect(rainFx, new[] { streak }, new[] { streak }, new[] { streak, streak });
        // Rain drops the same projectile at every LOD.
        rainFx._projectileObjectLowLOD = rainFx._projectileObjectMediumLOD = rainFx._projectileObjectHighLOD = impact;
        rainFx._impactEffectEmitters = new[] { instant };
        rainFx._effectArea = 3; rainFx._effectDuration = 2; rainFx._effectStartHeight = 8; rainFx._numRainStreaks = 60;
        rainFx._energy = 1; rainFx._impactEffectFrequency = 0.2f; rainFx._impactEffectDelay = 0.3f;
        rainFx._projectileFrequency = 0.3f; rainFx._projectileFrequencyNoise = 0.2f;
        rainFx._velocity = new Vector3(0, -12, 0); rainFx._cullingMask = GroundMask;

        var wall = Host.Prefab("FireWall");
        var wallFx = wall.AddComponent<EffectTrackerBehaviour>();
        wall.AddComponent<FireWallDemo>();
        // Medium and high are alike: flame plus smoke.
        SetupEffect(wallFx, new[] { flame }, new[] { flame, smoke }, new[] { flame, smoke });
        wallFx._emissionDuration = 2; wallFx._emissionNoise = 0.5f;

        var fireball = Host.Prefab("Fireball");
        // The fireball gets no SetupEffect call, only its projectile arrays.
        var fireballFx = fireball.AddComponent<EffectProjectileBehaviour>();
        fireball.AddComponent<FireballDemo>();
        fireballFx._projectionForceMin = 5; fireballFx._projectionForceMax = 20; fireballFx._projectionForceIncrements = 10;
        fireballFx._projectileLowLOD = fireballFx._projectileMediumLOD = new[] { impact };
        // High fires two projectiles where low and medium fire one.
        fireballFx._projectileHighLOD = new[] { impact, impact };

        var thrower = Host.Prefab("Flamethrower");
        var throwerFx = thrower.AddComponent<EffectProjectedBehaviour>();
        thrower.AddComponent<FlamethrowerDemo>();
        SetupEffect(throwerFx, new[] { flame }, new[] { flame, smoke }, new[] { flame, smoke });
        // Each _useWave array has one entry per emitter of its LOD: 1 at low, 2 at medium and
        // high.
        throwerFx._useWaveLowLOD = new[] { true };
        throwerFx._useWaveMediumLOD = throwerFx._useWaveHighLOD = new[] { true, false };
        throwerFx._posOffsetsLowLOD = throwerFx._posOffsetsMediumLOD = new Vector2[0];
        throwerFx._posOffsetsHighLOD = new[] { new Vector2(0.2f, 0.2f) };
        throwerFx._projectionForce = 8; throwerFx._projectionForceNoise = 2;

        scene.Rain = rain.transform; scene.Wall = wall.transform; scene.Fireball = fireball.transform; scene.Flamethrower = thrower.transform;
        // The tester comes last because it lists the four effect transforms set just above.
        scene.Tester = Make<EffectTester>("EffectTester", t =>
        {
            t.transform.position = new Vector3(0, 1, 0);
            t._testEffects = new[] { scene.Rain, scene.Wall, scene.Fireball, scene.Flamethrower };
            // Four entries each, one per test effect; every look-at object is the tester itself.
            t._effectZoomLevels = new float[] { 1, 0.8f, 1.2f, 0.8f };
            t._effectLookAtObjects = Enumerable.Repeat(t.transform, 4).ToArray();
            t._effectName = new GameObject("EffectName").AddComponent<TextMesh>();
            t._effectLOD = new GameObject("EffectLOD").AddComponent<TextMesh>();
        });
        return scene;
    }

    /// <summary>
    /// The component's fields are set while its object is inactive, and the object is enabled only
    /// afterward, so in Unity they are in place before the component's Awake and OnEnable run.
    /// </summary>
    static T Make<T>(string name, Action<T> setup) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        setup(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// The minimums are half the maximums: emission 60 gives 30 to 60, and energy 0.5 gives 0.25 to
    /// 0.5. emit is off, so the emitter does not emit on its own.
    /// </summary>
    static ParticleEmitter Emitter(string name, float emission, float energy)
    {
        var go = Host.Prefab(name);
        var e = go.AddComponent<ParticleEmitter>();
        go.AddComponent<ParticleAnimator>();
        e.emit = false;
        e.minEmission = emission * 0.5f; e.maxEmission = emission;
        e.minEnergy = energy * 0.5f; e.maxEnergy = energy;
        e.rndVelocity = new Vector3(0.5f, 0.5f, 0.5f); e.localVelocity = new Vector3(0, 1, 0);
        return e;
    }

    /// <summary>
    /// One channel at 44100 Hz, not streamed; 0.5 seconds gives 22050 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

    /// <summary>
    /// Each call adds two new AudioSources to the effect and names its clips after the effect
    /// object plus Start or Loop. The 0.5-second delay matches the Start clip, so in ActionAudio
    /// the loop begins as activation ends.
    /// </summary>
    static void SetupEffect(EffectBase fx, ParticleEmitter[] low, ParticleEmitter[] medium, ParticleEmitter[] high)
    {
        fx._lowLODEmitters = low; fx._mediumLODEmitters = medium; fx._highLODEmitters = high;
        fx._activationAudioSource = fx.gameObject.AddComponent<AudioSource>();
        fx._ambientAudioSource = fx.gameObject.AddComponent<AudioSource>();
        fx._lowQualityActivateSFX = fx._mediumQualityActivateSFX = fx._highQualityActivateSFX = new[] { Clip(fx.name + "Start", 0.5f) };
        fx._lowQualityAmbientSFX = fx._mediumQualityAmbientSFX = fx._highQualityAmbientSFX = new[] { Clip(fx.name + "Loop", 2) };
        fx._activateToAmbientDelay = 0.5f;
    }

    /// <summary>What the screen shows: the effect under test and what is alive in the scene.</summary>
    public string Describe()
    {
        var live = UnityEngine.Object.FindObjectsOfType<Component>().ToList();
        // Only the first demo component found is reported, so with several effects live the others
        // go unnamed.
        var effect = live.FirstOrDefault(c => c is FireRainDemo || c is FireWallDemo || c is FireballDemo || c is FlamethrowerDemo);
        int particles = live.OfType<ParticleEmitter>().Sum(e => e.particleCount);
        // Projectiles are impact instantiators with a Rigidbody, so only projectile copies count;
        // impacts are the live EffectExplosion components.
        return string.Format("effect={0} particles={1} projectiles={2} impacts={3} dot={4} camera={5}",
            effect == null ? "none" : effect.name, particles, live.OfType<EffectImpactInstantiator>().Count(i => i.GetComponent<Rigidbody>() != null),
            live.OfType<EffectExplosion>().Count(), Input._dot.position, Camera.transform.position);
    }
}
