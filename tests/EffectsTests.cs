/*
 * Drives the demo scene the way a player would: key presses pick one of four demonstrations or a
 * LOD, mouse presses at screen positions aim effects at the ground point InputManager raycasts,
 * and Host frames advance time. A fresh scene is built for each test and run for one frame before
 * the test starts. Live finds the single live instance of a type, Particles gathers every particle
 * under a root, and Flat drops heights so distances are measured on the ground. Several tests turn
 * an effect's object off and on to check how it behaves when enabled again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The effects demo scene, driven as a user would: keys, mouse and frames.</summary>
public class EffectsTests : SceneTest
{
    readonly DemoScene m_Scene;

    public EffectsTests()
    {
        // xUnit makes a new instance for each test, so each test builds its own scene.
        m_Scene = DemoScene.Build();
        Host.Frame();
    }

    /// <summary>
    /// Single throws unless exactly one instance exists, so this also checks that switching effects
    /// left no duplicates behind.
    /// </summary>
    static T Live<T>() where T : Object { return Object.FindObjectsOfType<T>().Single(); }
    static List<Particle> Particles(Component root) { return root.GetComponentsInChildren<ParticleEmitter>().SelectMany(e => e.particles).ToList(); }
    static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

    /// <summary>
    /// Two frames follow the key before the test looks up the effect it picked.
    /// </summary>
    void Pick(KeyCode key) { Host.KeyDown(key); Host.Run(2); }

    [Fact]
    public void TesterShowsHintsAndSwitchesEffectsLODAndCamera()
    {
        Assert.Contains("[Keys 1, 2, 3 and 4 change the demonstration effect.]", Host.GuiLines);
        Assert.Contains("[Current LOD = High]", Host.GuiLines);
        Assert.Contains("[Current Effect = FireRain]", Host.GuiLines);
        Vector3 camera = m_Scene.Camera.transform.position;
        // Both keys go in before a single frame, so the switch to the fireball (3) and the LOD
        // drop to Medium (M) are read in the same frame.
        Host.KeyDown(KeyCode.Alpha3);
        Host.KeyDown(KeyCode.M);
        Host.Frame();
        Assert.Contains("[Current Effect = Fireball]", Host.GuiLines);
        Assert.Contains("[Hold Left Mouse To Increase Projectile Speed]", Host.GuiLines);
        Assert.Contains("[Current LOD = Medium]", Host.GuiLines);
        Assert.Equal(Effect.EFFECT_LOD.MEDIUM, EffectManager.Instance._globalEffectLOD);
        // The rain demo is gone once the fireball demo appears, so only one demo runs at a time.
        Assert.Single(Object.FindObjectsOfType<FireballDemo>());
        Assert.Empty(Object.FindObjectsOfType<FireRainDemo>());
        // Zoom 1.2 for the fireball: the camera eases away from the effect.
        Host.Run(30);
        // Measured from the origin, the camera must end more than half a unit farther out than it
        // was before the switch.
        Assert.True(m_Scene.Camera.transform.position.magnitude > camera.magnitude + 0.5f);
    }

    [Fact]
    public void InputManagerMovesTheDotAndPostsMouseEvents()
    {
        var posted = new List<EventManager.EventID>();
        // Both callbacks append to one list, so the order of posting can be checked.
        EventManager.Instance.RegisterCallback(EventManager.EventID.MOUSE_DOWN, posted.Add);
        EventManager.Instance.RegisterCallback(EventManager.EventID.MOUSE_UP, posted.Add);
        // Screen point (499, 150) lies below the horizon, so the ray meets the ground at y = 0 and
        // the dot moves there.
        Host.MouseDown(499, 150);
        Host.Frame();
        Assert.NotNull(InputManager.s_hitInfo.collider);
        Assert.Equal(0, InputManager.s_hitInfo.point.y, 3);
        Assert.Equal(InputManager.s_hitInfo.point, m_Scene.Input._dot.position);
        Host.MouseUp(499, 150);
        Host.Frame();
        // Exactly one down, then one up, in that order.
        Assert.Equal(new[] { EventManager.EventID.MOUSE_DOWN, EventManager.EventID.MOUSE_UP }, posted);
        Host.MouseMove(499, 560);   // above the horizon
        Host.Frame();
        Assert.Null(InputManager.s_hitInfo.collider);
        // With no hit, the dot goes to the origin rather than staying at its last point.
        Assert.Equal(Vector3.zero, m_Scene.Input._dot.position);
    }

    [Fact]
    public void FireRainFallsAroundTheClickedPointForItsDuration()
    {
        var rain = Live<EffectRainBehaviour>();
        // Moved away from the origin and then re-enabled, so the checks below can tell rain
        // falling around the click apart from rain falling around the effect's own position.
        rain.transform.position = new Vector3(5, 1, 0);   // away from the origin
        Host.Frame();
        rain.gameObject.SetActive(false);
        rain.gameObject.SetActive(true);
        Host.MouseDown(300, 150);
        Host.Frame();
        Vector3 centre = Flat(InputManager.s_hitInfo.point);
        bool sawProjectile = false;
        // For 90 frames every projectile and every particle must stay within the effect area of
        // the click, measured flat, with 0.01 of slack.
        for (int i = 0; i < 90; i++)
        {
            Host.Frame();
            foreach (var p in Object.FindObjectsOfType<EffectImpactInstantiator>())
            {
                sawProjectile = true;
                Assert.True((Flat(p.transform.position) - centre).magnitude <= rain._effectArea + 0.01f);
            }
            Assert.All(Particles(rain), p => Assert.True((Flat(p.position) - centre).magnitude <= rain._effectArea + 0.01f));
        }
        Assert.True(sawProjectile);
        Assert.NotEmpty(Object.FindObjectsOfType<EffectExplosion>());
        // Explosions get half a unit of slack beyond the effect area.
        Assert.All(Object.FindObjectsOfType<EffectExplosion>(), e => Assert.True((Flat(e.transform.position) - centre).magnitude <= rain._effectArea + 0.5f));
        // After 120 more frames the rain has stopped by itself: it is inactive, with no particles
        // and no shots left.
        Host.Run(120);
        Assert.False(rain._active);
        Assert.Empty(Particles(rain));
        Assert.Empty(Object.FindObjectsOfType<EffectImpactInstantiator>());
        Host.Run(120);   // each impact goes once its bits are done
        Assert.Empty(Object.FindObjectsOfType<EffectExplosion>());

        // Here the rain is started and stopped directly, without the mouse.
        rain.StartEffect(centre);
        Host.Run(10);
        rain.StopEffect();
        Host.Run(70);   // the last streaks die; no new ones fall
        Assert.Empty(Particles(rain));
        Assert.False(rain._active);
    }

    [Fact]
    public void FireWallAddsAPointPerHalfUnitOfDragUntilItsLifetimeEnds()
    {
        Pick(KeyCode.Alpha2);
        var wall = Live<EffectTrackerBehaviour>();
        m_Scene.Tester.enabled = false;   // the camera holds still
        // The live list is read once and then watched as the drag adds points and time removes
        // them.
        var points = (List<KeyValuePair<Vector3, float>>)typeof(EffectTrackerBehaviour).GetField("_emitterPositions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wall);
        Host.MouseMove(350, 150);
        Host.Frame();
        Host.MouseDown(350, 150);
        Host.Frame();
        Vector3 start = InputManager.s_hitInfo.point;
        Assert.Single(points);
        // The pointer moves in 6-pixel steps, one frame each, so the ground point advances a
        // little every frame.
        for (int x = 356; x <= 650; x += 6) { Host.MouseMove(x, 150); Host.Frame(); }
        float dragged = (InputManager.s_hitInfo.point - start).magnitude;
        Host.MouseUp(650, 150);
        Host.Frame();
        // About one point per half unit of drag: a 7.3-unit drag gives (int)(7.3 / 0.5) = 14, so
        // 13 to 15 points pass.
        Assert.InRange(points.Count, (int)(dragged / 0.5f) - 1, (int)(dragged / 0.5f) + 1);
        // A particle near the point where the press started shows that emission began at the first
        // point.
        Assert.Contains(Particles(wall), p => (p.position - start).magnitude < 1.5f);
        Host.Run(60);
        // Points still left after 60 frames show the wall is alive then; 150 more frames must
        // clear all of them.
        int left = points.Count;
        Host.Run(150);   // lifetime 2 to 2.5 s
        Assert.True(left > 0);
        Assert.Empty(points);
        Assert.False(wall._active);

        Host.MouseDown(350, 150);
        Host.Frame();
        int before = points.Count;
        wall.gameObject.SetActive(false);   // dropped mid-drag, the release unheard
        Host.MouseUp(350, 150);
        Host.Frame();
        wall.gameObject.SetActive(true);
        Host.MouseDown(350, 150);
        Host.Frame();
        // A new press after re-enabling adds points and makes the wall active again, even though
        // the earlier release went unheard.
        Assert.True(points.Count > before);
        Assert.True(wall._active);
        Host.Run(160);
        Assert.Empty(points);
    }

    [Fact]
    public void FireballChargesAndFiresThisLODsProjectilesAlongTheAim()
    {
        Pick(KeyCode.Alpha3);
        var fireball = Live<EffectProjectileBehaviour>();
        fireball.gameObject.SetActive(false);
        fireball.gameObject.SetActive(true);
        Host.MouseDown(150, 200);
        Host.Frame();
        // This is the horizontal direction from the fireball to the hit point; each shot's flat
        // velocity must lie within about 2.6 degrees of it (a dot product above 0.999).
        Vector3 aim = Flat(InputManager.s_hitInfo.point - fireball.transform.position).normalized;
        Host.MouseUp(150, 200);
        Host.Frame();
        var shots = Object.FindObjectsOfType<EffectImpactInstantiator>();
        Assert.Equal(2, shots.Length);   // two at high LOD
        foreach (var shot in shots)
        {
            Vector3 v = shot.GetComponent<Rigidbody>().velocity;
            Assert.True(Vector3.Dot(Flat(v).normalized, aim) > 0.999f);
            Assert.InRange(v.magnitude, 5f, 6f);   // barely charged
        }
        Host.Frame();
        // One frame later, a shot faces along its velocity.
        Assert.True(Vector3.Dot(shots[0].transform.forward, shots[0].GetComponent<Rigidbody>().velocity.normalized) > 0.999f);
        Host.Run(120);
        Assert.Empty(Object.FindObjectsOfType<EffectImpactInstantiator>());
        // All shots end within 120 frames, and at least one of them left an EffectExplosionBits.
        Assert.Contains(Object.FindObjectsOfType<EffectExplosion>(), e => e is EffectExplosionBits);

        // Held: full charge fires by itself at the maximum force.
        EffectManager.Instance.AdjustLOD(Effect.EFFECT_LOD.LOW);
        // The button is held for 95 frames without a release: at Low LOD exactly one shot goes
        // out, at a speed of 19 to 21, and the fireball turns inactive.
        Host.MouseDown(150, 200);
        Host.Run(95);
        var full = Object.FindObjectsOfType<EffectImpactInstantiator>();
        Assert.Single(full);
        Assert.InRange(full[0].GetComponent<Rigidbody>().velocity.magnitude, 19f, 21f);
        Assert.False(fireball._active);
    }

    [Fact]
    public void FlamethrowerStreamsTowardThePointerWavingWhileHeld()
    {
        Pick(KeyCode.Alpha4);
        var thrower = Live<EffectProjectedBehaviour>();
        m_Scene.Tester.enabled = false;   // the camera holds still, so the aim does
        thrower.gameObject.SetActive(false);
        thrower.gameObject.SetActive(true);
        Host.MouseDown(700, 200);
        Host.Run(90);   // turned to the pointer before the oldest live particle left
        Vector3 aim = (InputManager.s_hitInfo.point - thrower.transform.position).normalized;
        var emitters = thrower.GetComponentsInChildren<ParticleEmitter>();
        // At the default High LOD the thrower has two emitters.
        Assert.Equal(2, emitters.Length);
        Assert.All(emitters, e => Assert.NotEqual(0, e.particleCount));
        // This is the sideways part of a particle's velocity, along the thrower's right.
        float Side(Particle p) { return Vector3.Dot(p.velocity, thrower.transform.right); }
        // The wave swings the first emitter's stream from side to side; the second runs straight.
        Assert.Contains(emitters[0].particles, p => Side(p) > 0.2f);
        Assert.Contains(emitters[0].particles, p => Side(p) < -0.2f);
        // The swing stays within one unit of speed on either side, with 0.01 of slack.
        Assert.All(emitters[0].particles, p => Assert.InRange(Side(p), -1.01f, 1.01f));
        Assert.All(emitters[1].particles, p => Assert.InRange(Side(p), -0.01f, 0.01f));
        // The second emitter's last listed particle points along the aim within about 8 degrees (a
        // dot product above 0.99).
        Assert.True(Vector3.Dot(emitters[1].particles.Last().velocity.normalized, aim) > 0.99f);
        // Once released, the thrower is inactive within two frames, and its particles are gone
        // within 100 more.
        Host.MouseUp(700, 200);
        Host.Run(2);
        Assert.False(thrower._active);
        Host.Run(100);
        Assert.Empty(Particles(thrower));
    }

    [Fact]
    public void LODChangeReachesEveryRegisteredEffect()
    {
        Pick(KeyCode.Alpha4);
        var thrower = Live<EffectProjectedBehaviour>();
        // High LOD gives the thrower two emitters, and Low gives it one.
        Assert.Equal(2, thrower.GetComponentsInChildren<ParticleEmitter>().Length);
        Host.KeyDown(KeyCode.L);
        Host.Run(2);   // the old emitters go at the end of the frame
        Assert.Equal(Effect.EFFECT_LOD.LOW, thrower._effectLODSetting);
        Assert.Single(thrower.GetComponentsInChildren<ParticleEmitter>());
        Pick(KeyCode.Alpha2);
        var wall = Live<EffectTrackerBehaviour>();
        wall.gameObject.SetActive(false);   // enabled again, it still follows the LOD
        wall.gameObject.SetActive(true);
        Host.KeyDown(KeyCode.M);
        Host.Run(2);
        // Medium gives the wall two emitters, so the re-enabled wall still heard the LOD change.
        Assert.Equal(2, wall.GetComponentsInChildren<ParticleEmitter>().Length);
    }
}
