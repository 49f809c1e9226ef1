using UnityEngine;

/// <summary>
/// A pooled sprite on the play plane. It moves by its direction each frame, knows whether it is on
/// screen, takes damage, and tells its listeners when it spawns, is killed or detonates. It counts
/// as free for its pool while m_Available is set.
/// </summary>
public class SpriteBase : MonoBehaviour
{
    public delegate void OnSpriteSpawn_EventHandler(SpriteBase sender);
    public delegate void OnSpriteKill_EventHandler(SpriteBase sender);
    public delegate void OnSpriteDetonate_EventHandler(SpriteBase sender);

    public event OnSpriteSpawn_EventHandler OnSpriteSpawn;
    public event OnSpriteKill_EventHandler OnSpriteKill;
    public event OnSpriteDetonate_EventHandler OnSpriteDetonate;

    /// <summary>
    /// Scales the movement and spin of every sprite.
    /// </summary>
    public static float mMovementSpeedOffset = 1f;

    /// <summary>
    /// One of the engine's layer names; the sprite's object is put on that layer, so ray casts
    /// that mask by layer find it.
    /// </summary>
    public string m_LayerName;
    public int m_Health = 100;
    public int m_Points;
    public bool m_BypassDamage;
    public bool m_IgnoreScreenBounds;
    public bool m_ColliderEnabled = true;

    [HideInInspector]
    public Transform m_Transform;
    [HideInInspector]
    public Transform m_CurrentTransform;
    [HideInInspector]
    public bool m_Available = true;
    [HideInInspector]
    public bool m_HasEnteredScreen;
    [HideInInspector]
    public bool m_CurrentlyInScreen;

    Vector3 m_Direction;
    int m_HealthLeft;

    void Awake()
    {
        m_Transform = transform;
        m_CurrentTransform = m_Transform;
        m_HealthLeft = m_Health;
        if (!string.IsNullOrEmpty(m_LayerName))
            gameObject.layer = LayerMask.NameToLayer(m_LayerName);
    }

    void Update()
    {
        if (PauseButton.mGamePaused)
            return;
        m_Transform.position += m_Direction * mMovementSpeedOffset;
        m_CurrentlyInScreen = CameraHelper.mScreenBounds3D.Contains(m_Transform.position);
        if (m_CurrentlyInScreen)
            m_HasEnteredScreen = true;
        // Once it has been on screen and leaves it, the sprite goes back to its pool.
        else if (m_HasEnteredScreen)
            Kill();
    }

    public Vector3 Direction
    {
        get
        {
            return m_Direction;
        }
    }

    public void SetDirection(Vector3 direction)
    {
        m_Direction = direction;
    }

    public void Spawn()
    {
        m_Available = false;
        m_HasEnteredScreen = false;
        m_CurrentlyInScreen = false;
        m_HealthLeft = m_Health;
        gameObject.SetActive(true);
        if (OnSpriteSpawn != null)
            OnSpriteSpawn(this);
    }

    public void Kill()
    {
        m_Available = true;
        // Listeners hear of it while the object is still active, so their messages reach it.
        if (OnSpriteKill != null)
            OnSpriteKill(this);
        gameObject.SetActive(false);
    }

    public void Detonate()
    {
        if (OnSpriteDetonate != null)
            OnSpriteDetonate(this);
        Kill();
    }

    /// <summary>
    /// Returns true when this damage destroys the sprite; a sprite that bypasses damage takes none.
    /// </summary>
    public bool ApplyDamage(int damage)
    {
        if (m_BypassDamage)
            return false;
        m_HealthLeft -= damage;
        return m_HealthLeft <= 0;
    }

    public void ApplyPoints()
    {
        LevelManager.mSceneInfo.m_Score += m_Points;
    }

    public bool IsPlayerShieldEnabled
    {
        get
        {
            return PlayerShip.mSelf != null && PlayerShip.mSelf.m_ShieldComponent != null && PlayerShip.mSelf.m_ShieldComponent.gameObject.activeInHierarchy;
        }
    }
}
