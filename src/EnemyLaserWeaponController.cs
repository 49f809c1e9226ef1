using UnityEngine;

/// <summary>
/// An enemy ship's laser beams. While enabled and on screen it fires them all every fire delay,
/// which rising difficulty shortens, for the fire duration.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class EnemyLaserWeaponController : MonoBehaviour
{
    public float m_FireDelay = 3f;
    public float m_FireDuration = 1f;

    LaserBeam[] m_LaserBeams;
    SpriteBase m_SpriteBase;
    float m_LastFired;

    void Awake()
    {
        m_SpriteBase = GetComponent<SpriteBase>();
        m_LaserBeams = GetComponentsInChildren<LaserBeam>();
        m_FireDelay = EnemyShip.OffsetWeaponDelaysforDifficulty(m_FireDelay);
    }

    void OnSpawn()
    {
        m_LastFired = LevelManager.mSceneInfo.m_Time;
    }

    void Update()
    {
        if (!PauseButton.mGamePaused && m_SpriteBase.m_CurrentlyInScreen && LevelManager.mSceneInfo.m_Time > m_LastFired + m_FireDelay)
            FireLasers();
    }

    public void FireLasers()
    {
        for (int i = 0; i < m_LaserBeams.Length; i++)
            m_LaserBeams[i].Fire(m_FireDuration);
        m_LastFired = LevelManager.mSceneInfo.m_Time;
    }

    public void ResetAll()
    {
        for (int i = 0; i < m_LaserBeams.Length; i++)
            m_LaserBeams[i].Reset();
        m_LastFired = LevelManager.mSceneInfo.m_Time;
    }
}
