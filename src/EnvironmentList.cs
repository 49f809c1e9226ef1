/*
 * Builds the mission's scene dressing: planet managers, background sprite managers and a pattern
 * spawn manager, each chosen by MissionSpawnManager.mCurrentMission. Building runs in Awake in a
 * player build and in Start inside the editor, and is skipped for prototype and tutorial scenes.
 * The static mSelf points to the latest instance, and m_FinalSequenceManager holds the pattern
 * manager it created.
 */
using UnityEngine;

/// <summary>
/// Load at start for proto type
/// load at building the scene for real one
/// </summary>
public class EnvironmentList : MonoBehaviour
{

    public enum BackgroundSpriteSet
    {
        Asteroids,
        Commets
    }

    public static EnvironmentList mSelf;
    public bool m_IsProtoType = false;    
    public bool m_IsTutorialScene = false;
    public PatternSpawnManager[] m_PatternSpawnManagers;
    public BackgroundSpriteManager[] m_BackgroundSpriteManagers;
    /// <summary>
    /// Set by CreatePlanets for missions whose planet replaces the scrolling overlay; Start reads
    /// it only after CreateAll has run, in either Awake or Start.
    /// </summary>
    private bool m_DisableScrollingBG = false;

    [HideInInspector]
    public PatternSpawnManager m_FinalSequenceManager;



    void Awake()
    {
        mSelf = this;                       
        if (!m_IsProtoType && !Application.isEditor)
            CreateAll();        
    }

    private void CreateAll()
    {
        if (!m_IsTutorialScene)
        {            
            CreatePlanets();
            CreateBackgroundSprites();
            CreatePatternSpawnManagers();
        }
    }


    void CreatePlanets()
    {
        m_DisableScrollingBG = false;
        // Missions not listed get no planet; only Mission1 and Mission22 also turn off the
        // scrolling background.
        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission1:
                 Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_EarthManager_prefab));
                 m_DisableScrollingBG = true;
                break;
            case MissionMap.Missions.Mission22:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_PaleIcePlanetManager_prefab));
                m_DisableScrollingBG = true;
                break;
            case MissionMap.Missions.Mission28:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_PurpleIcePlanetManager_prefab));
                break;
            case MissionMap.Missions.Mission31:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_BrightFushiaSunManager_prefab));
                break;
            case MissionMap.Missions.Mission44:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_DarkSunManager_prefab));
                break;
            case MissionMap.Missions.Mission48:
                Instantiate(ResourcePathList.GetObject(ResourcePathList.ResourceIndex.Planet_Managers_PF_LargeBrightSunManager_prefab));
                break;
        }
    }

    void CreateBackgroundSprites()
    {
        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission3:
            case MissionMap.Missions.Mission15:
            case MissionMap.Missions.Mission17:
            case MissionMap.Missions.Mission9:
                // Prefab references in the array are replaced by their scene copies, so later
                // reads see the instances; these missions need at least two entries.
                m_BackgroundSpriteManagers[0] = Instantiate(m_BackgroundSpriteManagers[0]) as BackgroundSpriteManager;
                m_BackgroundSpriteManagers[1] = Instantiate(m_BackgroundSpriteManagers[1]) as BackgroundSpriteManager;
                break;

            case MissionMap.Missions.Mission2:
            case MissionMap.Missions.Mission21:
            case MissionMap.Missions.Mission27:
                m_BackgroundSpriteManagers[0] = Instantiate(m_BackgroundSpriteManagers[0]) as BackgroundSpriteManager;
                break;


        }
    }

    /// <summary>
    /// Lists the same eight missions that GetPatternSpawnManagerPrefabForMission maps, so the two
    /// switches must change together.
    /// </summary>
    public static bool IsPatternMission(MissionMap.Missions mission)
    {
        switch (mission)
        {
            case MissionMap.Missions.Mission3:
                return true;
            case MissionMap.Missions.Mission9:
                return true;
            case MissionMap.Missions.Mission15:
                return true;
            case MissionMap.Missions.Mission21:
                return true;
            case MissionMap.Missions.Mission27:
                return true;
            case MissionMap.Missions.Mission33:
                return true;
            case MissionMap.Missions.Mission39:
                return true;
            case MissionMap.Missions.Mission45:
                return true;


        }
        return false;
    }

    /// <summary>
    /// Returns null for missions without a pattern; Mission33, Mission39 and Mission45 share entry
    /// 6, so the array needs at least seven entries.
    /// </summary>
    public PatternSpawnManager GetPatternSpawnManagerPrefabForMission(MissionMap.Missions mission)
    {
        switch (mission)
        {


            case MissionMap.Missions.Mission3:
                return m_PatternSpawnManagers[0];

            case MissionMap.Missions.Mission9:
                return m_PatternSpawnManagers[1];

            case MissionMap.Missions.Mission15:
                return m_PatternSpawnManagers[2];

            case MissionMap.Missions.Mission21:
                return m_PatternSpawnManagers[3];

            case MissionMap.Missions.Mission27:
                return m_PatternSpawnManagers[4];

            case MissionMap.Missions.Mission33:
            case MissionMap.Missions.Mission39:
            case MissionMap.Missions.Mission45:
                return m_PatternSpawnManagers[6];
        }
        return null;
    }

    

    void CreatePatternSpawnManagers()
    {

        PatternSpawnManager patternSpawnManagerPrefab = GetPatternSpawnManagerPrefabForMission(MissionSpawnManager.mCurrentMission);
        if (patternSpawnManagerPrefab != null)
        {
            m_FinalSequenceManager = Instantiate(patternSpawnManagerPrefab) as PatternSpawnManager;
            ProjectileManager.AdjustAllManagersOutsideScreen();
        }

    }

    void Start()
    {
        // The inverse of Awake's editor check, so exactly one of the two builds per run.
        if (!m_IsProtoType && Application.isEditor)
            CreateAll();

        // When this flag is set, ScrollingBackgroundOverlaysLoaded.mSelf must already exist.
        if (m_DisableScrollingBG)
            ScrollingBackgroundOverlaysLoaded.mSelf.gameObject.SetActive(false);
    }

    void Update()
    {

    }   
}
