using UnityEngine;

/// <summary>
/// The shot a LaserGun draws. It plays its detonation where the ray hits, turned to the surface.
/// </summary>
public class RaycastProjectile : MonoBehaviour
{
    public GameObject m_DetonationPrefab;

    public void Detonate(Vector3 point, Quaternion rotation)
    {
        Instantiate(m_DetonationPrefab, point, rotation);
    }
}
