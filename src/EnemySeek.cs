/*
 * Each unpaused frame, while the player lives, turns its ship's heading toward the player's
 * position by at most the turn speed times the frame time.
 */
using UnityEngine;

/// <summary>
/// Steers its ship toward the player while enabled, at m_TurnSpeed degrees a second, keeping the
/// ship's speed.
/// </summary>
[RequireComponent(typeof(SpriteBase))]
public class EnemySeek : MonoBehaviour
{
    public float m_TurnSpeed = 90f;

    SpriteBase m_SpriteBase;

    void Awake()
    {
        m_SpriteBase = GetComponent<SpriteBase>();
    }

    void Update()
    {
        // Nothing turns while paused or without a live player.
        if (PauseButton.mGamePaused || PlayerShip.mSelf == null || !PlayerShip.mSelf.m_IsAlive)
            return;
        Vector3 direction = m_SpriteBase.Direction;
        float heading = SharedCode.RadiansToDegrees(SharedCode.CalculateAngleFromVelocity3D(direction));
        float toPlayer = SharedCode.RadiansToDegrees(SharedCode.CalculateAngleFromVelocity3D(PlayerShip.mSelf.m_Transform.position - m_SpriteBase.m_Transform.position));
        // MoveTowardsAngle turns the shorter way round; at 90 degrees a second and 60 frames a
        // second that is 1.5 degrees a frame.
        heading = Mathf.MoveTowardsAngle(heading, toPlayer, m_TurnSpeed * Time.deltaTime);
        // Scaling by the old direction's length carries the speed over into the new heading.
        m_SpriteBase.SetDirection(SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(heading)) * direction.magnitude);
    }
}
