/*
 * Keeps a pool of shots made in Awake. While its ship is on screen and the game is not paused,
 * Update fires the first available shot from the ship's position once the fire delay has passed
 * since the last shot. Spawning, firing and ResetAll all restart the timer.
 */
using UnityEngine;

/// <summary>
/// An enemy ship's guns. While enabled and on screen it fires a shot from its own pool every fire
/// delay, which rising difficulty shortens.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class EnemyPrimaryWeaponController : MonoBehaviour
{
    public Projectile m_ProjectilePrefab;
    public int m_PoolSize = 3;
    public Vector3 m_ShotVelocity = new Vector3(-0.1f, 0f, 0f);
    public float m_FireDelay = 2f;

    Projectile[] m_Projectiles;
    SpriteBase m_SpriteBase;
    float m_LastFired;

    void Awake()
    {
        m_SpriteBase = GetComponent<SpriteBase>();
        m_FireDelay = EnemyShip.OffsetWeaponDelaysforDifficulty(m_FireDelay);
        // A pool of 3 allows at most three shots in flight from one ship.
        m_Projectiles = new Projectile[m_PoolSize];
        for (int i = 0; i < m_PoolSize; i++)
        {
            m_Projectiles[i] = (Projectile)Instantiate(m_ProjectilePrefab);
            // Each shot is killed straight away, so it appears only when fired.
            m_Projectiles[i].Kill();
        }
    }

    void OnSpawn()
    {
        m_LastFired = LevelManager.mSceneInfo.m_Time;
    }

    void Update()
    {
        // Strictly greater: with a delay of 2 and the last shot at 10, it fires on the first frame
        // after 12.
        if (!PauseButton.mGamePaused && m_SpriteBase.m_CurrentlyInScreen && LevelManager.mSceneInfo.m_Time > m_LastFired + m_FireDelay)
            FirePrimaryWeapons();
    }

    public void FirePrimaryWeapons()
    {
        for (int i = 0; i < m_Projectiles.Length; i++)
        {
            if (m_Projectiles[i].m_SpriteBase.m_Available)
            {
                m_Projectiles[i].Fire(m_SpriteBase.m_Transform.position, m_ShotVelocity);
                // Only one shot leaves per call.
                break;
            }
        }
        // The timer restarts even when every shot is in flight, so that turn's shot is skipped.
        m_LastFired = LevelManager.mSceneInfo.m_Time;
    }

    public void ResetAll()
    {
        for (int i = 0; i < m_Projectiles.Length; i++)
            m_Projectiles[i].Kill();
        // Killing every shot and restarting the timer gives a full delay before the next shot.
        m_LastFired = LevelManager.mSceneInfo.m_Time;
    }
}
