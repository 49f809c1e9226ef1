/*
 * Keeps a pool of m_TotalEnemies ship groups that are instantiated and deactivated in Awake, and
 * ManualSpawn launches the first available group at the manager's own position. ResetAll kills and
 * resets every group so that all of them report available again.
 */
using UnityEngine;

public class EnemyShipGroupManager : MonoBehaviour
{
    public enum SpawnType
    {
        Automatic,
        Manual

    }
    public SpawnType m_SpawnType
        = SpawnType.Manual;

    public EnemyShipGroup m_EnemyShipGroupPrefab;
    public int m_TotalEnemies;
    float m_LastSpawn;

    private Transform m_Transform;
    float m_SpawnTime;
    
    private Vector3 m_PrefabExtents;
    Bounds m_prefabBounds;
    

    EnemyShipGroup[] m_EnemyShipGroups;

    void Awake()
    {

        m_Transform = transform;
        m_EnemyShipGroups = new EnemyShipGroup[m_TotalEnemies];
        for (int i = 0; i < m_TotalEnemies; i++)
        {
            m_EnemyShipGroups[i] = (EnemyShipGroup)Instantiate(m_EnemyShipGroupPrefab);
            if (i == 0)
            {
                // Measured once, from the first group's first child mesh, and taken to hold for
                // all groups.
                m_prefabBounds = m_EnemyShipGroups[i].GetComponentInChildren<MeshRenderer>().bounds;
                m_PrefabExtents = m_prefabBounds.extents;
            }
            m_EnemyShipGroups[i].gameObject.SetActive(false);
        }
    }


    public void ResetAll()
    {
        foreach (EnemyShipGroup enemyShipGroup in m_EnemyShipGroups)
        {
            enemyShipGroup.Kill();
            enemyShipGroup.ResetAll();
        }
    }

    public void ManualSpawn()
    {
        foreach (EnemyShipGroup enemyShipGroup in m_EnemyShipGroups)
        {
            // Launches only one group per call; when none is available, nothing happens and
            // m_LastSpawn keeps its old value.
            if (enemyShipGroup.Available)
            {
                enemyShipGroup.Spawn(m_Transform.position);
                m_LastSpawn = LevelManager.mSceneInfo.m_Time;
                break;
            }
        }
    }

    /// <summary>
    /// True when every pooled group has all its ships back, or when the pool is empty.
    /// </summary>
    public bool AreAllShipsAvailable()
    {
        for (int j = 0; j < m_EnemyShipGroups.Length; j++)
            if (!m_EnemyShipGroups[j].Available)
                return false;
        return true;

    }

    void OnDisable()
    {
        CancelInvoke();
    }
}
