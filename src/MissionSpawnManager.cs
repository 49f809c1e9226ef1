using UnityEngine;

/// <summary>
/// Mission spawn manager.
/// The primary manager for the current mission in which the game is occurring on.
/// </summary>
public partial class MissionSpawnManager : MonoBehaviour {

    //when in use of the editor, this can hold a value to specify which mission is being used.
    //only initial loaded mission in the game can be tested using this
    public bool m_UseDebugMission = false;
    public MissionMap.Missions m_DebugMission = MissionMap.Missions.Mission1;


    //current game mission being loaded
    public static MissionMap.Missions mCurrentMission;
    //type of the current game mission
    public static MissionType mCurrentMissionType;
    //the current spawn trigger for this mission
    private SpawnTrigger m_CurrentSpawnTrigger;

    [HideInInspector]
    public bool m_CheckpointTriggered;
    [HideInInspector]
    public BossManager m_BossManager;

    //instances of spawn triggers that make up each individual event in a game mission
    private SpawnTrigger[] m_SpawnTriggers;

    //seperate instances of certain AI types that spawn in the game
    private EnemyManager[] m_EnemyManagers = new EnemyManager[39];
    private bool[] m_InitializedEnemyManagers = new bool[39];

    //seperate instances of groupings of certain AI types that spawn as a group in the game
    private EnemyShipGroupManager[] m_EnemyShipGroupManagers = new EnemyShipGroupManager[1];
    private bool[] m_InitializedEnemyShipGroupManagers = new bool[39];

    //The minimum required duration in seconds that a player must spend in the game before succeeding in the mission
    [HideInInspector]
    public float m_TimeRequirement;

    //the total amount of enemies spawned in this mission
    [HideInInspector]
    public int m_TotalEnemies;

    public static MissionSpawnManager mSelf;

    void Awake()
    {
        // Each newly loaded scene replaces the static reference with its own manager.
        mSelf = this;
        //editor use only
        if(Application.isEditor && m_UseDebugMission)
        {
            // This only overrides the mission when running in the editor. Builds always use the
            // static mission that was set before the scene loaded.
            mCurrentMission = m_DebugMission;
        }

        // The mission type must be set before the triggers are loaded, because it decides whether
        // they are shuffled and what gets created.
        mCurrentMissionType = GetMissionType(mCurrentMission);
        m_SpawnTriggers = GetSpawnTriggersForMission(mCurrentMission);
        //henchmen battles can only play as a sequence, waiting for dead enemies is required as well
        if (mCurrentMissionType == MissionType.HenchmenBattle)
        {
            // The shuffle has to run before the duration and enemy count are worked out. The
            // duration depends on which trigger comes before each one.
            SortSpanTriggers(ref m_SpawnTriggers);
        }

        // The henchmen duration is worked out from the shuffled order, so it can differ between
        // loads of the same mission.
        m_TimeRequirement = GetMinimumMissionDuration(mCurrentMission, ref m_SpawnTriggers);
        m_TotalEnemies = GetTotalEnemies(mCurrentMission, ref m_SpawnTriggers);

        if (Application.isEditor)
        {
            print("m_TimeRequirement=" + m_TimeRequirement);
        }

        switch (mCurrentMissionType)
        {
            case MissionType.HenchmenBattle:
                CreateEnemies();
                CreateEnemyShipGroups();
                break;
            case MissionType.BossBattle:
                CreateBosses();
                break;
            case MissionType.Sequence:
                CreateEnemies();
                break;
        }

        // This runs last, after all creation is done, so assets used by the newly created units
        // are still referenced.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Gets the minimum mission duration.
    /// </summary>
    /// <returns>The minimum mission duration.</returns>
    public static float GetMinimumMissionDuration(MissionMap.Missions mission)
    {
        // This loads a fresh trigger array in its authored order, without the shuffle. Henchmen
        // results can therefore differ from the values Awake stores.
        SpawnTrigger[] triggers = GetSpawnTriggersForMission(mission);
        return GetMinimumMissionDuration(mission, ref triggers);
    }

    public static int GetTotalEnemies(MissionMap.Missions mission)
    {
        SpawnTrigger[] triggers = GetSpawnTriggersForMission(mission);
        return GetTotalEnemies(mission, ref triggers);
    }

    static float GetMinimumMissionDuration(MissionMap.Missions mission, ref SpawnTrigger[] triggers)
    {
        MissionType currentMissionType = GetMissionType(mission);
        switch (currentMissionType)
        {
            //a standard level mission
            case MissionType.Sequence:
                return 0.0f;
            //Each level mission is played in a linear order
            case MissionType.HenchmenBattle:
                float duration = 0.0f;
                for (int i = 0; i < triggers.Length; i++)
                {
                    if (i > 0)
                    {
                        // Time is only counted for a trigger that follows one waiting for dead
                        // enemies. For example, a spawn delay of 2.5 and an expected duration of
                        // 10 adds 13.5 seconds.
                        if (triggers[i - 1].m_TriggerType == TriggerType.waitForDeadEnemies)
                        {
                            duration += triggers[i].m_SpawnDelay;
                            duration += triggers[i].UnitExpectedDuration + 1.0f;
                        }
                    }
                }
                // The total is rounded to whole seconds before it is returned as a float, so 13.5
                // becomes 14.
                return Mathf.RoundToInt(duration);

                //a boss battle
            case MissionType.BossBattle:
                switch (mission)
                {
                    case MissionMap.Missions.Mission30:
                    case MissionMap.Missions.Mission36:
                        // Missions 30 and 36 share the same two-minute requirement. Any other boss
                        // mission falls through to sixty seconds.
                        return 120.0f;
                    case MissionMap.Missions.Mission42:
                        return 180.0f;
                    case MissionMap.Missions.Mission48:
                        return 240.0f;
                    default:
                        return 60.0f;
                }

        }
        return 0.0f;
    }

    static int GetTotalEnemies(MissionMap.Missions mission, ref SpawnTrigger[] triggers)
    {
        MissionType currentMissionType = GetMissionType(mission);

        switch (currentMissionType)
        {
            //a standard level mission
            case MissionType.Sequence:
                return 0;
            //Each level mission is played in a linear order
            case MissionType.HenchmenBattle:
                int total = 0;
                for (int e = 0; e < triggers.Length; e++)
                {
                    // Crate droppers are left out of the enemy total.
                    if (triggers[e].m_EnemyType != EnemyType.WaypointCrateDropper)
                    {
                        if (triggers[e].m_TriggerType == TriggerType.ShipGroup)
                        {
                            // Each ship group unit counts as two enemies, so 3 units add 6.
                            total += triggers[e].m_UnitsToSpawn * 2;
                        }
                        else
                        {
                            total += triggers[e].m_UnitsToSpawn;
                        }
                    }

                }
                return total;
        }
        return 0;
    }

    /// <summary>
    /// Sort the trigger's within a missions array by alterating between each checkpoint block 
    /// </summary>
    /// <param name="triggersToSort">Triggers to sequence.</param>
    static void SortSpanTriggers(ref SpawnTrigger[] triggersToSort)
    {
        System.Collections.Generic.List<SpawnTrigger> sortedTriggers = new System.Collections.Generic.List<
            SpawnTrigger>();
        System.Collections.Generic.List<SpawnTrigger> spawnTriggers = new System.Collections.Generic.List<
            SpawnTrigger>();

        int randomIndex = 0;

        for (int i = 0; i < triggersToSort.Length; i++)
        {
            // A checkpoint trigger closes its block. The shuffled triggers before it come first,
            // then the checkpoint itself, so checkpoints keep their relative order.
            if (triggersToSort[i].m_EndCheckpoint)
            {
                sortedTriggers.AddRange(spawnTriggers);
                sortedTriggers.Add(triggersToSort[i]);
                spawnTriggers.Clear();
            }
            else
            {
                if (spawnTriggers.Count > 0)
                {
                    randomIndex = Random.Range(0, spawnTriggers.Count + 1);
                    spawnTriggers.Insert(randomIndex, triggersToSort[i]);
                }
                else
                {
                    spawnTriggers.Add(triggersToSort[i]);
                }
            }
        }

        // Triggers after the last checkpoint marked as an end are held in spawnTriggers and never
        // added to sortedTriggers. A count mismatch here means those triggers are dropped from the
        // mission.
        if (triggersToSort.Length != sortedTriggers.Count)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError("triggersToSort: " + triggersToSort.Length + " finalTriggers: " + sortedTriggers.Count);
            }
        }
        triggersToSort = sortedTriggers.ToArray();
        spawnTriggers = null;
        sortedTriggers = null;
    }
}
