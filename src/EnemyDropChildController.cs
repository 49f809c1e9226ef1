/*
 * Keeps a pool of child ships made in Awake. While its ship is on screen and the game is not
 * paused, Update spawns the first available child at the ship's position once the drop delay has
 * passed since the last drop. Spawning and ResetAll restart the timer.
 */
using UnityEngine;

/// <summary>
/// While its ship is on screen, it drops its next free child ship every drop delay, which rising
/// difficulty shortens.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class EnemyDropChildController : MonoBehaviour
{
    public EnemyShip m_ChildPrefab;
    public int m_ChildCount = 3;
    public float m_DropDelay = 2f;

    EnemyShip[] m_Children;
    SpriteBase m_SpriteBase;
    float m_LastDrop;

    void Awake()
    {
        m_SpriteBase = GetComponent<SpriteBase>();
        // The delay is adjusted for difficulty once, in Awake.
        m_DropDelay = EnemyShip.OffsetWeaponDelaysforDifficulty(m_DropDelay);
        m_Children = new EnemyShip[m_ChildCount];
        for (int i = 0; i < m_ChildCount; i++)
        {
            m_Children[i] = (EnemyShip)Instantiate(m_ChildPrefab);
            m_Children[i].m_SpriteBase.Kill();
        }
    }

    void OnSpawn()
    {
        m_LastDrop = LevelManager.mSceneInfo.m_Time;
    }

    void Update()
    {
        // Strictly greater: with a delay of 2 and a last drop at 10, the next drop comes on the
        // first frame after 12.
        if (PauseButton.mGamePaused || !m_SpriteBase.m_CurrentlyInScreen || LevelManager.mSceneInfo.m_Time <= m_LastDrop + m_DropDelay)
            return;
        for (int i = 0; i < m_Children.Length; i++)
        {
            if (m_Children[i].m_SpriteBase.m_Available)
            {
                m_Children[i].Spawn(m_SpriteBase.m_Transform.position);
                // At most one child drops per delay.
                break;
            }
        }
        // The timer restarts even when no child was available, so a busy pool waits a whole
        // further delay.
        m_LastDrop = LevelManager.mSceneInfo.m_Time;
    }

    public void ResetAll()
    {
        for (int i = 0; i < m_Children.Length; i++)
            m_Children[i].m_SpriteBase.Kill();
        m_LastDrop = LevelManager.mSceneInfo.m_Time;
    }
}
