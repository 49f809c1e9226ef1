/*
 * Makes a fixed set of child ships up front and keeps them killed until its ship detonates. On
 * detonation it spawns each one at this position on an evenly spaced heading. ResetAll kills them
 * again.
 */
using UnityEngine;

/// <summary>
/// When its ship detonates, it bursts into child ships that fly out evenly around it.
/// </summary>
public class EnemyBurstChildController : MonoBehaviour
{
    public EnemyShip m_ChildPrefab;
    public int m_ChildCount = 4;

    EnemyShip[] m_Children;

    void Awake()
    {
        // The children are made once and killed at once, so they wait, unseen, for the detonation.
        m_Children = new EnemyShip[m_ChildCount];
        for (int i = 0; i < m_ChildCount; i++)
        {
            m_Children[i] = (EnemyShip)Instantiate(m_ChildPrefab);
            m_Children[i].m_SpriteBase.Kill();
        }
    }

    void OnDetonate()
    {
        for (int i = 0; i < m_Children.Length; i++)
        {
            // With 4 children, each child's own ship direction is rotated about z by 0, 90, 180
            // and 270 degrees.
            Vector3 direction = Quaternion.Euler(0f, 0f, 360f * i / m_Children.Length) * m_Children[i].m_ShipDirection;
            m_Children[i].Spawn(transform.position, 0f, direction);
        }
    }

    public void ResetAll()
    {
        for (int i = 0; i < m_Children.Length; i++)
            m_Children[i].m_SpriteBase.Kill();
    }
}
