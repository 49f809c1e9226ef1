/*
 * Pools enemy ships and launches them in lines from a random point inside the manager's hidden
 * mesh area. Awake instantiates m_TotalEnemies ships from the prefab, deactivates them and
 * measures the first one, and Start moves the area just past the right screen edge. In Automatic
 * mode, Update calls AutoSpawn once scene time passes a random interval after the last launch;
 * callers use the ManualSpawn overloads or ManualSpawnAroundScreen. Each launch slot takes the
 * first ship whose SpriteBase reports m_Available and gives it a position and a staggered delay,
 * while GetLaunchPosition keeps the whole line on screen.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{    
    public enum SpawnType
    {
        Automatic,
        Manual
        
    }
    public SpawnType m_SpawnType
        = SpawnType.Manual;

    public EnemyShip m_EnemyShipPrefab;
    public int m_TotalEnemies;
    
    public int m_UnitsPerSpawn = 1;
    public float m_UnitSpawnGap;
    public Vector2 m_UnitOffset;
    public bool m_AlternateOffset;
    
    //auto SPAWN
    public float m_minSpawnTime = 1;
    /// <summary>
    /// Upper end of the random wait that ResetAutoSpawn draws; with the defaults, each automatic
    /// wave follows the previous launch by 1 to 2 seconds.
    /// </summary>
    public float m_maxSpawnTime = 2;
    /// <summary>
    /// Scene time of the most recent launch; Update fires once scene time exceeds m_LastSpawn +
    /// m_SpawnTime.
    /// </summary>
    float m_LastSpawn;

    private MeshRenderer m_MeshRenderer;
    /// <summary>
    /// World bounds of the manager's mesh, read in Awake and again after AdjustOutsideScreen moves
    /// it; launch points are drawn from this box and checked against it.
    /// </summary>
    private Bounds m_MeshBounds;
    private Transform m_Transform;
    float m_SpawnTime;

    private Vector3 m_PrefabSize;
    Bounds m_prefabBounds;

    /// <summary>
    /// Points value copied from the first pooled ship's SpriteBase; stays 0 when that ship has
    /// none.
    /// </summary>
    int m_CalculatedPointsPerEnemy;
    EnemyShip[] m_EnemyShips;    
 

    void Awake()
    {        
        m_MeshRenderer = GetComponent<MeshRenderer>();
        m_MeshBounds = m_MeshRenderer.bounds;
        // The mesh only marks the spawn area, so it is hidden once its bounds are cached.
        m_MeshRenderer.enabled = false;
        m_Transform = transform;
        // The pool has a fixed size; once every ship is out, further spawn requests place nothing.
        m_EnemyShips = new EnemyShip[m_TotalEnemies];
        for (int i = 0; i < m_TotalEnemies; i++)
        {
            m_EnemyShips[i] = (EnemyShip)Instantiate(m_EnemyShipPrefab);
            // Only the first instance is measured, so every ship is assumed to share its size and
            // points.
            if (i == 0)
            {
                // A collider's bounds are preferred; without a collider, the first child
                // MeshRenderer gives the size.
                if (m_EnemyShips[i].GetComponent<Collider>() != null)
                     m_prefabBounds = m_EnemyShips[i].GetComponent<Collider>().bounds;
                else
                     m_prefabBounds = m_EnemyShips[i].GetComponentInChildren<MeshRenderer>().bounds;
                m_PrefabSize = m_prefabBounds.size;

                if (m_EnemyShips[i].m_SpriteBase != null)
                    m_CalculatedPointsPerEnemy = m_EnemyShips[i].m_SpriteBase.m_Points;
            }
            m_EnemyShips[i].gameObject.SetActive(false);
        }
    }

    public int CalculatedPointsPerEnemy
    {
        get
        {
            return m_CalculatedPointsPerEnemy;
        }
    }
    

    /// <summary>
    /// Moves the area to one unit past the screen's right edge, keeping its y and z. It then
    /// re-reads the bounds, because moving the transform shifts the world-space box that launch
    /// points come from.
    /// </summary>
    public void AdjustOutsideScreen()
    {                        
        Vector3 v = m_Transform.position;
        v.x = CameraHelper.mScreenBounds3D.m_Right + 1F;
        m_Transform.position = v;
        m_MeshBounds = m_MeshRenderer.bounds;
        m_MeshRenderer.enabled = false;
    }

    
    
    void Start()
    {
        // Placement must come first so that later launches use the moved bounds.
        AdjustOutsideScreen();
        ResetAutoSpawn();
        ResetAll();
    }

    /// <summary>
    /// Starts a new automatic wait from the current scene time; in Manual mode the timer is left
    /// untouched. Float Random.Range can return either end, so a 1 to 2 range gives waits from 1.0
    /// to 2.0 seconds.
    /// </summary>
    void ResetAutoSpawn()
    {
        if (m_SpawnType == SpawnType.Automatic)
        {
            m_LastSpawn = LevelManager.mSceneInfo.m_Time;
            m_SpawnTime = (Random.Range(m_minSpawnTime, m_maxSpawnTime));
        }
    }

    

    /// <summary>
    /// Kills every pooled ship and resets its weapons and pending invokes so all ships return to
    /// the pool, then restarts the automatic timer.
    /// </summary>
    public void ResetAll()
    {        
        foreach (EnemyShip enemyShip in m_EnemyShips)
        {
            enemyShip.m_SpriteBase.Kill();
            enemyShip.ResetAll();
        }
        ResetAutoSpawn();
    }

    void Update()
    {
        if (PauseButton.mGamePaused)
            return;
        if (m_SpawnType == SpawnType.Automatic)
        {
            // The timer restarts whether or not AutoSpawn's own checks let a wave out, so a
            // blocked wave waits a fresh random interval.
            if (LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn)
            {
                AutoSpawn();
                ResetAutoSpawn();
            }
        }
    }


    /// <summary>
    /// Picks a random point in the cached area. Where needed, it shrinks the per-unit y spacing and
    /// moves the start so that unitsPerSpawn units stepped by unitOffset.y fit on screen. Example:
    /// with screen height 10, prefab height 1 and 4 units at -3, the total of 12 exceeds the
    /// allowed 8, so the spacing becomes -2; a start below bottom + 9 is raised to bottom + 9.
    /// unitOffset is passed by ref so the caller steps with the clamped spacing.
    /// </summary>
    Vector3 GetLaunchPosition(int unitsPerSpawn, ref Vector2 unitOffset)
    {

        Vector3 pos = m_Transform.position;
        if (m_MeshRenderer != null)
        {
            pos = new Vector3(
                                        Random.Range(m_MeshBounds.min.x, m_MeshBounds.max.x),
                                        Random.Range(m_MeshBounds.min.y, m_MeshBounds.max.y),
                                        Random.Range(m_MeshBounds.min.z, m_MeshBounds.max.z)
                                    );
        }
        float totalOffset = Mathf.Abs(unitsPerSpawn * unitOffset.y);
        // Zero spacing counts as downward, so the bottom check applies to it.
        bool randomUp = (unitOffset.y > 0);
        if (totalOffset > CameraHelper.mScreenBounds3D.m_Bounds.size.y - (m_PrefabSize.y * 2))
        {
            totalOffset = CameraHelper.mScreenBounds3D.m_Bounds.size.y - (m_PrefabSize.y * 2);
            unitOffset.y = totalOffset / unitsPerSpawn;
            if (!randomUp)
                unitOffset.y *= -1;
        }

        // Ships flagged m_IgnoreScreenBounds get no vertical shift and may start partly off
        // screen; only the first pooled ship is consulted.
        if (m_EnemyShips[0].m_SpriteBase != null && !m_EnemyShips[0].m_SpriteBase.m_IgnoreScreenBounds)
        {            
            if (randomUp && pos.y + totalOffset + m_PrefabSize.y > CameraHelper.mScreenBounds3D.m_Top)
            {
                pos.y = CameraHelper.mScreenBounds3D.m_Top - (totalOffset + m_PrefabSize.y);
            }
            else if (!randomUp && pos.y - Mathf.Abs(totalOffset) - m_PrefabSize.y < CameraHelper.mScreenBounds3D.m_Bottom)
            {
                pos.y = CameraHelper.mScreenBounds3D.m_Bottom + totalOffset + m_PrefabSize.y;
            }
        }



        return pos;
    }

    /// <summary>
    /// Integer Random.Range(0,4) yields 0 to 3 and picks one edge. The ship goes two prefab heights
    /// or widths beyond that edge at a random point along it, with z left at 0.
    /// </summary>
    Vector3 GetScreenBorderPosition()
    {
        Vector3 pos = Vector3.zero;

        switch(Random.Range(0,4))
        {
            case 0://top
                pos.x = Random.Range(CameraHelper.mScreenBounds3D.m_Left, CameraHelper.mScreenBounds3D.m_Right); ;
                pos.y = CameraHelper.mScreenBounds3D.m_Top + (m_prefabBounds.size.y * 2);
                break;
            case 1://bottom
                pos.x = Random.Range(CameraHelper.mScreenBounds3D.m_Left, CameraHelper.mScreenBounds3D.m_Right); ;
                pos.y = CameraHelper.mScreenBounds3D.m_Bottom - (m_prefabBounds.size.y * 2);
                break;
            case 2://left
                pos.y = Random.Range(CameraHelper.mScreenBounds3D.m_Bottom, CameraHelper.mScreenBounds3D.m_Top);
                pos.x = CameraHelper.mScreenBounds3D.m_Left - (m_prefabBounds.size.x * 2);
                break;            
            case 3://right
                pos.y = Random.Range(CameraHelper.mScreenBounds3D.m_Bottom, CameraHelper.mScreenBounds3D.m_Top);
                pos.x = CameraHelper.mScreenBounds3D.m_Right + (m_prefabBounds.size.x * 2);
                break;
        }
        return pos;
    }

    /// <summary>
    /// Tests only x and y against the cached area; points exactly on an edge count as inside.
    /// </summary>
    bool IsLaunchPositionInBounds(Vector3 position)
    {

        if (m_MeshRenderer != null)
        {
            if (position.x < m_MeshBounds.min.x ||
            position.x > m_MeshBounds.max.x ||
            position.y < m_MeshBounds.min.y ||
            position.y > m_MeshBounds.max.y)
            {
                return false;
            }
        }

        return true;



    }
    /// <summary>
    /// A stricter y-only test that demands a full prefab height of room above and below the point.
    /// </summary>
    bool IsLaunchPositionInBoundsY(Vector3 position)
    {

        if (m_MeshRenderer != null)
        {

            if (position.y - m_PrefabSize.y < m_MeshBounds.min.y ||
            position.y + m_PrefabSize.y > m_MeshBounds.max.y)
            {
                return false;
            }
        }
        return true;



    }

    

    /// <summary>
    /// Rechecks the timer and also requires a living player, an unfinished mission and every pooled
    /// ship back in the pool, so a new wave never starts while any ship is still out.
    /// </summary>
    public void AutoSpawn()
    {
        
        if (LevelManager.mSceneInfo.m_Time > m_SpawnTime + m_LastSpawn && PlayerShip.mSelf.m_IsAlive && AreAllShipsAvailable() && !LevelManager.mSelf.IsMissionComplete)
        {
            
            // Flipping the field itself makes consecutive waves mirror each other; the local copy
            // below absorbs any clamping.
            if (m_AlternateOffset)
                m_UnitOffset *= -1;
            
            Vector2 unitOffset = m_UnitOffset;
            Vector3 pos = GetLaunchPosition(m_UnitsPerSpawn, ref unitOffset);
            for (int i = 0; i < m_UnitsPerSpawn; i++)
            {
                
                for (int j = 0; j < m_EnemyShips.Length; j++)
                {
                    
                    // The first free ship takes this slot; if none is free, the slot is skipped
                    // but the position still advances.
                    if (m_EnemyShips[j].m_SpriteBase.m_Available)
                    {
                        // The delay grows with the slot: with a 0.5 gap, the third unit (i = 2)
                        // appears after 1 second.
                        m_EnemyShips[j].Spawn(pos, i * m_UnitSpawnGap);
                        m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                        break;
                    }
                }

                pos.x += unitOffset.x;
                pos.y += unitOffset.y;
                // Once the line leaves the area, a new random start is drawn, sized for
                // m_UnitsPerSpawn - i units.
                if (!IsLaunchPositionInBounds(pos))
                {
                    pos = GetLaunchPosition(m_UnitsPerSpawn - i, ref unitOffset);
                }
            }
        }
    }

    /// <summary>
    /// The same line launch as AutoSpawn, but without its timer, player or pool checks, so it can
    /// run while earlier ships are still out.
    /// </summary>
    public void ManualSpawn()
    {
        if (m_AlternateOffset)
            m_UnitOffset *= -1;
        Vector2 unitOffset = m_UnitOffset;
        Vector3 pos = GetLaunchPosition(m_UnitsPerSpawn, ref unitOffset);
        for (int i = 0; i < m_UnitsPerSpawn; i++)
        {
            for (int j = 0; j < m_EnemyShips.Length; j++)
            {
                if (m_EnemyShips[j].m_SpriteBase.m_Available)
                {
                    m_EnemyShips[j].Spawn(pos, i * m_UnitSpawnGap);
                    m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                    break;
                }
            }

            pos.x += unitOffset.x;
            pos.y += unitOffset.y;
            if (!IsLaunchPositionInBounds(pos))
            {
                pos = GetLaunchPosition(m_UnitsPerSpawn - i, ref unitOffset);
            }
        }
    }

    /* ManualSpawn's purpose is to always
     * Force Unity to return if the Spawn
     * Was successful or not.      
     */
    public int ManualSpawn(int unitsToSpawn, float unitSpawnGap)
    {
        // Count and gap come from the caller, not the fields; the return value is how many ships
        // actually launched, which is fewer than unitsToSpawn when the pool runs dry.
        if (m_AlternateOffset)
            m_UnitOffset *= -1;
        int spawnedCount = 0;
        Vector2 unitOffset = m_UnitOffset;
        Vector3 pos = GetLaunchPosition(unitsToSpawn, ref unitOffset);
        for (int i = 0; i < unitsToSpawn; i++)
        {
            for (int j = 0; j < m_EnemyShips.Length; j++)
            {
                if (m_EnemyShips[j].m_SpriteBase.m_Available)
                {
                    m_EnemyShips[j].Spawn(pos, i * unitSpawnGap);
                    m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                    spawnedCount++;
                    break;
                }
            }

            pos.x += unitOffset.x;
            pos.y += unitOffset.y;
            if (!IsLaunchPositionInBounds(pos))
            {
                pos = GetLaunchPosition(unitsToSpawn - i, ref unitOffset);
            }
        }
        return spawnedCount;
    }

    /// <summary>
    /// Each ship gets its own random screen-edge point; the offset pattern and m_AlternateOffset
    /// are not used.
    /// </summary>
    public int ManualSpawnAroundScreen(int unitsToSpawn, float unitSpawnGap)
    {        
        int spawnedCount = 0;
        for (int i = 0; i < unitsToSpawn; i++)
        {
            for (int j = 0; j < m_EnemyShips.Length; j++)
            {
                if (m_EnemyShips[j].m_SpriteBase.m_Available)
                {
                    m_EnemyShips[j].Spawn(GetScreenBorderPosition(), i * unitSpawnGap);
                    m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                    spawnedCount++;
                    break;
                }
            }
        }
        return spawnedCount;
    }

    /// <summary>
    /// True when the pool is empty or when every ship's SpriteBase is available.
    /// </summary>
    public bool AreAllShipsAvailable()
    {
        for (int j = 0; j < m_EnemyShips.Length; j++)
            if (!m_EnemyShips[j].m_SpriteBase.m_Available)
                return false;
        return true;

    }

    void OnDisable()
    {
        CancelInvoke();
    }


}
