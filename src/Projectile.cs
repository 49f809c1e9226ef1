using UnityEngine;

/// <summary>
/// A pooled shot: fired from a position at a velocity, free again once killed.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class Projectile : MonoBehaviour
{
    [HideInInspector]
    public SpriteBase m_SpriteBase;

    void Awake()
    {
        m_SpriteBase = SpriteBase;
    }

    /// <summary>
    /// Found on first use: other components of the shot subscribe to its events in their own
    /// Awake, which may run before this one.
    /// </summary>
    public SpriteBase SpriteBase
    {
        get
        {
            if (m_SpriteBase == null)
                m_SpriteBase = GetComponent<SpriteBase>();
            return m_SpriteBase;
        }
    }

    public void Fire(Vector3 position, Vector3 velocity)
    {
        m_SpriteBase.m_Transform.position = position;
        // The shot faces its flight, because homing steers from the facing.
        Vector3 euler = m_SpriteBase.m_Transform.eulerAngles;
        euler.z = SharedCode.RadiansToDegrees(SharedCode.CalculateAngleFromVelocity3D(velocity));
        m_SpriteBase.m_Transform.eulerAngles = euler;
        m_SpriteBase.SetDirection(velocity);
        m_SpriteBase.Spawn();
    }

    public void Kill()
    {
        m_SpriteBase.Kill();
    }
}
