/*
 * Builds enemy managers, ships, groups, the player's weapon mounts, beams and homing shots on the
 * play plane. It steps frames through Host to check timing, placement, pooling and the messages
 * sprites pass. The constructor gives each test fresh static player info and a particle spawner
 * with one non-emitting emitter. Small helpers make prefabs and scene sprites with their colliders
 * and fields set before activation. Player builds a PlayerShip with cannon, gunner and missile
 * prefabs whose pools the weapon tests read back. Timings are counted in frames, 60 to the second,
 * as the 1.05/60 tolerance and the 15-degree spin assume.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Mod = LevelManager.WeaponModifierTypes;
using Mount = WeaponMount.WeaponMountType;

/// <summary>Hears the messages an EnemyShip passes to its components.</summary>
public class SpriteMessageRecorder : MonoBehaviour
{
    /// <summary>
    /// Each handler appends its message name, so a test can check which messages a ship got and in
    /// what order.
    /// </summary>
    public List<string> m_Heard = new List<string>();
    void OnSpawn() { m_Heard.Add("OnSpawn"); }
    void OnKill() { m_Heard.Add("OnKill"); }
    void OnDetonate() { m_Heard.Add("OnDetonate"); }
}

/// <summary>Enemy waves, ships, groups, the player's weapon mounts, lasers and homing shots, on a scene
/// with a camera looking at the play plane (x -10.27..10.27, y -5.77..5.77).</summary>
public class SpritesTests : PlayPlaneTest
{
    public SpritesTests()
    {
        // PlayerInfo is static, so it is replaced here to keep weapon modifiers from carrying over
        // between tests.
        LevelManager.mPlayerInfo = new LevelManager.PlayerInfo();
        var hit = Make<ParticleEmitter>("Hit", e => e.emit = false);
        Make<ParticleSpawnManager>("Particles", p => p.m_Emitters = new[] { hit });
    }

    /// <summary>
    /// Passes when the two vectors are within 1e-3 of each other. The failure message shows both.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual); }
    static EnemyShip[] Ships() { return Object.FindObjectsOfType<EnemyShip>(); }
    /// <summary>
    /// From a player pool, the shots whose SpriteBase is not available, i.e. those in flight.
    /// </summary>
    static UniversalProjectile[] Flying(UniversalProjectile[] pool) { return pool.Where(u => !u.m_Projectile.m_SpriteBase.m_Available).ToArray(); }

    /// <summary>
    /// The MeshRenderer lets the test see the manager hide it on its first frame. Each ship prefab
    /// gets a BoxCollider, and ships sets the pool size.
    /// </summary>
    static void Area(EnemyManager m, int ships)
    {
        m.gameObject.AddComponent<MeshRenderer>();
        m.m_EnemyShipPrefab = MakePrefab<EnemyShip>("Ship", s => s.gameObject.AddComponent<BoxCollider>());
        m.m_TotalEnemies = ships;
    }

    static SpriteBase Sprite(string name, string layer, Vector3 position, System.Action<SpriteBase> setup = null)
    {
        // Layer, collider and position are set inside Make, so they are in place before the
        // sprite's Awake.
        return Make<SpriteBase>(name, s => { s.m_LayerName = layer; s.gameObject.AddComponent<BoxCollider>(); s.transform.position = position; setup?.Invoke(s); });
    }

    static LaserBeam Beam(string name, Vector3 position, Vector3 forward, params string[] layers)
    {
        // LookRotation points the beam's z axis along forward. The AudioSource is added alongside
        // the beam.
        return Make<LaserBeam>(name, b => { b.gameObject.AddComponent<AudioSource>(); b.m_HitLayers = layers; b.transform.position = position; b.transform.rotation = Quaternion.LookRotation(forward); });
    }

    static PlayerShip Player()
    {
        var cannon = MakePrefab<UniversalProjectile>("Cannon");
        var gunner = MakePrefab<UniversalProjectile>("Gunner", u => u.m_ProjectileType = UniversalProjectile.ProjectileType.Gunner);
        var missile = MakePrefab<UniversalProjectile>("Missile", u => u.m_ProjectileType = UniversalProjectile.ProjectileType.Missile);
        return Make<PlayerShip>("Player", p => { p.m_CannonPrefab = cannon; p.m_GunnerPrefab = gunner; p.m_MissilePrefab = missile; });
    }

    /// <summary>
    /// Steps frames until the shot counter changes, giving up after 600 frames, and returns the
    /// scene time at that point.
    /// </summary>
    static float NextVolley()
    {
        int shots = LevelManager.mSceneInfo.m_ShotsFired;
        for (int i = 0; i < 600 && LevelManager.mSceneInfo.m_ShotsFired == shots; i++) Host.Frame();
        return LevelManager.mSceneInfo.m_Time;
    }

    [Fact]
    public void EnemyManagerLaunchesATimedWaveOnlyOnceThePreviousIsFree()
    {
        var player = Make<PlayerShip>("Player");
        var manager = Make<EnemyManager>("Area", m =>
        {
            Area(m, 4);
            m.m_UnitsPerSpawn = 2;
            m.m_UnitOffset = new Vector2(0, 1.5f);
            m.m_SpawnType = EnemyManager.SpawnType.Automatic;
            // Equal minimum and maximum fix the wave gap at one second.
            m.m_minSpawnTime = m.m_maxSpawnTime = 1;
        });
        Host.Frame();
        // On its first frame the manager disables the renderer that marks its area.
        Assert.False(manager.GetComponent<MeshRenderer>().enabled);
        Assert.Empty(Ships());
        Host.Run(55);
        Assert.Empty(Ships());
        Host.Run(10);
        EnemyShip[] wave = Ships();
        // No wave after 55 frames, then a wave of two by frame 66, one second in.
        Assert.Equal(2, wave.Length);
        float x = wave[0].transform.position.x;
        Host.Run(100);
        Assert.Equal(2, Ships().Length);
        // After 100 more frames, the first ship's x has dropped by exactly 1.5.
        Assert.InRange(wave[0].transform.position.x, x - 1.5f - 0.001f, x - 1.5f + 0.001f);
        wave[0].m_SpriteBase.Kill();
        Assert.True(wave[0].m_SpriteBase.m_Available);
        Host.Run(70);
        // Killing one ship frees it at once, but no new wave comes in 70 frames while its partner
        // still flies.
        Assert.Single(Ships());
        wave[1].m_SpriteBase.Kill();
        m_Level.m_MissionComplete = true;
        Host.Run(70);
        // With the mission complete, a fully free pool still launches nothing.
        Assert.Empty(Ships());
        m_Level.m_MissionComplete = false;
        player.m_IsAlive = false;
        Host.Run(70);
        Assert.Empty(Ships());
        player.m_IsAlive = true;
        Host.Run(70);
        // With the player alive and the mission open again, a wave of two follows within 70
        // frames.
        Assert.Equal(2, Ships().Length);
    }

    [Fact]
    public void ManualSpawnsLaunchWhatIsFreeOneGapApartOrFromPastAScreenEdge()
    {
        var manager = Make<EnemyManager>("Area", m => { Area(m, 3); m.m_UnitOffset = new Vector2(0, 1); });
        Host.Frame();
        // Five are asked for, but the pool of three caps the count. The first launches at once and
        // each other follows 0.5 s later: two by frame 31, three by frame 61.
        Assert.Equal(3, manager.ManualSpawn(5, 0.5f));
        Assert.Single(Ships());
        Host.Run(31);
        Assert.Equal(2, Ships().Length);
        Host.Run(30);
        Assert.Equal(3, Ships().Length);
        // With every ship out, both spawn calls return 0.
        Assert.Equal(0, manager.ManualSpawn(1, 0) + manager.ManualSpawnAroundScreen(1, 0));
        manager.ResetAll();
        Assert.Equal(2, manager.ManualSpawnAroundScreen(2, 0));
        var b = CameraHelper.mScreenBounds3D;
        foreach (EnemyShip ship in Ships())
        {
            Vector3 p = ship.transform.position;
            // Each ship sits exactly 2 units outside one screen edge: left, right, top or bottom.
            Assert.Contains(new[] { p.x - (b.m_Left - 2), p.x - (b.m_Right + 2), p.y - (b.m_Top + 2), p.y - (b.m_Bottom - 2) }, d => Mathf.Abs(d) < 1e-4f);
        }
    }

    [Theory]
    [InlineData(4f)]
    [InlineData(-4f)]
    [InlineData(1f)]
    public void AColumnTallerThanTheScreenIsSqueezedOntoIt(float offset)
    {
        var manager = Make<EnemyManager>("Area", m => { Area(m, 4); m.transform.localScale = new Vector3(1, 20, 1); m.m_UnitOffset = new Vector2(0, offset); });
        Host.Frame();
        Assert.Equal(4, manager.ManualSpawn(4, 0));
        var b = CameraHelper.mScreenBounds3D;
        float[] ys = Ships().Select(s => s.transform.position.y).ToArray();
        // Worked: the screen is 11.54 tall, so (11.54 - 2) / 4 = 2.385. An offset of ±4 is
        // squeezed to ±2.385, while an offset of 1 stays 1.
        float gap = System.Math.Sign(offset) * Mathf.Min(Mathf.Abs(offset), (b.m_Bounds.size.y - 2) / 4);
        for (int i = 1; i < 4; i++) Assert.Equal(gap, ys[i] - ys[i - 1], 3);
        // The last ship keeps one unit of margin inside the top edge for upward columns, or the
        // bottom edge for downward ones.
        Assert.True(offset > 0 ? ys[3] + 1 <= b.m_Top + 1e-3f : ys[3] - 1 >= b.m_Bottom - 1e-3f);
    }

    [Fact]
    public void EnemyShipSpawnsLatePassesItsMessagesFiresFacesAndSeeksScaledByDifficulty()
    {
        // The ship's speed below is read with this multiplier of 3 in force.
        MissionSpawnManager.DifficultyMultiplier = 3;
        Make<PlayerShip>("Player", p => p.transform.position = new Vector3(-3, 4, 0));
        var shot = MakePrefab<Projectile>("Shot");
        var prefab = MakePrefab<EnemyShip>("Ship", s =>
        {
            s.gameObject.AddComponent<SpriteMessageRecorder>();
            s.gameObject.AddComponent<EnemyPrimaryWeaponController>().m_ProjectilePrefab = shot;
            s.gameObject.AddComponent<EnemyLaserWeaponController>();
            s.gameObject.AddComponent<EnemySeek>().enabled = false;
        });
        MakePrefab<LaserBeam>("Beam", b => b.gameObject.AddComponent<AudioSource>(), prefab.transform);
        // The copy is killed first so it sits in the pool. Its lasers are toggled off, then it is
        // spawned at (3,0,0) with a 0.5 s delay.
        EnemyShip ship = Object.Instantiate(prefab);
        ship.m_SpriteBase.Kill();
        ship.ToggleLaserWeapons(false);
        ship.Spawn(new Vector3(3, 0, 0), 0.5f);
        Assert.False(ship.m_SpriteBase.m_Available);
        Host.Run(29);
        // The ship is taken from the pool at once but stays inactive for the 30-frame delay. It is
        // on by frame 31.
        Assert.False(ship.gameObject.activeSelf);
        Host.Run(2);
        List<string> heard = ship.GetComponent<SpriteMessageRecorder>().m_Heard;
        // Only OnSpawn has reached the ship's components so far.
        Assert.Equal(new[] { "OnSpawn" }, heard);
        Near(new Vector3(-0.045f, 0, 0), ship.m_SpriteBase.Direction);
        Host.Run(85);
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
        Host.Run(10);
        // The first primary shot comes between 116 and 126 frames after the spawn call.
        Assert.Single(Object.FindObjectsOfType<Projectile>());
        ship.TogglePrimaryWeapons(false);
        Host.Run(100);
        // Once primary weapons are toggled off, no shot is active 100 frames later.
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
        ship.FirePrimaryWeapons();
        // FirePrimaryWeapons still fires one shot while the toggle is off. Likewise FireLasers
        // starts the beam after ToggleLaserWeapons(false).
        Assert.Single(Object.FindObjectsOfType<Projectile>());
        ship.FireLasers();
        Assert.True(ship.GetComponentInChildren<LaserBeam>().IsFiring);

        ship.FacePlayer();
        Vector3 toPlayer = new Vector3(-3, 4, 0) - ship.transform.position;
        // FacePlayer turns the ship's z angle to the direction of the vector from the ship to the
        // player.
        Assert.Equal(Mathf.Atan2(toPlayer.y, toPlayer.x) * Mathf.Rad2Deg, ship.transform.eulerAngles.z, 2);
        ship.m_EnemySeek.enabled = true;
        ship.QueueSeek(1);
        // QueueSeek switches seeking off at once and back on about a second later, between 55 and
        // 63 frames. Until then direction y stays 0.
        Assert.False(ship.m_EnemySeek.enabled);
        Host.Run(55);
        Assert.Equal(0, ship.m_SpriteBase.Direction.y);
        Host.Run(8);
        Assert.True(ship.m_EnemySeek.enabled);
        Assert.True(ship.m_SpriteBase.Direction.y > 0);
        // Seeking turns the ship toward the player above it (y > 0) without changing its speed of
        // 0.045.
        Assert.Equal(0.045f, ship.m_SpriteBase.Direction.magnitude, 4);

        ship.m_SpriteBase.Detonate();
        // Detonate sends OnDetonate before OnKill, then returns the ship to the pool inactive.
        Assert.Equal(new[] { "OnSpawn", "OnDetonate", "OnKill" }, heard);
        Assert.True(ship.m_SpriteBase.m_Available);
        Assert.False(ship.gameObject.activeSelf);
    }

    [Fact]
    public void GroupManagerLaunchesTheFirstFreeGroupInFormationAtItsPosition()
    {
        var prefab = MakePrefab<EnemyShipGroup>("Group", g => g.m_Direction = new Vector3(-0.05f, 0, 0));
        for (int i = 0; i < 2; i++)
            MakePrefab<EnemyShip>("Ship" + i, s => { s.transform.localPosition = new Vector3(i, i, 3); s.gameObject.AddComponent<MeshRenderer>(); s.gameObject.AddComponent<SpriteMessageRecorder>(); }, prefab.transform);
        var manager = Make<EnemyShipGroupManager>("Groups", m => { m.m_EnemyShipGroupPrefab = prefab; m.m_TotalEnemies = 2; m.transform.position = new Vector3(8, 1, 0); });
        Host.Frame();
        manager.ManualSpawn();
        EnemyShipGroup first = Assert.Single(Object.FindObjectsOfType<EnemyShipGroup>());
        EnemyShip[] ships = first.GetComponentsInChildren<EnemyShip>();
        Near(new Vector3(8, 1, 0), ships[0].transform.position);
        // The first ship lands on the manager's position, and the second keeps its (1,1) offset
        // from it.
        Near(new Vector3(9, 2, 0), ships[1].transform.position);
        Assert.All(ships, s => Assert.Equal(new[] { "OnSpawn" }, s.GetComponent<SpriteMessageRecorder>().m_Heard));
        Host.Frame();
        // One frame moves each ship by the group direction, -0.05 in x.
        Near(new Vector3(8.95f, 2, 0), ships[1].transform.position);
        manager.ManualSpawn();
        Assert.Equal(2, Object.FindObjectsOfType<EnemyShipGroup>().Length);
        Assert.False(manager.AreAllShipsAvailable());
        first.Kill();
        Assert.True(first.Available);
        // Killing a group frees it and leaves it with no EnemyShip children. The next ManualSpawn
        // reuses it, as the first free group, with both ships back.
        Assert.Empty(first.GetComponentsInChildren<EnemyShip>());
        manager.ManualSpawn();
        Assert.Equal(2, first.GetComponentsInChildren<EnemyShip>().Length);
        manager.ResetAll();
        Assert.True(manager.AreAllShipsAvailable());
    }

    [Fact]
    public void WeaponMountsFireVolleysFromTheCurrentWeaponSetWhileThePlayerFires()
    {
        // The first index is the weapon set: set 1 fires two standard cannon shots per volley.
        LevelManager.mPlayerInfo.m_WeaponModifiers[1, (int)Mod.CannonStandardNumberOfShots] = 2;
        PlayerShip player = Player();
        var front = Make<WeaponMount>("Front", null, player.transform);
        var gunner = Make<WeaponMount>("Gunner", m => { m.m_WeaponMountType = Mount.GunnerTop; m.transform.eulerAngles = new Vector3(0, 0, 90); }, player.transform);
        Assert.Same(front, WeaponMount.mWeaponMounts[(int)Mount.Front]);
        // Each mount registers itself in the static mWeaponMounts array under its mount type.
        Assert.Same(gunner, WeaponMount.mWeaponMounts[(int)Mount.GunnerTop]);
        Host.Frame();
        front.ApplyModsToProjectiles();
        // Set 0 gives the front mount no warheads. After switching to set 1 and reapplying, it has
        // them.
        Assert.False(front.m_HasWarheads);
        LevelManager.mPlayerInfo.m_CurrentWeaponSet = 1;
        front.ApplyModsToProjectiles();
        gunner.ApplyModsToProjectiles();
        Assert.True(front.m_HasWarheads);
        Host.Run(20);
        Assert.Empty(Flying(player.m_UniversalProjectiles_Cannon));
        UniversalProjectile[] gunnerShots = Flying(player.m_UniversalProjectiles_Gunner);
        Assert.NotEmpty(gunnerShots);
        // The gunner fires without the player firing. Its 90-degree z rotation turns a 0.28 shot
        // straight up.
        Near(new Vector3(0, 0.28f, 0), gunnerShots[0].m_Projectile.m_SpriteBase.Direction);

        player.m_IsPlayerFiring = true;
        Host.Frame();
        UniversalProjectile[] volley = Flying(player.m_UniversalProjectiles_Cannon);
        Assert.Equal(2, volley.Length);
        // Cannon shots fly only while the player fires. The two shots of a volley sit at y -0.15
        // and 0.15 and move 0.28 along x.
        Assert.Equal(new[] { -0.15f, 0.15f }, volley.Select(u => u.transform.position.y).OrderBy(y => y));
        Near(new Vector3(0.28f, 0, 0), volley[0].m_Projectile.m_SpriteBase.Direction);
        Host.Run(13);
        Assert.Equal(2, Flying(player.m_UniversalProjectiles_Cannon).Length);
        Host.Run(3);
        // The next volley comes between 14 and 17 frames after the first.
        Assert.Equal(4, Flying(player.m_UniversalProjectiles_Cannon).Length);
        front.ResetAll();
        Assert.Empty(Flying(player.m_UniversalProjectiles_Cannon));
    }

    [Theory]
    [InlineData(Mount.Front, Mod.CannonStandardNumberOfShots, Mod.CannonSpeedEnhancerLvl, WeaponButton.WeaponType.Enhancer_Cannon_Speed, 0.378f, 0.1625f)]
    [InlineData(Mount.Front, Mod.CannonWaveBladeNumberOfShots, Mod.WaveBladeSpeedEnhancerLvl, WeaponButton.WeaponType.Enhancer_WaveBlade_Speed, 0.378f, 0.1375f)]
    [InlineData(Mount.Front, Mod.CannonPhotonNumberOfShots, Mod.PhotonCannonSpeedEnhancerLvl, WeaponButton.WeaponType.Enhancer_PhotonCannon_Speed, 0.42f, 0.1625f)]
    [InlineData(Mount.GunnerTop, Mod.CannonStandardNumberOfShots, Mod.GunnerSpeedEnhancerLvl, WeaponButton.WeaponType.Enhancer_Gunner_Speed, 0.42f, 0.072f)]
    [InlineData(Mount.MissileMiddle, Mod.MissileStandardNumberOfShots, Mod.MissileSpeedEnhancerLvl, WeaponButton.WeaponType.Enhancer_Missile_Speed, 0.364f, 1f)]
    [InlineData(Mount.MissileMiddle, Mod.MissilePlasmaNumberOfShots, Mod.PlasmaMissileSpeedEnhancerLvl, WeaponButton.WeaponType.Enhancer_PlasmaMissile_Speed, 0.392f, 0.8f)]
    public void FullSpeedUpgradesRaiseTheShotSpeedAndShortenTheInterval(Mount type, Mod shots, Mod level, WeaponButton.WeaponType enhancer, float speed, float interval)
    {
        LevelManager.mPlayerInfo.m_WeaponModifiers[0, (int)shots] = 1;
        // Setting the enhancer level to its maximum for set 0 gives the fully upgraded shot.
        LevelManager.mPlayerInfo.m_WeaponModifiers[0, (int)level] = UniversalProjectile.GetMaxQuantity(enhancer, true);
        PlayerShip player = Player();
        var mount = Make<WeaponMount>("Mount", m => m.m_WeaponMountType = type, player.transform);
        Host.Frame();
        mount.ApplyModsToProjectiles();
        player.m_IsPlayerFiring = true;
        float first = NextVolley();
        Assert.Equal(speed, Object.FindObjectsOfType<Projectile>()[0].m_SpriteBase.Direction.magnitude, 3);
        // The gap between volleys must be at least the interval and may run just over one frame
        // longer, since volleys land on frame boundaries.
        Assert.InRange(NextVolley() - first, interval, interval + 1.05f / 60);
    }

    [Fact]
    public void LaserBeamDamagesWhatItHitsOncePerGapDetonatesItAndDrawsToItsRange()
    {
        SpriteBase target = Sprite("Target", "Enemy", Vector3.zero, s => s.m_Points = 10);
        SpriteBase offscreen = Sprite("Offscreen", "Enemy", new Vector3(50, 0, 0));   // hit once the target is gone, never a valid target
        LaserBeam beam = Beam("Beam", new Vector3(-5, 0, 0), Vector3.right, "Enemy");
        beam.m_ApplyPoints = true;
        var line = beam.GetComponent<LineRenderer>();
        Host.Frame();
        beam.Fire(1);
        Host.Run(18);
        Assert.True(line.enabled);
        // After 18 frames, the line ends at the target's collider face, x -0.5, half a unit short
        // of its centre.
        Near(new Vector3(-0.5f, 0, 0), line.GetPosition(1));
        Assert.True(target.gameObject.activeSelf);
        Host.Run(12);
        Assert.False(target.gameObject.activeSelf);
        // Within 30 frames the target is destroyed and its 10 points are added to the score.
        Assert.Equal(10, LevelManager.mSceneInfo.m_Score);
        Host.Frame();
        // With the target gone, the line runs to x 95, 100 units from the beam at x -5, passing
        // the sprite at x 50.
        Near(new Vector3(95, 0, 0), line.GetPosition(1));
        Object.Destroy(offscreen);   // a hit that is no sprite at all
        Host.Run(2);
        // Once that object's SpriteBase is destroyed, its collider is a hit that is no sprite, and
        // the line still ends at 95.
        Near(new Vector3(95, 0, 0), line.GetPosition(1));
        PauseButton.mGamePaused = true;
        Host.Run(60);
        // Pausing hides the line, and unpausing shows it again.
        Assert.False(line.enabled);
        PauseButton.mGamePaused = false;
        Host.Run(2);
        Assert.True(line.enabled);
        Host.Run(31);
        // By 93 frames after Fire(1), the one-second beam has stopped and its line is off.
        Assert.False(beam.IsFiring);
        Assert.False(line.enabled);
    }

    [Fact]
    public void LaserBeamFiresOnItsFuseOrConstantly()
    {
        LaserBeam beam = Beam("Beam", Vector3.zero, Vector3.right);
        Host.Frame();
        // Waits 0.5 s, then fires for 0.25 s: not firing at frame 28 but already invoking, firing
        // by frame 32, stopped by frame 48.
        beam.InvokeFire(0.5f, 0.25f);
        Host.Run(28);
        Assert.False(beam.IsFiring);
        Assert.True(beam.IsInvokingOrFiring);
        Host.Run(4);
        Assert.True(beam.IsFiring);
        Host.Run(16);
        Assert.False(beam.IsFiring);
        beam.FireConstant();
        Host.Run(300);
        // A constant beam is still firing after 300 frames.
        Assert.True(beam.IsFiring);
    }

    [Fact]
    public void AReflectingShieldSendsAnEnemyBeamBackWhileItIsUp()
    {
        LaserBeam reflected = Beam("Reflected", Vector3.zero, Vector3.right, "Enemy");
        reflected.m_DirectionType = LaserBeam.DirectionType.Manual;
        PlayerShip player = Sprite("Player", "Player", Vector3.zero).gameObject.AddComponent<PlayerShip>();
        player.m_ShieldComponent = Make<ForceField>("Shield", f => { f.m_ShieldType = ForceField.ShieldType.Reflection; f.m_ReflectedBeam = reflected; });
        Sprite("Enemy", "Enemy", new Vector3(8, 0, 0));
        // The enemy beam at x 5 points at the player at the origin and hits only the Player layer.
        LaserBeam beam = Beam("Enemy beam", new Vector3(5, 0, 0), -Vector3.right, "Player");
        Host.Frame();
        beam.FireConstant();
        Host.Run(2);
        Assert.True(reflected.IsFiring);
        // The reflected beam starts at the shield and ends at 7.5, the face of the enemy's
        // collider at x 8.
        Near(new Vector3(7.5f, 0, 0), reflected.GetComponent<LineRenderer>().GetPosition(1));
        player.m_ShieldComponent.gameObject.SetActive(false);
        Host.Run(10);
        // Switching the shield off stops the reflected beam within 10 frames.
        Assert.False(reflected.IsFiring);
    }

    [Theory]
    [InlineData(false, true, true)]
    [InlineData(true, true, false)]
    [InlineData(false, false, false)]
    public void ALaserDetonatesOnlyWhatApplyDamageSaysIsDestroyed(bool bypass, bool colliderEnabled, bool destroyed)
    {
        // Health is 25. Bypassed damage or a disabled collider keeps the target alive through 30
        // frames of constant fire.
        SpriteBase target = Sprite("Target", "Enemy", Vector3.zero, s => { s.m_Health = 25; s.m_BypassDamage = bypass; s.m_ColliderEnabled = colliderEnabled; });
        LaserBeam beam = Beam("Beam", new Vector3(-5, 0, 0), Vector3.right, "Enemy");
        Host.Frame();
        beam.FireConstant();
        Host.Run(30);
        Assert.Equal(!destroyed, target.gameObject.activeSelf);
    }

    [Fact]
    public void LaserGunFiresOncePerDelayDetonatingAtTheHitAndDamagingUpwards()
    {
        SpriteBase target = Make<SpriteBase>("Target", s => { s.transform.position = new Vector3(6, 0, 0); s.m_Health = 50; });
        Make<BoxCollider>("Hull", c => c.transform.localPosition = Vector3.zero, target.transform);
        var line = MakePrefab<LineRenderer>("Shot", l => l.gameObject.AddComponent<RaycastProjectile>().m_DetonationPrefab = Host.Prefab("Blast"));
        var gun = Make<LaserGun>("Gun", g => { g.line = line; g.damage = 30; g.transform.rotation = Quaternion.LookRotation(Vector3.right); });
        Host.Frame();
        gun.Fire();
        // A second Fire in the same frame falls inside the gun's delay, so only one shot exists.
        gun.Fire();
        LineRenderer hit = Assert.Single(Object.FindObjectsOfType<RaycastProjectile>()).GetComponent<LineRenderer>();
        Near(new Vector3(5.5f, 0, 0), hit.GetPosition(1));
        // The hit, and the blast made from the detonation prefab, sit at x 5.5, the front face of
        // the unit collider on the child at x 6.
        Near(new Vector3(5.5f, 0, 0), Object.FindObjectsOfType<Transform>().Single(t => t.name == "Blast(Clone)").position);
        Assert.False(target.ApplyDamage(19));
        // The child collider's hit damaged its parent sprite: 50 - 30 = 20 health left, so 19 more
        // leaves 1, and 1 more destroys it.
        Assert.True(target.ApplyDamage(1));
        gun.transform.rotation = Quaternion.LookRotation(Vector3.up);
        Host.Run(61);
        gun.Fire();
        LineRenderer miss = Object.FindObjectsOfType<RaycastProjectile>().Single(r => r.GetComponent<LineRenderer>() != hit).GetComponent<LineRenderer>();
        // After 61 frames the gun fires again. Aimed up at nothing, its line ends 50 units away.
        Near(new Vector3(0, 50, 0), miss.GetPosition(1));
    }

    [Fact]
    public void LaserCannonDetonatesWhatTouchesItOnceFiredAndKillDetachesIt()
    {
        Transform mount = new GameObject("Mount").transform;
        var cannon = Make<LaserCannon>("Cannon", c => { c.gameObject.AddComponent<BoxCollider>().isTrigger = true; c.gameObject.AddComponent<Rigidbody>().isKinematic = true; }, mount);
        cannon.gameObject.SetActive(false);
        SpriteBase rock = Sprite("Rock", "Environment", Vector3.zero);
        Host.Run(2);
        // A cannon that is switched off touches nothing, so the rock survives two frames.
        Assert.True(rock.gameObject.activeSelf);
        cannon.Fire(1);
        Host.Frame();
        // Fire switches the cannon on, and a frame later the rock it overlaps has been detonated.
        Assert.False(rock.gameObject.activeSelf);
        cannon.Kill();
        Assert.False(cannon.gameObject.activeSelf);
        // Kill switches the cannon off and takes it out from under its mount.
        Assert.Null(cannon.transform.parent);
    }

    [Fact]
    public void HomingProjectileLocksATargetLayerSpriteAndTurnsTowardItAtItsBoostedSpeed()
    {
        MissionSpawnManager.DifficultyMultiplier = 2;
        var missile = Make<Projectile>("Missile", p =>
        {
            p.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            p.gameObject.AddComponent<HomingProjectile>().m_TurnToFaceSpeed = 90;
            // The trigger sphere of radius 3 is the area the missile scans for targets.
            p.GetComponent<SphereCollider>().radius = 3;
            p.GetComponent<SphereCollider>().isTrigger = true;
        });
        var homing = missile.GetComponent<HomingProjectile>();
        Sprite("Decoy", "Player", new Vector3(-7, -1, 0));
        SpriteBase enemy = Sprite("Enemy", "Enemy", new Vector3(-5, 2, 0));
        missile.Kill();
        Host.Frame();
        missile.Fire(new Vector3(-8, 0, 0), new Vector3(0.1f, 0, 0));
        Host.Frame();
        // The sprite on the Player layer is ignored and the Enemy-layer sprite is locked.
        Assert.Same(enemy, homing.m_Target);
        Vector3 direction = missile.m_SpriteBase.Direction;
        Assert.Equal(2.25f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, 2);
        // One frame turns the missile 2.25 degrees toward the enemy, and its speed stays 0.1.
        Assert.Equal(0.1f, direction.magnitude, 4);
        missile.Kill();
        Assert.Null(homing.m_Target);
        // Kill clears the target and disables the scan sphere. Firing again re-enables it and
        // locks the enemy anew.
        Assert.False(homing.m_SphereCollider.enabled);
        Host.Frame();
        missile.Fire(new Vector3(-8, 0, 0), new Vector3(0.1f, 0, 0));
        Assert.True(homing.m_SphereCollider.enabled);
        Host.Frame();
        Assert.Same(enemy, homing.m_Target);
        enemy.Kill();
        Host.Frame();
        // Once the target is killed, the missile drops it within a frame.
        Assert.Null(homing.m_Target);
    }

    [Fact]
    public void AnimateRotationSpinsOnceItsSpriteIsOnScreenAndNotWhilePaused()
    {
        SpriteBase.mMovementSpeedOffset = 2;
        var rock = Make<SpriteBase>("Rock", s => { s.gameObject.AddComponent<AnimateRotation>().m_rotationSpeed = new Vector3(0, 0, 30); s.transform.position = new Vector3(20, 0, 0); });
        Host.Run(5);
        // At x = 20 the rock is off screen and does not turn.
        Assert.Equal(0, rock.transform.eulerAngles.z, 3);
        rock.transform.position = Vector3.zero;
        Host.Run(15);
        // Worked: 30 degrees a second × 15/60 s × a speed offset of 2 gives 15 degrees.
        Assert.Equal(15, rock.transform.eulerAngles.z, 2);
        PauseButton.mGamePaused = true;
        Host.Run(5);
        // While paused, the rotation holds at 15 degrees.
        Assert.Equal(15, rock.transform.eulerAngles.z, 2);
    }
}
