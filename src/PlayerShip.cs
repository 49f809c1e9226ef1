/*
 * Sets itself as the scene's reachable player ship, builds three projectile pools on wake, and
 * plays weapon sounds at the ship's position. Each pool is filled from its prefab, and every
 * instance is killed as soon as it exists, so the pool starts with no shot in flight. Other code
 * reads mSelf, m_IsAlive and m_Transform: a turret, for example, turns toward m_Transform only
 * while m_IsAlive is set.
 */
using UnityEngine;

/// <summary>
/// The player's ship: whether it lives and fires, its shield, the projectile pools its weapon
/// mounts fire from, and its weapon sounds.
/// </summary>
public class PlayerShip : MonoBehaviour
{
    public static PlayerShip mSelf;

    public UniversalProjectile m_CannonPrefab;
    public UniversalProjectile m_GunnerPrefab;
    public UniversalProjectile m_MissilePrefab;
    public int m_CannonPoolSize = 20;
    public int m_GunnerPoolSize = 10;
    public int m_MissilePoolSize = 10;

    public AudioClip m_CannonSound;
    public AudioClip m_GunnerSound;
    public AudioClip m_RocketLaunchSound;

    public ForceField m_ShieldComponent;

    [HideInInspector]
    public bool m_IsAlive = true;
    [HideInInspector]
    public bool m_IsPlayerFiring;
    [HideInInspector]
    public Transform m_Transform;

    [HideInInspector]
    public UniversalProjectile[] m_UniversalProjectiles_Cannon;
    [HideInInspector]
    public UniversalProjectile[] m_UniversalProjectiles_Gunner;
    [HideInInspector]
    public UniversalProjectile[] m_UniversalProjectiles_Missile;

    void Awake()
    {
        mSelf = this;
        // Cached before the pools are built; PlayAudio and other scripts read it on every call.
        m_Transform = transform;
        m_UniversalProjectiles_Cannon = CreatePool(m_CannonPrefab, m_CannonPoolSize);
        m_UniversalProjectiles_Gunner = CreatePool(m_GunnerPrefab, m_GunnerPoolSize);
        m_UniversalProjectiles_Missile = CreatePool(m_MissilePrefab, m_MissilePoolSize);
    }

    /// <summary>
    /// A ship without this kind of projectile keeps no pool, which WeaponMount.ResetAll allows for.
    /// </summary>
    UniversalProjectile[] CreatePool(UniversalProjectile prefab, int size)
    {
        if (prefab == null)
            return null;
        // A size of 0 gives an empty array rather than null; only a missing prefab leaves the pool
        // null.
        UniversalProjectile[] pool = new UniversalProjectile[size];
        for (int i = 0; i < size; i++)
        {
            pool[i] = (UniversalProjectile)Instantiate(prefab);
            // Killing each new instance right away means no pooled shot starts out spawned.
            pool[i].m_Projectile.Kill();
        }
        return pool;
    }

    public void PlayAudio_Cannon()
    {
        PlayAudio(m_CannonSound);
    }

    public void PlayAudio_Gunner()
    {
        PlayAudio(m_GunnerSound);
    }

    public void PlayAudio_RocketLaunch()
    {
        PlayAudio(m_RocketLaunchSound);
    }

    void PlayAudio(AudioClip clip)
    {
        // Plays nothing when sound is off; otherwise it uses the shared volume.
        if (SharedCode.GameOptions.mSoundOn)
            AudioSource.PlayClipAtPoint(clip, m_Transform.position, SharedCode.GameOptions.SoundVolume);
    }
}
