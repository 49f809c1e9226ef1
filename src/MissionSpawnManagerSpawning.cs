using UnityEngine;

public partial class MissionSpawnManager : MonoBehaviour
{
    // The difficulty that enemy speed, weapon delays and homing turn speed scale by.
    public static float DifficultyMultiplier = 1f;

    // The EnemyManager prefab of each EnemyType, in the enum's order.
    static readonly ResourcePathList.ResourceIndex[] mEnemyManagerPrefabs =
    {
        ResourcePathList.ResourceIndex.Enemy_Managers_PF_FighterManager_prefab,
        ResourcePathList.ResourceIndex.Enemy_Managers_PF_WaypointCrateDropperManager_prefab
    };

    //index of m_CurrentSpawnTrigger in m_SpawnTriggers
    private int m_SpawnTriggerIndex = -1;
    //scene time at which the current trigger began; its delay counts from here
    private float m_SpawnTriggerStart;
    //units of the current trigger launched so far
    private int m_UnitsSpawned;

    #region MISSION DATA

    /// <summary>
    /// Every sixth mission ends with a boss; the pattern missions, which end with a final
    /// sequence, play as a sequence; the rest are henchmen battles.
    /// </summary>
    static MissionType GetMissionType(MissionMap.Missions mission)
    {
        if (((int)mission + 1) % 6 == 0)
            return MissionType.BossBattle;
        if (EnvironmentList.IsPatternMission(mission))
            return MissionType.Sequence;
        return MissionType.HenchmenBattle;
    }

    /// <summary>
    /// A new array of the mission's triggers in their authored order. Boss battles have none: the
    /// boss plays until the time requirement has passed.
    /// </summary>
    static SpawnTrigger[] GetSpawnTriggersForMission(MissionMap.Missions mission)
    {
        switch (GetMissionType(mission))
        {
            case MissionType.Sequence:
                return new SpawnTrigger[]
                {
                    new SpawnTrigger { m_EnemyType = EnemyType.Fighter, m_UnitsToSpawn = 3, m_UnitSpawnGap = 0.5f, m_SpawnDelay = 1f },
                    new SpawnTrigger { m_TriggerType = TriggerType.waitForDeadEnemies }
                };
            case MissionType.HenchmenBattle:
                return new SpawnTrigger[]
                {
                    new SpawnTrigger { m_EnemyType = EnemyType.Fighter, m_UnitsToSpawn = 3, m_UnitSpawnGap = 0.5f, m_SpawnDelay = 1f },
                    new SpawnTrigger { m_TriggerType = TriggerType.ShipGroup, m_UnitsToSpawn = 1, m_SpawnDelay = 2f },
                    new SpawnTrigger { m_TriggerType = TriggerType.waitForDeadEnemies, m_EndCheckpoint = true },
                    new SpawnTrigger { m_TriggerType = TriggerType.UnitsAroundScreen, m_EnemyType = EnemyType.Fighter, m_UnitsToSpawn = 4, m_UnitSpawnGap = 0.5f, m_SpawnDelay = 1f },
                    new SpawnTrigger { m_EnemyType = EnemyType.WaypointCrateDropper, m_UnitsToSpawn = 1, m_SpawnDelay = 2f },
                    new SpawnTrigger { m_TriggerType = TriggerType.waitForDeadEnemies, m_EndCheckpoint = true }
                };
        }
        return new SpawnTrigger[0];
    }

    #endregion

    #region CREATION

    /// <summary>
    /// One EnemyManager for each enemy type the triggers launch.
    /// </summary>
    void CreateEnemies()
    {
        foreach (SpawnTrigger trigger in m_SpawnTriggers)
        {
            int type = (int)trigger.m_EnemyType;
            if ((trigger.m_TriggerType == TriggerType.Units || trigger.m_TriggerType == TriggerType.UnitsAroundScreen) && !m_InitializedEnemyManagers[type])
            {
                m_EnemyManagers[type] = (Instantiate(ResourcePathList.GetObject(mEnemyManagerPrefabs[type])) as GameObject).GetComponent<EnemyManager>();
                m_InitializedEnemyManagers[type] = true;
            }
        }
    }

    /// <summary>
    /// The one kind of ship group, when a trigger launches groups.
    /// </summary>
    void CreateEnemyShipGroups()
    {
        foreach (SpawnTrigger trigger in m_SpawnTriggers)
        {
            if (trigger.m_TriggerType == TriggerType.ShipGroup && !m_InitializedEnemyShipGroupManagers[0])
            {
                m_EnemyShipGroupManagers[0] = (Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Enemy_Managers_PF_ShipGroupManager_prefab)) as GameObject).GetComponent<EnemyShipGroupManager>();
                m_InitializedEnemyShipGroupManagers[0] = true;
            }
        }
    }

    void CreateBosses()
    {
        m_BossManager = (Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Boss_Managers_PF_BossManager_prefab)) as GameObject).GetComponent<BossManager>();
    }

    #endregion

    #region TRIGGERS

    void Start()
    {
        NextSpawnTrigger();
    }

    void NextSpawnTrigger()
    {
        m_SpawnTriggerIndex++;
        m_CurrentSpawnTrigger = m_SpawnTriggerIndex < m_SpawnTriggers.Length ? m_SpawnTriggers[m_SpawnTriggerIndex] : null;
        m_SpawnTriggerStart = LevelManager.mSceneInfo.m_Time;
        m_UnitsSpawned = 0;
    }

    void Update()
    {
        if (PauseButton.mGamePaused)
            return;
        if (m_CurrentSpawnTrigger == null)
        {
            // The last trigger is done; the mission completes once its time requirement has passed.
            if (LevelManager.mSceneInfo.m_Time >= m_TimeRequirement)
                LevelManager.mSelf.m_MissionComplete = true;
        }
        else if (LevelManager.mSceneInfo.m_Time >= m_SpawnTriggerStart + m_CurrentSpawnTrigger.m_SpawnDelay && RunSpawnTrigger(m_CurrentSpawnTrigger))
        {
            if (m_CurrentSpawnTrigger.m_EndCheckpoint)
                m_CheckpointTriggered = true;
            NextSpawnTrigger();
        }
    }

    /// <summary>
    /// Runs the trigger for this frame; true once it is done. Units the pool cannot launch yet are
    /// tried again on the next frames; ship groups launch one unit gap apart.
    /// </summary>
    bool RunSpawnTrigger(SpawnTrigger trigger)
    {
        switch (trigger.m_TriggerType)
        {
            case TriggerType.Units:
                m_UnitsSpawned += m_EnemyManagers[(int)trigger.m_EnemyType].ManualSpawn(trigger.m_UnitsToSpawn - m_UnitsSpawned, trigger.m_UnitSpawnGap);
                break;
            case TriggerType.UnitsAroundScreen:
                m_UnitsSpawned += m_EnemyManagers[(int)trigger.m_EnemyType].ManualSpawnAroundScreen(trigger.m_UnitsToSpawn - m_UnitsSpawned, trigger.m_UnitSpawnGap);
                break;
            case TriggerType.ShipGroup:
                if (LevelManager.mSceneInfo.m_Time >= m_SpawnTriggerStart + trigger.m_SpawnDelay + m_UnitsSpawned * trigger.m_UnitSpawnGap)
                {
                    m_EnemyShipGroupManagers[0].ManualSpawn();
                    m_UnitsSpawned++;
                }
                break;
            case TriggerType.waitForDeadEnemies:
                for (int i = 0; i < m_EnemyManagers.Length; i++)
                    if (m_InitializedEnemyManagers[i] && !m_EnemyManagers[i].AreAllShipsAvailable())
                        return false;
                for (int i = 0; i < m_EnemyShipGroupManagers.Length; i++)
                    if (m_InitializedEnemyShipGroupManagers[i] && !m_EnemyShipGroupManagers[i].AreAllShipsAvailable())
                        return false;
                return true;
        }
        return m_UnitsSpawned >= trigger.m_UnitsToSpawn;
    }

    #endregion
}
