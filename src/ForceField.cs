using UnityEngine;

/// <summary>
/// The player's shield. A reflecting shield sends an enemy laser beam back from where it hits.
/// </summary>
public class ForceField : MonoBehaviour
{
    public enum ShieldType
    {
        Standard,
        Reflection
    }

    public ShieldType m_ShieldType;

    /// <summary>
    /// The beam sent back, set to the Manual direction type. It is fired again on every hit, so it
    /// lasts while the enemy beam keeps hitting and m_ReflectionDuration after.
    /// </summary>
    public LaserBeam m_ReflectedBeam;
    public float m_ReflectionDuration = 0.1f;

    public void QueueReflectedLaserBeam(LaserBeam beam, Vector3 hitPosition)
    {
        m_ReflectedBeam.m_Transform.position = hitPosition;
        m_ReflectedBeam.SetDirection(beam.m_Transform.position - hitPosition);
        // What the player's shield sends back scores for the player.
        m_ReflectedBeam.m_ApplyPoints = true;
        m_ReflectedBeam.Fire(m_ReflectionDuration);
    }
}
