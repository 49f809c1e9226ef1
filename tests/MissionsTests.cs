/*
 * Drives whole missions through the scene. ManagerPrefabs registers the manager prefabs that the
 * resource list hands back. Mission sets the static current mission before it creates a
 * MissionSpawnManager, and the tests then step frames with Host and count the active EnemyShip
 * components. Private static rules of MissionSpawnManager are reached by reflection through Call.
 * The environment and backdrop tests set the current mission before any component is made. The
 * asteroid tests give an AsteroidSpawnManager fixed ranges, so each burst has exact counts and
 * gaps.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using M = MissionMap.Missions;
using R = ResourcePathList.ResourceIndex;

/// <summary>Missions and their triggers, the environment a mission builds, its backdrops and the
/// asteroid bursts, on a scene with a camera looking at the play plane (x -10.27..10.27, y -5.77..5.77).</summary>
public class MissionsTests : PlayPlaneTest
{

    /// <summary>
    /// FindObjectsOfType skips inactive objects, so these counts see only ships and managers that
    /// are active, not ones sitting unused.
    /// </summary>
    static EnemyShip[] Ships() { return Object.FindObjectsOfType<EnemyShip>(); }
    static int Count<T>() where T : Component { return Object.FindObjectsOfType<T>().Length; }
    /// <summary>
    /// The cast requires the resource list to hand back a GameObject for the index. Each call adds
    /// a fresh component of type T to that object.
    /// </summary>
    static T Loaded<T>(R index) where T : Component { return ((GameObject)ResourcePathList.GetObject(index)).AddComponent<T>(); }

    /// <summary>The manager prefabs that Resources hands out, as the game's would be.</summary>
    static void ManagerPrefabs(int fighters)
    {
        // Pairs each manager prefab with its pool size: the fighter manager gets the fighters
        // argument and the crate dropper gets one ship.
        foreach (var (index, ships) in new[] { (R.Enemy_Managers_PF_FighterManager_prefab, fighters), (R.Enemy_Managers_PF_WaypointCrateDropperManager_prefab, 1) })
        {
            var manager = Loaded<EnemyManager>(index);
            manager.gameObject.AddComponent<MeshRenderer>();
            manager.m_EnemyShipPrefab = MakePrefab<EnemyShip>("Ship", s => { s.gameObject.AddComponent<BoxCollider>(); s.m_ShipDirection = Vector3.zero; });
            manager.m_TotalEnemies = ships;
            manager.m_UnitOffset = new Vector2(0, 1);
        }
        // The group prefab gets two child ships at local (0,0,0) and (1,1,0), each with a
        // MeshRenderer.
        var group = MakePrefab<EnemyShipGroup>("Group");
        for (int i = 0; i < 2; i++)
            MakePrefab<EnemyShip>("Ship" + i, s => { s.transform.localPosition = new Vector3(i, i, 0); s.gameObject.AddComponent<MeshRenderer>(); }, group.transform);
        var groups = Loaded<EnemyShipGroupManager>(R.Enemy_Managers_PF_ShipGroupManager_prefab);
        groups.m_EnemyShipGroupPrefab = group;
        groups.m_TotalEnemies = 1;
        // x = 11 is past the right edge of the play plane (10.27), so groups start off screen.
        groups.transform.position = new Vector3(11, 0, 0);
        Loaded<BossManager>(R.Boss_Managers_PF_BossManager_prefab);
    }

    /// <summary>
    /// Order matters here. The prefabs are registered and mCurrentMission is set before Make, so
    /// the spawner sees both as it starts.
    /// </summary>
    static MissionSpawnManager Mission(M mission, int fighters = 4)
    {
        ManagerPrefabs(fighters);
        MissionSpawnManager.mCurrentMission = mission;
        return Make<MissionSpawnManager>("Mission");
    }

    /// <summary>
    /// Ships() returns its array before any kill, so the loop still visits every ship even though
    /// killing one can switch it off.
    /// </summary>
    static void KillAll() { foreach (EnemyShip ship in Ships()) ship.m_SpriteBase.Kill(); }

    /// <summary>The last trigger waits for dead enemies: the mission stays open until they die.</summary>
    void CompletesOnceAllShipsAreDead()
    {
        // Sixty frames pass and the mission stays open while ships live. After KillAll, two frames
        // are enough for it to complete.
        Host.Run(60);
        Assert.False(m_Level.IsMissionComplete);
        KillAll();
        Host.Run(2);
        Assert.True(m_Level.IsMissionComplete);
    }

    /// <summary>A henchmen mission's time follows the trigger its shuffle puts after the first
    /// checkpoint: 3 s for the crate dropper, 4 s for the fighters around the screen.</summary>
    [Theory]
    [InlineData(M.Mission2, MissionType.HenchmenBattle, new float[] { 3, 4 }, 4, 9, 2, 1)]
    [InlineData(M.Mission3, MissionType.Sequence, new float[] { 0 }, 0, 0, 1, 0)]
    [InlineData(M.Mission30, MissionType.BossBattle, new float[] { 120 }, 120, 0, 0, 0)]
    public void MissionSetUpItsFiguresAndTheManagersItsTypeNeeds(M mission, MissionType type, float[] times, float authoredTime, int enemies, int managers, int groupManagers)
    {
        var spawner = Mission(mission);
        Assert.Equal(type, MissionSpawnManager.mCurrentMissionType);
        // Contains, not Equal, because the henchmen shuffle decides which trigger follows the
        // first checkpoint. Mission3 and Mission30 each allow a single value.
        Assert.Contains(spawner.m_TimeRequirement, times);
        // This is the public overload that takes only the mission, as opposed to the private one
        // reached through Call below.
        Assert.Equal(authoredTime, MissionSpawnManager.GetMinimumMissionDuration(mission));
        Assert.Equal(enemies, spawner.m_TotalEnemies);
        Assert.Equal(enemies, MissionSpawnManager.GetTotalEnemies(mission));
        Assert.Equal(managers, Count<EnemyManager>());
        Assert.Equal(groupManagers, Count<EnemyShipGroupManager>());
        // Only a boss battle gets a boss manager, both as a field on the spawner and as an object
        // in the scene.
        Assert.Equal(type == MissionType.BossBattle, spawner.m_BossManager != null);
        Assert.Equal(type == MissionType.BossBattle ? 1 : 0, Count<BossManager>());
    }

    [Fact]
    public void HenchmenTriggersRunBlockByBlockUntilTheMissionCompletes()
    {
        Random.seed = 3;   // where the fighters around the screen come from
        var spawner = Mission(M.Mission2);
        // Each block in either order, then its checkpoint: a ship group of two (2 s) and 3
        // fighters (1 s, 0.5 s apart); then a crate dropper (2 s) and 4 fighters around the screen.
        Host.Run(55);
        // Fifty-five frames in, the first block has launched nothing.
        Assert.Empty(Ships());
        Host.Run(250);
        // By 305 frames the first block is fully out: the group's two ships plus three fighters
        // make five.
        Assert.Equal(5, Ships().Length);
        Host.Run(60);
        // The checkpoint waits for dead enemies, so it stays unset while those five live. It is
        // set within one frame of killing them.
        Assert.False(spawner.m_CheckpointTriggered);
        KillAll();
        Host.Frame();
        Assert.True(spawner.m_CheckpointTriggered);
        Host.Run(55);
        Assert.Empty(Ships());
        Host.Run(250);
        EnemyShip[] ships = Ships();
        // The second block also totals five: the crate dropper's one ship plus four fighters
        // around the screen.
        Assert.Equal(5, ships.Length);
        Assert.All(ships, s => Assert.False(CameraHelper.mScreenBounds3D.Contains(s.transform.position)));
        // None of the five starts on screen, and at least one is left of the right edge. So the
        // fighters come from around the screen, not only from past the right side.
        Assert.Contains(ships, s => s.transform.position.x < CameraHelper.mScreenBounds3D.m_Right);
        CompletesOnceAllShipsAreDead();
    }

    [Fact]
    public void SequenceLaunchesWhatThePoolHoldsAndTheRestOnceShipsAreFree()
    {
        // The fighter pool holds only two ships, fewer than the sequence asks for.
        Mission(M.Mission3, 2);
        Host.Run(130);
        EnemyShip[] ships = Ships();
        Assert.Equal(2, ships.Length);
        ships[0].m_SpriteBase.Kill();
        Host.Frame();
        // One frame after a kill, the freed ship is launched again, so two ships are active once
        // more.
        Assert.Equal(2, Ships().Length);
        CompletesOnceAllShipsAreDead();
    }

    [Fact]
    public void BossBattleCompletesOnlyOnceItsTimeRequirementHasPassed()
    {
        Mission(M.Mission6);
        // 59 * 60 frames fall short of the boss battle's time requirement. Ninety more frames
        // carry it past, and the mission completes.
        Host.Run(59 * 60);
        Assert.False(m_Level.IsMissionComplete);
        Host.Run(90);
        Assert.True(m_Level.IsMissionComplete);
    }

    /// <summary>
    /// Defaults give a trigger that spawns no units, with no delay or gap, for fighters, and that
    /// ends no checkpoint.
    /// </summary>
    static SpawnTrigger T(TriggerType type, int units = 0, float delay = 0, float gap = 0, EnemyType enemy = EnemyType.Fighter, bool checkpoint = false)
    {
        return new SpawnTrigger { m_TriggerType = type, m_UnitsToSpawn = units, m_SpawnDelay = delay, m_UnitSpawnGap = gap, m_EnemyType = enemy, m_EndCheckpoint = checkpoint };
    }

    static object Call(string method, params object[] args)
    {
        // NonPublic | Static skips the public GetMinimumMissionDuration overload, so the lookup is
        // not ambiguous. Any exception from the method arrives wrapped by Invoke.
        return typeof(MissionSpawnManager).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
    }

    [Fact]
    public void HenchmenRulesOrderDurationCountEnemiesAndDropTriggersAfterTheLastCheckpoint()
    {
        SpawnTrigger wait = T(TriggerType.waitForDeadEnemies), five = T(TriggerType.Units, 5, 2.5f, 2), group = T(TriggerType.ShipGroup, 3);
        // Only a trigger after a wait counts: 2.5 + 5 x 2 + 1 = 13.5, rounded to 14.
        Assert.Equal(14f, Call("GetMinimumMissionDuration", M.Mission2, new[] { group, wait, five }));
        // Here the group follows the wait and the units trigger before it is ignored, so the
        // duration comes out as 1.
        Assert.Equal(1f, Call("GetMinimumMissionDuration", M.Mission2, new[] { five, wait, group }));
        // Groups count two ships a unit; crate droppers are left out.
        Assert.Equal(11, Call("GetTotalEnemies", M.Mission2, new[] { five, group, T(TriggerType.Units, 4, enemy: EnemyType.WaypointCrateDropper) }));
        // A boss mission counts no enemies even when given unit triggers.
        Assert.Equal(0, Call("GetTotalEnemies", M.Mission30, new[] { five }));

        SpawnTrigger a = T(TriggerType.Units, 1), b = T(TriggerType.Units, 2), check = T(TriggerType.waitForDeadEnemies, checkpoint: true);
        // A block's triggers come out in either order before its checkpoint.
        Random.seed = 3;
        // Each run gets a new array in the same starting order, so only the shuffle varies.
        var orders = new System.Collections.Generic.HashSet<SpawnTrigger>();
        for (int i = 0; i < 20; i++)
        {
            var args = new object[] { new[] { a, b, check, group, five } };
            // Invoke copies ref arguments back into args, so args[0] holds the result whether the
            // array was sorted in place or replaced.
            Call("SortSpanTriggers", args);
            var sorted = (SpawnTrigger[])args[0];
            Assert.Equal(new[] { a, b }, sorted.Take(2).OrderBy(t => t.m_UnitsToSpawn));
            // Only a, b and the checkpoint remain. The group and five triggers after the last
            // checkpoint are dropped.
            Assert.Equal(new[] { check }, sorted.Skip(2));
            orders.Add(sorted[0]);
        }
        // Over twenty seeded runs, both a and b come first at least once, so the block order
        // really varies.
        Assert.Equal(2, orders.Count);
    }

    /// <summary>
    /// Seven pattern prefabs, Pattern0 to Pattern6. A copy made from one is named with "(Clone)",
    /// which the theory data matches.
    /// </summary>
    static PatternSpawnManager[] Patterns() { return Enumerable.Range(0, 7).Select(i => MakePrefab<PatternSpawnManager>("Pattern" + i)).ToArray(); }

    [Theory]
    [InlineData(M.Mission22, "PF_PaleIcePlanetManager(Clone)", 0, null, false)]
    [InlineData(M.Mission9, null, 2, "Pattern1(Clone)", true)]
    [InlineData(M.Mission45, null, 0, "Pattern6(Clone)", true)]
    public void EnvironmentBuildsTheMissionsPlanetSpritesAndFinalSequence(M mission, string planet, int sprites, string pattern, bool backdrop)
    {
        MissionSpawnManager.mCurrentMission = mission;
        var rocks = Make<ProjectileManager>("Rocks", p => { p.m_ProjectilePrefab = MakePrefab<Projectile>("Rock", r => r.gameObject.AddComponent<MeshRenderer>()); p.m_TotalProjectiles = 1; p.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual; });
        // A one-rock manual pool at the origin. It is moved to one unit past the right edge only
        // for missions that get a final pattern.
        rocks.transform.position = Vector3.zero;
        var overlays = Make<ScrollingBackgroundOverlaysLoaded>("Backdrop", o =>
        {
            o.m_BackgroundRenderer = Make<MeshRenderer>("Base");
            o.m_TransparentBackgroundRenderer = Make<MeshRenderer>("Layers");
            o.m_RotatingBackgroundRenderers = new MeshRenderer[0];
        });
        BackgroundSpriteManager[] prefabs = { MakePrefab<BackgroundSpriteManager>("Asteroids"), MakePrefab<BackgroundSpriteManager>("Comets") };
        var environment = Make<EnvironmentList>("Environment", e => { e.m_PatternSpawnManagers = Patterns(); e.m_BackgroundSpriteManagers = prefabs.ToArray(); });
        // One frame lets the environment build before the scene's object names are read.
        Host.Frame();
        string[] names = Object.FindObjectsOfType<GameObject>().Select(g => g.name).ToArray();
        Assert.Equal(planet != null, names.Contains(planet));
        Assert.Equal(sprites, Count<BackgroundSpriteManager>());
        Assert.Equal(sprites, environment.m_BackgroundSpriteManagers.Count(s => !prefabs.Contains(s)));
        // The null-conditional gives null when no final sequence manager was set, which matches
        // the null pattern in the Mission22 row.
        Assert.Equal(pattern, environment.m_FinalSequenceManager?.name);
        Assert.Equal(pattern != null ? CameraHelper.mScreenBounds3D.m_Right + 1 : 0, rocks.transform.position.x, 3);
        Assert.Equal(backdrop, overlays.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(M.Mission1, QualityLevel.Fastest, null, null, null)]
    [InlineData(M.Mission2, QualityLevel.Simple, "BaseStars", "Mission2_LightAndDarkBlueNebula BaseStarsThinnedx1 BaseStarsThinnedx2", "Mission2_SpiralUniverse")]
    [InlineData(M.Mission9, QualityLevel.Fantastic, "Mission7_YellowStars", "Mission9_GradientYellowAndRedNebula Mission9_AsteroidField ScatteredAsteroids BaseStarsThinnedx1 BaseStarsThinnedx2 BaseStarsThinnedx3 BaseStarsThinnedx4", null)]
    public void LoadedBackdropGivesEachMissionItsLayersAndSwitchesOffWhatGetsNone(M mission, QualityLevel quality, string opaque, string layers, string rotating)
    {
        MissionSpawnManager.mCurrentMission = mission;
        // Quality is read from PlayerPrefs under "QualityLevel". No frame runs before the asserts,
        // so the backdrop has picked its materials while Make switched it on.
        PlayerPrefs.SetInt("QualityLevel", (int)quality);
        var overlays = Make<ScrollingBackgroundOverlaysLoaded>("Backdrop", o =>
        {
            o.m_BackgroundRenderer = Make<MeshRenderer>("Base");
            o.m_TransparentBackgroundRenderer = Make<MeshRenderer>("Layers");
            o.m_RotatingBackgroundRenderers = new[] { Make<MeshRenderer>("Spin0"), Make<MeshRenderer>("Spin1") };
        });
        MeshRenderer bg = overlays.m_BackgroundRenderer, stack = overlays.m_TransparentBackgroundRenderer;
        // An inactive renderer maps to null, so a null expectation means that layer is switched
        // off. Mission1 on Fastest turns all three off.
        Assert.Equal(opaque, bg.gameObject.activeSelf ? bg.sharedMaterial.name : null);
        // Material names are joined with spaces in the renderer's order, so the test checks both
        // the layer stack and its order.
        Assert.Equal(layers, stack.gameObject.activeSelf ? string.Join(" ", stack.sharedMaterials.Select(m => m.name)) : null);
        Assert.All(overlays.m_RotatingBackgroundRenderers, r => Assert.Equal(rotating, r.gameObject.activeSelf ? r.sharedMaterial.name : null));
    }

    static Material[] Materials(string prefix, int count)
    {
        // Each material and its texture share the name prefix + index, so the assertions can read
        // back which entry was chosen.
        return Enumerable.Range(0, count).Select(i => new Material { name = prefix + i, mainTexture = new Texture { name = prefix + i } }).ToArray();
    }

    [Fact]
    public void InspectorBackdropSetsTheMissionsLayersAndUnloadsTheTexturesItNoLongerUses()
    {
        MissionSpawnManager.mCurrentMission = M.Mission9;
        Material[] opaque = Materials("O", 42), stars = Materials("S", 12), nebulae = Materials("N", 39);
        // These are the textures of the materials Mission9 picks: opaque 6, star 4 and nebulae 3
        // and 9.
        Texture[] kept = { opaque[6].mainTexture, stars[4].mainTexture, nebulae[3].mainTexture, nebulae[9].mainTexture };
        Texture[] unused = { opaque[0].mainTexture, stars[0].mainTexture, nebulae[10].mainTexture };
        var overlays = Make<ScrollingBackgroundOverlays>("Backdrop", o =>
        {
            o.m_BackgroundRenderer = Make<MeshRenderer>("Base");
            o.m_TransparentBackgroundRenderer = Make<MeshRenderer>("Layers");
            o.m_RotatingBackgroundRenderers = new[] { Make<MeshRenderer>("Spin") };
            o.m_ScrollingOpaqueBGMaterials = opaque;
            o.m_ScrollingStarMaterials = stars;
            o.m_ScrollingNebulaMaterials = nebulae;
        });
        Assert.Equal("O6", overlays.m_BackgroundRenderer.sharedMaterial.mainTexture.name);
        Assert.Equal(new[] { "S4", "N3", "N9" }, overlays.m_TransparentBackgroundRenderer.sharedMaterials.Select(m => m.mainTexture.name));
        // The nebula in the second transparent slot gets a horizontal scroll speed of 0.06.
        Assert.Equal(0.06f, nebulae[9].GetFloat("_offsetSpeedX"));
        Assert.False(overlays.m_RotatingBackgroundRenderers[0].gameObject.activeSelf);
        Assert.All(kept, t => Assert.True(t != null));
        // Unity's overloaded == reports destroyed objects as null, so these textures were unloaded
        // even though the arrays still reference them.
        Assert.All(unused, t => Assert.True(t == null));
        // Once the layers are set, the nebula material list is dropped.
        Assert.Null(overlays.m_ScrollingNebulaMaterials);
    }

    /// <summary>
    /// Fixed ranges make every burst two rocks, bursts two seconds apart and rocks half a second
    /// apart. The pool of five sits on the spawner's own object. Velocity x is between -0.1 and
    /// -0.05, and y is within ±0.01.
    /// </summary>
    static AsteroidSpawnManager Asteroids(M minimum)
    {
        var rock = MakePrefab<Projectile>("Rock", r => r.gameObject.AddComponent<MeshRenderer>());
        return Make<AsteroidSpawnManager>("Asteroids", a =>
        {
            var pool = a.gameObject.AddComponent<ProjectileManager>();
            pool.m_ProjectilePrefab = rock;
            pool.m_TotalProjectiles = 5;
            a.m_MinimumMission = minimum;
            a.m_AsteroidsPerBurst = new MinMax { m_Min = 2, m_Max = 2 };
            a.m_BurstGap = new MinMaxF { m_Min = 2, m_Max = 2 };
            a.m_UnitGap = new MinMaxF { m_Min = 0.5f, m_Max = 0.5f };
            a.m_Velocity = new MinMaxVector3 { m_Min = new Vector3(-0.1f, -0.01f, 0), m_Max = new Vector3(-0.05f, 0.01f, 0) };
        });
    }

    /// <summary>
    /// Every active projectile, seen through its SpriteBase, so the asserts can read position and
    /// direction.
    /// </summary>
    static SpriteBase[] Flying() { return Object.FindObjectsOfType<Projectile>().Select(p => p.m_SpriteBase).ToArray(); }

    [Fact]
    public void AsteroidBurstsLaunchOneUnitGapApartFromPastTheRightEdgeUntilReset()
    {
        MissionSpawnManager.mCurrentMission = M.Mission6;
        // Mission6 is at or past the minimum of Mission5, so the spawner runs.
        var spawner = Asteroids(M.Mission5);
        Host.Run(50);
        Assert.Empty(Flying());
        while (Flying().Length == 0) Host.Frame();
        // The first rock starts 0.1 past the right edge of the screen.
        Assert.Equal(CameraHelper.mScreenBounds3D.m_Right + 0.1f, Flying()[0].transform.position.x, 3);
        Host.Run(15);
        // The second rock of the burst follows one unit gap later, between 15 and 45 frames after
        // the first.
        Assert.Single(Flying());
        Host.Run(30);
        Assert.Equal(2, Flying().Length);
        Assert.All(Flying(), s => Assert.True(s.Direction.x >= -0.1f && s.Direction.x <= -0.05f && Mathf.Abs(s.Direction.y) <= 0.01f));
        Host.Run(65);
        Assert.Equal(2, Flying().Length);
        Host.Run(45);
        // By 155 frames after the first rock, the next burst's two rocks are out as well, and the
        // first two still fly.
        Assert.Equal(4, Flying().Length);
        spawner.ResetAll();
        // ResetAll returns every rock at once.
        Assert.Empty(Flying());
        Host.Run(110);
        Assert.Empty(Flying());
        Host.Run(20);
        // After the reset, nothing launches for 110 frames. The first rock appears by frame 130.
        Assert.Single(Flying());
    }

    [Fact]
    public void AsteroidsStayOffBeforeTheirMinimumMission()
    {
        MissionSpawnManager.mCurrentMission = M.Mission4;
        var spawner = Asteroids(M.Mission5);
        Host.Run(300);
        // Before its minimum mission, the spawner switches its own object off, so nothing ever
        // launches.
        Assert.False(spawner.gameObject.activeSelf);
        Assert.Empty(Flying());
    }
}
