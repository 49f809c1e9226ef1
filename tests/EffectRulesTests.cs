/*
 * Checks the effect components one at a time, each in a small scene with an event manager and a
 * ground box. Each test advances frames with Host, then looks at particle counts, positions and
 * whether objects are gone. Emitter and Tracker build the shared prefabs, and Points reads a
 * tracker's private emission points by reflection. Where a component draws a random angle, the
 * test reseeds Random, makes the same draw itself and compares the two, which shows the angle is
 * taken in degrees.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Explosions, impacts and the tracker, each in a small scene of its own.</summary>
public class EffectRulesTests : SceneTest
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each one gets its own EventManager and ground.
    /// The 2-unit-tall box centred at y = -1 has its top face at y = 0, the height the ground-hit
    /// checks expect.
    /// </summary>
    public EffectRulesTests()
    {
        new GameObject("EventManager").AddComponent<EventManager>();
        var ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0, -1, 0);
        ground.AddComponent<BoxCollider>().size = new Vector3(40, 2, 40);
    }

    static ParticleEmitter Emitter(string name, float emission, float energy)
    {
        var e = MakePrefab<ParticleEmitter>(name, x => { x.emit = false; x.minEmission = x.maxEmission = emission; x.minEnergy = x.maxEnergy = energy; });
        e.gameObject.AddComponent<ParticleAnimator>();
        return e;
    }

    /// <summary>
    /// All three LOD lists hold the same flame prefab, so the tracker emits whatever the global LOD
    /// is; the frame runs before callers add any points.
    /// </summary>
    static EffectTrackerBehaviour Tracker(float emission = 30, float energy = 0.5f)
    {
        var flame = Emitter("Flame", emission, energy);
        var tracker = Make<EffectTrackerBehaviour>("Tracker", t => { t._lowLODEmitters = t._mediumLODEmitters = t._highLODEmitters = new[] { flame }; t._emissionDuration = 1; });
        Host.Frame();   // its Start spawns the emitters
        return tracker;
    }

    /// <summary>
    /// Returns the list object itself, not a copy, so a caller holding it sees points added and
    /// culled later. Each entry pairs a position with a float that the tests compare against
    /// durations.
    /// </summary>
    static List<KeyValuePair<Vector3, float>> Points(EffectTrackerBehaviour tracker)
    {
        return (List<KeyValuePair<Vector3, float>>)typeof(EffectTrackerBehaviour).GetField("_emitterPositions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tracker);
    }

    [Fact]
    public void ExplosionEmitsOneShapedBurstAndGoesWhenItsParticlesDie()
    {
        var prefab = Emitter("Burst", 0, 0.5f);
        prefab.minEmission = 10; prefab.maxEmission = 20;
        prefab.gameObject.AddComponent<EffectExplosion>();
        prefab.GetComponent<EffectExplosion>()._velocityRange = 2;
        prefab.GetComponent<EffectExplosion>()._exclusionPercent = 50;
        var burst = (ParticleEmitter)Object.Instantiate(prefab, new Vector3(1, 2, 3), Quaternion.identity);
        Host.Frame();
        Assert.InRange(burst.particleCount, 10, 19);
        // Every particle must move flat, with a y velocity of 0, at a speed between 1 and 2 for a
        // velocity range of 2 with 50 percent excluded.
        Assert.All(burst.particles, p => { Assert.Equal(0, p.velocity.y); Assert.InRange(p.velocity.magnitude, 0.999f, 2.001f); });
        Host.Frame();
        Assert.InRange(burst.particleCount, 10, 19);   // one burst only
        // Its heading is drawn in degrees.
        Random.seed = 7; float degrees = Random.Range(0f, 360f);
        Random.seed = 7; Vector3 v = burst.GetComponent<EffectExplosion>().GetShapedVelocity();
        // Atan2 gives -180 to 180 degrees, so adding 360 and taking the remainder maps the heading
        // into 0 to 360 to match the draw; a draw of 270 comes back as -90, and (-90 + 360) % 360
        // = 270.
        Assert.Equal(degrees, (Mathf.Atan2(v.z, v.x) * Mathf.Rad2Deg + 360) % 360, 2);
        Host.Run(30);
        // The variable is never reassigned, so this passes only through the engine's equality
        // operator, which reports a destroyed object as equal to null.
        Assert.True(burst == null);
    }

    [Fact]
    public void ExplosionBitsAddTheirGroundHitsToTheirTracker()
    {
        var flame = Emitter("Flame", 30, 0.5f);
        var prefab = Emitter("Bits", 5, 0.5f);
        var bits = prefab.gameObject.AddComponent<EffectExplosionBits>();
        // Layer mask 1 selects layer 0, the default layer the ground box is on, so the bits can
        // hit it.
        bits._is3D = true; bits._numBits = 60; bits._bitRange = 3; bits._cullingMask = 1;
        var tracker = prefab.GetComponent<EffectTrackerBehaviour>();
        tracker._highLODEmitters = new[] { flame };
        tracker._emissionDuration = 1;
        var clone = (ParticleEmitter)Object.Instantiate(prefab, new Vector3(0, 0.5f, 0), Quaternion.identity);
        Host.Run(2);
        var points = Points(clone.GetComponent<EffectTrackerBehaviour>());
        Assert.NotEmpty(points);
        // Every hit lies on the ground top and within the bit range of 3 from the origin, which is
        // directly below the drop point.
        Assert.All(points, p => { Assert.Equal(0, p.Key.y, 3); Assert.True(p.Key.magnitude <= 3); });
        Assert.True(clone.GetComponent<EffectTrackerBehaviour>()._active);
        // A bit's elevation is drawn in degrees too.
        Random.seed = 7; float up = Random.Range(0f, 360f);
        // The z of a bit direction equals the sine of the same-seed draw taken in degrees; a draw
        // of 90 would give z = 1.
        Random.seed = 7; Assert.Equal(Mathf.Sin(up * Mathf.Deg2Rad), clone.GetComponent<EffectExplosionBits>().GetBitDirection().z, 3);
    }

    [Fact]
    public void LocationTriggerReportsItsCollisionPointToItsTracker()
    {
        var tracker = Tracker();
        var body = Make<EffectLocationTrigger>("Ember", t => { t._cullingMask = 1; t.transform.position = new Vector3(2, 3, 1); });
        body.gameObject.AddComponent<SphereCollider>().radius = 0.25f;
        body.gameObject.AddComponent<Rigidbody>();
        body.Init(tracker);
        // Frames run until the trigger destroys itself, capped at 120 so that a body which never
        // lands fails the checks instead of looping forever.
        for (int i = 0; i < 120 && body != null; i++) Host.Frame();
        Assert.True(body == null);
        var point = Assert.Single(Points(tracker));
        Assert.Equal(2, point.Key.x, 1); Assert.Equal(1, point.Key.z, 1);
        Assert.InRange(point.Value, 0.9f, 1f);   // the tracker's own duration
        Assert.True(tracker._active);
    }

    [Fact]
    public void EmissionCarriesItsFractionsOverFromFrameToFrame()
    {
        // A 10 s particle lifetime keeps every particle alive through the 60 frames, so the count
        // is everything emitted; the 1.05 s point outlasts the run, so emission never stops early.
        var tracker = Tracker(emission: 90, energy: 10);
        tracker.AddEmissionPoint(Vector3.zero, 1.05f);
        Host.Run(60);
        // 1.5 particles a frame: whole ones now, the rest later, so a second gives about 90, not 60.
        Assert.InRange(tracker.GetComponentsInChildren<ParticleEmitter>().Single().particleCount, 87, 91);
    }

    [Fact]
    public void TrackerCullsExpiredPointsUnlessTimeless()
    {
        var tracker = Tracker();
        tracker.AddEmissionPoint(Vector3.zero, 0.5f);
        tracker.AddEmissionPoint(Vector3.one, 1.0f);
        // After 32 frames the 0.5 s point has expired while the 1.0 s one remains; after 62 both
        // are gone, and with no points left the tracker goes inactive.
        Host.Run(32);
        Assert.Single(Points(tracker));
        Host.Run(30);
        Assert.Empty(Points(tracker));
        Assert.False(tracker._active);

        var timeless = Tracker();
        timeless._timeless = true;
        timeless.AddEmissionPoint(Vector3.zero, 0.5f);
        Host.Run(120);
        Assert.True(timeless._active);

        var finished = Tracker();
        finished._destroyWhenFinsihed = true;   // no animator of its own
        finished.AddEmissionPoint(Vector3.zero, 0.2f);
        var emitter = finished.GetComponentsInChildren<ParticleEmitter>().Single();
        // The tracker's own object is destroyed once its 0.2 s point ends, while its spawned
        // emitter survives with autodestruct set on its animator.
        Host.Run(20);
        Assert.True(finished == null);
        Assert.True(emitter.GetComponent<ParticleAnimator>().autodestruct);
        Host.Run(40);
        Assert.True(emitter == null);   // once its last particle died

        var flame = Emitter("Flame", 30, 0.5f);
        // Made without running a frame, so the point below is added before Start; it must still
        // produce particles once Start has run.
        var early = Make<EffectTrackerBehaviour>("Early", t => t._highLODEmitters = new[] { flame });
        early.AddEmissionPoint(Vector3.zero, 0.5f);   // before its Start
        Host.Run(10);
        Assert.NotEqual(0, early.GetComponentsInChildren<ParticleEmitter>().Single().particleCount);
    }

    [Fact]
    public void ImpactIgnoresLayersOutsideItsMaskAndTimesOut()
    {
        // Layer 9 is outside the shot's mask of 1, so the falling shot passes through this box.
        var shield = new GameObject("Shield") { layer = 9 };
        shield.transform.position = new Vector3(0, 3, 0);
        shield.AddComponent<BoxCollider>().size = new Vector3(4, 1, 4);
        var burst = Emitter("Burst", 5, 0.5f).gameObject.AddComponent<EffectExplosion>().transform;
        ImpactInstantiatorFalling(new Vector3(0, 6, 0), 10, burst);
        Host.Run(90);   // through the shield, then onto the ground
        Assert.Single(Object.FindObjectsOfType<EffectExplosion>());
        Assert.InRange(Object.FindObjectsOfType<EffectExplosion>()[0].transform.position.y, -0.5f, 0.5f);

        var stuck = ImpactInstantiatorFalling(new Vector3(0, 20, 0), 0.5f, burst);
        // Without gravity this shot never reaches anything, so only its 0.5 s timeout can end it,
        // and it leaves an explosion where it hung.
        stuck.GetComponent<Rigidbody>().useGravity = false;
        stuck._impactAudioSource = null;
        Host.Run(40);
        Assert.True(stuck == null);
        Assert.Contains(Object.FindObjectsOfType<EffectExplosion>(), e => e.transform.position.y > 19);
    }

    static EffectImpactInstantiator ImpactInstantiatorFalling(Vector3 at, float timeOut, Transform effect)
    {
        // Every LOD list gets the one effect, and each shutdown, unparent and destroy list is an
        // empty array; the collider and rigidbody added below let the shot fall and collide.
        var shot = Make<EffectImpactInstantiator>("Shot", s =>
        {
            s.transform.position = at;
            s._lowLODEffects = s._mediumLODEffects = s._highLODEffects = new[] { effect };
            s._ambientAudioSource = s.gameObject.AddComponent<AudioSource>();
            s._impactAudioSource = s.gameObject.AddComponent<AudioSource>();
            s._impactEmittersToShutdown = s._exitEmittersToShutdown = new ParticleEmitter[0];
            s._exitObjectsToUnparent = s._exitObjectsToDestroy = new Transform[0];
            s._timeOut = timeOut; s._cullingMask = 1;
        });
        shot.gameObject.AddComponent<SphereCollider>().radius = 0.25f;
        shot.gameObject.AddComponent<Rigidbody>();
        shot.Init(Effect.EFFECT_LOD.HIGH);
        return shot;
    }
}
