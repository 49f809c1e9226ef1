/*
 * Wraps an enemy driven by SpriteBase: it caches its optional weapon, turret, child-spawning and
 * seek components, and lets managers launch it at a world or local position after an optional
 * delay. A launch marks the SpriteBase unavailable at once, then SpawnShip applies the direction
 * and spawns the sprite. SpriteBase spawn, kill and detonate events are forwarded as OnSpawn,
 * OnKill and OnDetonate messages to the components on this object. Base movement scales with
 * MissionSpawnManager.DifficultyMultiplier, and CancelInvoke in ResetAll and OnDisable drops any
 * pending delayed spawn or seek.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteBase))]
public class EnemyShip : MonoBehaviour
{
    /// <summary>
    /// Per-frame movement handed to SpriteBase.SetDirection; Awake scales it and the three-argument
    /// Spawn overwrites it.
    /// </summary>
    public Vector3 m_ShipDirection
        = new Vector3(-.03F,0F,0F);

    Transform m_Transform;



    [HideInInspector]
    public EnemyPrimaryWeaponController m_PrimaryWeapon;
    [HideInInspector]
    public EnemyLaserWeaponController m_LaserWeapon;
    [HideInInspector]
    public EnemyTurretController m_EnemyTurretController;
    [HideInInspector]
    public EnemyBurstChildController m_EnemyBurstChildController;
    [HideInInspector]
    public EnemyDropChildController m_EnemyDropChildController;
    
    [HideInInspector]
    public SpriteBase m_SpriteBase;
    /// <summary>
    /// Guards AttachEvents so handlers are added only once, however often it runs.
    /// </summary>
    bool m_EventsAttached;
    public bool m_Debug;

    [HideInInspector]
    public EnemySeek m_EnemySeek;

    [HideInInspector]
    public Transform m_SpawnSource;

    void Awake()
    {
        m_SpriteBase = GetComponent<SpriteBase>();
        m_PrimaryWeapon = GetComponent<EnemyPrimaryWeaponController>();
        m_LaserWeapon = GetComponent<EnemyLaserWeaponController>();
        m_EnemyTurretController = GetComponentInChildren<EnemyTurretController>();
        m_Transform = transform;
        m_EnemySeek = GetComponent<EnemySeek>();
        m_EnemyBurstChildController = GetComponent<EnemyBurstChildController>();
        m_EnemyDropChildController = GetComponent<EnemyDropChildController>();
        // The multiplier is clamped to 1..3 and halved: 1 gives (-.015,0,0), while 3 or more gives
        // (-.045,0,0).
        m_ShipDirection *= Mathf.Clamp (MissionSpawnManager.DifficultyMultiplier,1,3) * .5f;
    }

    /// <summary>
    /// Cuts the delay by one twelfth per multiplier step: a delay of 2 with multiplier 3 gives 2 -
    /// 2*.5*.5 = 1.5, and multiplier 6 halves it.
    /// </summary>
    public static float OffsetWeaponDelaysforDifficulty(float delay)
    {
        return delay - (delay * .5f * (MissionSpawnManager.DifficultyMultiplier / 6f));
    }

    // Use this for initialization
    void Start()
    {
        // Subscribing also happens in the spawn paths, since pooled copies start inactive and can
        // be spawned before Start runs.
        AttachEvents();
        if (m_Debug)
        {
            SpawnShip();
        }
    }

    public void ResetAll()
    {
        if (m_PrimaryWeapon != null)
            m_PrimaryWeapon.ResetAll();
        if (m_LaserWeapon != null)
            m_LaserWeapon.ResetAll();
        if(m_EnemyBurstChildController != null)
            m_EnemyBurstChildController.ResetAll();
        if(m_EnemyDropChildController != null)
            m_EnemyDropChildController.ResetAll();
        CancelInvoke();
    }

    // Update is called once per frame
    void Update()
    {


    }

    #region event attach
    bool AttachEvents()
    {
        if (!m_EventsAttached)
        {
            m_SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
            m_SpriteBase.OnSpriteDetonate += new SpriteBase.OnSpriteDetonate_EventHandler(m_SpriteBase_OnSpriteDetonate);
            m_SpriteBase.OnSpriteKill += new SpriteBase.OnSpriteKill_EventHandler(m_SpriteBase_OnSpriteKill);
            m_EventsAttached = true;
        }
        return m_EventsAttached;

    }

    void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
    {
        // DontRequireReceiver stops SendMessage from logging an error when no component handles
        // the message.
        gameObject.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
    }

    void m_SpriteBase_OnSpriteKill(SpriteBase sender)
    {
        gameObject.SendMessage("OnKill", SendMessageOptions.DontRequireReceiver);
    }

    void m_SpriteBase_OnSpriteDetonate(SpriteBase sender)
    {
        gameObject.SendMessage("OnDetonate", SendMessageOptions.DontRequireReceiver);
    }
    #endregion


    public void TogglePrimaryWeapons(bool enabled)
    {
        if (m_PrimaryWeapon != null)
            m_PrimaryWeapon.enabled = enabled;
    }

    public void ToggleLaserWeapons(bool enabled)
    {
        if (m_LaserWeapon != null)
            m_LaserWeapon.enabled = enabled;
    }

    public void FirePrimaryWeapons()
    {
        if (m_PrimaryWeapon != null)
            m_PrimaryWeapon.FirePrimaryWeapons();
    }

    public void FireLasers()
    {
        if (m_LaserWeapon != null)
            m_LaserWeapon.FireLasers();
    }

    #region SPAWN
    

    public void Spawn(Vector3 position)
    {
        Spawn(position, 0);
    }
    public void Spawn(Vector3 position, float spawnDelay)
    {
        Spawn(position, spawnDelay, m_ShipDirection);
    }

    public void Spawn(Vector3 position, float spawnDelay, Vector3 direction)
    {
        m_ShipDirection = direction;
        if (!AttachEvents())
            return;

        // Marked unavailable before any delay, so pool searches skip this ship while its spawn is
        // pending.
        m_SpriteBase.m_Available = false;

        m_Transform.position = position;

        // A positive delay defers SpawnShip through Invoke, which ResetAll or OnDisable can
        // cancel; zero or a negative delay spawns at once.
        if (spawnDelay > 0)
            Invoke("SpawnShip", spawnDelay);
        else
            SpawnShip();
    }

    public void SpawnLocal(Vector3 localPosition)
    {
        SpawnLocal(localPosition,0);
    }

    /// <summary>
    /// Places the SpriteBase's transform relative to its parent and keeps the current
    /// m_ShipDirection, which EnemyShipGroup sets before calling.
    /// </summary>
    public void SpawnLocal(Vector3 localPosition, float spawnDelay)
    {
        AttachEvents();
        m_SpriteBase.m_Available = false;

        m_SpriteBase.m_Transform.localPosition = localPosition;

        if (spawnDelay > 0)
            Invoke("SpawnShip", spawnDelay);
        else
            SpawnShip();
    }


    void SpawnShip()
    {
        m_SpriteBase.SetDirection(m_ShipDirection);
        m_SpriteBase.Spawn();
        // Runs after SpriteBase.Spawn, so the spawn source's position overrides the position the
        // caller set.
        if (m_SpawnSource != null)
            m_SpriteBase.m_Transform.position = m_SpawnSource.position;
    }


    #endregion

    /// <summary>
    /// The turret child is hidden along with the ship so it stays inactive while pooled; OnEnable
    /// shows it again.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke();
        if (m_EnemyTurretController != null)
            m_EnemyTurretController.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        if (m_EnemyTurretController != null)
            m_EnemyTurretController.gameObject.SetActive(true);
    }

    public void FacePlayer()
    {
        if (PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)
            SharedCode.RotateZTowardsObject(m_SpriteBase.m_Transform, PlayerShip.mSelf.m_Transform, 360, 1);

    }

    /// <summary>
    /// Turns seeking off now and back on after fuse seconds; a CancelInvoke before then leaves it
    /// off.
    /// </summary>
    public void QueueSeek(float fuse)
    {
        if (m_EnemySeek != null)
            m_EnemySeek.enabled = false;

        Invoke("EnableSeek", fuse);
    }

    void EnableSeek()
    {
        if (m_EnemySeek != null)
            m_EnemySeek.enabled = true;
    }
}
