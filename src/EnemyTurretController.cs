using UnityEngine;

/// <summary>
/// A ship's turret. While it is active it turns to face the player at m_TurnSpeed degrees a second.
/// </summary>
public class EnemyTurretController : MonoBehaviour
{
    public float m_TurnSpeed = 180f;

    void Update()
    {
        if (!PauseButton.mGamePaused && PlayerShip.mSelf != null && PlayerShip.mSelf.m_IsAlive)
            SharedCode.RotateZTowardsObject(transform, PlayerShip.mSelf.m_Transform, m_TurnSpeed);
    }
}
