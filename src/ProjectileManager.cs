using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools projectile sprites (asteroids and the like) and launches them from this object's mesh
/// area just past the right screen edge: on a random timer, or only when asked.
/// </summary>
public class ProjectileManager : MonoBehaviour
{
    public enum ManageSpawnType
    {
        Automatic,
        Manual
    }

    public ManageSpawnType m_ManageSpawnType = ManageSpawnType.Automatic;

    public Projectile m_ProjectilePrefab;
    public int m_TotalProjectiles;

    //auto SPAWN
    public MinMaxF m_SpawnGap = new MinMaxF();
    public MinMaxVector3 m_Velocity = new MinMaxVector3();
    float m_NextSpawn;

    static List<ProjectileManager> mManagers = new List<ProjectileManager>();

    private MeshRenderer m_MeshRenderer;
    private Bounds m_MeshBounds;
    private Transform m_Transform;
    private Vector3 m_PrefabSize;
    Projectile[] m_Projectiles;

    void Awake()
    {
        mManagers.Add(this);
        m_Transform = transform;
        m_MeshRenderer = GetComponent<MeshRenderer>();
        m_Projectiles = new Projectile[m_TotalProjectiles];
        for (int i = 0; i < m_TotalProjectiles; i++)
        {
            m_Projectiles[i] = (Projectile)Instantiate(m_ProjectilePrefab);
            if (i == 0)
                m_PrefabSize = m_Projectiles[i].GetComponentInChildren<MeshRenderer>().bounds.size;
            m_Projectiles[i].gameObject.SetActive(false);
        }
        AdjustOutsideScreen();
    }

    void OnDestroy()
    {
        mManagers.Remove(this);
    }

    /// <summary>
    /// Moves every manager just past the right screen edge, for the current screen.
    /// </summary>
    public static void AdjustAllManagersOutsideScreen()
    {
        foreach (ProjectileManager manager in mManagers)
            manager.AdjustOutsideScreen();
    }

    public void AdjustOutsideScreen()
    {
        Vector3 v = m_Transform.position;
        v.x = CameraHelper.mScreenBounds3D.m_Right + 1F;
        m_Transform.position = v;
        // The mesh only marks the launch area; its bounds are read again after the move.
        if (m_MeshRenderer != null)
        {
            m_MeshBounds = m_MeshRenderer.bounds;
            m_MeshRenderer.enabled = false;
        }
    }

    void Start()
    {
        ResetAll();
    }

    public void ResetAll()
    {
        foreach (Projectile projectile in m_Projectiles)
            projectile.Kill();
        m_NextSpawn = LevelManager.mSceneInfo.m_Time + m_SpawnGap.RandomF;
    }

    void Update()
    {
        if (PauseButton.mGamePaused || m_ManageSpawnType != ManageSpawnType.Automatic)
            return;
        if (LevelManager.mSceneInfo.m_Time > m_NextSpawn)
        {
            ForceSpawn(m_Velocity.RandomVector3, GetLaunchPosition(1f));
            m_NextSpawn = LevelManager.mSceneInfo.m_Time + m_SpawnGap.RandomF;
        }
    }

    /// <summary>
    /// A random point of the launch area, kept sizeMargin projectile heights inside the top and
    /// bottom screen edges.
    /// </summary>
    public Vector3 GetLaunchPosition(float sizeMargin)
    {
        Vector3 pos = m_Transform.position;
        if (m_MeshRenderer != null)
            pos = new Vector3(Random.Range(m_MeshBounds.min.x, m_MeshBounds.max.x), Random.Range(m_MeshBounds.min.y, m_MeshBounds.max.y), Random.Range(m_MeshBounds.min.z, m_MeshBounds.max.z));
        float margin = m_PrefabSize.y * sizeMargin;
        pos.y = Mathf.Clamp(pos.y, CameraHelper.mScreenBounds3D.m_Bottom + margin, CameraHelper.mScreenBounds3D.m_Top - margin);
        return pos;
    }

    /// <summary>
    /// Launches the first free projectile; when none is free, nothing is launched.
    /// </summary>
    public void ForceSpawn(Vector3 velocity, Vector3 position)
    {
        foreach (Projectile projectile in m_Projectiles)
        {
            if (projectile.m_SpriteBase.m_Available)
            {
                projectile.Fire(position, velocity);
                return;
            }
        }
    }
}
