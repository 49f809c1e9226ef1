using UnityEngine;
 
[RequireComponent( typeof(SphereCollider) )]
public class HomingProjectile : MonoBehaviour
{
    public string[] m_TargetLayers = { "Enemy", "EnemyBoss", "Environment", "EnemyWeaponShootable" };
    public SpriteBase m_Target;
    public Projectile m_Projectile;
    [HideInInspector]
    public SphereCollider m_SphereCollider;
    public float m_TurnToFaceSpeed = 75.0f;
    private float m_speed; 
    public float m_SeekDelay;
    private float m_SeekDelayStart;
    public bool m_FaceOnTargetFound;
    //-------------------------------
	//Awake
	//This function is always called before any Start functions and also just after a prefab is instantiated. (If a GameObject is inactive during start up Awake is not called until it is made active).
    void Awake()
    {
        m_SphereCollider = GetComponent<SphereCollider>();
        if( null == m_Projectile ){ m_Projectile = GetComponent<Projectile>(); }
        // Turn speed grows by a quarter of itself per unit of difficulty. With 75 and a multiplier
        // of 2, it becomes 75 + 37.5 = 112.5. Awake runs once, so a pooled projectile is never
        // boosted twice.
        m_TurnToFaceSpeed += (m_TurnToFaceSpeed * 0.25f * MissionSpawnManager.DifficultyMultiplier);
        // The target is cleared on both kill and spawn, so a reused projectile never keeps its
        // previous lock.
        m_Projectile.SpriteBase.OnSpriteKill += new SpriteBase.OnSpriteKill_EventHandler(m_SpriteBase_OnSpriteKill);
        m_Projectile.SpriteBase.OnSpriteSpawn += new SpriteBase.OnSpriteSpawn_EventHandler(m_SpriteBase_OnSpriteSpawn);
    }
    //-------------------------------
 
    private void m_SpriteBase_OnSpriteKill(SpriteBase sender)
    {
        m_Target = null;
        GetComponent<Collider>().enabled = false;
    }

    //-------------------------------
	//Start
	//Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
    void Start()
    {
    
    }
    //-------------------------------
    
    private void m_SpriteBase_OnSpriteSpawn(SpriteBase sender)
    {
        m_Target = null;
        GetComponent<Collider>().enabled = true;
        // Speed is captured at spawn so that steering only changes the heading, never the launch
        // speed.
        m_speed = m_Projectile.m_SpriteBase.Direction.magnitude;
        // With no delay the start time is left as it is. Update then treats a start of 0 as "seek
        // at once".
        if( m_SeekDelay > 0.0f ){ m_SeekDelayStart = LevelManager.mSceneInfo.m_Time; }
    }
    
    //-------------------------------
	//Update
	//Update is called every frame, if the MonoBehaviour is enabled.
    void Update()
    {
        // The single | evaluates both sides. Seeking runs when no delay start was recorded or when
        // the delay has fully passed.
        if (0.0f == m_SeekDelayStart | (m_SeekDelayStart + m_SeekDelay) < LevelManager.mSceneInfo.m_Time)
        {
            // A target that is deactivated or has left the screen is dropped, so OnTriggerEnter
            // can lock onto a new one.
            if (null != m_Target && m_Target.gameObject.activeInHierarchy && m_Target.m_CurrentlyInScreen)
            {
                SharedCode.RotateZTowardsObject(m_Projectile.m_SpriteBase.m_Transform, m_Target.m_CurrentTransform, m_TurnToFaceSpeed);
                
                // Velocity is rebuilt from the new z rotation at the stored speed, so the
                // projectile moves where it now faces.
                Vector3 newDirection = SharedCode.CalculateVelocity3DFromAngle(SharedCode.DegreesToRadians(m_Projectile.m_SpriteBase.m_Transform.eulerAngles.z)) * m_speed;
                m_Projectile.m_SpriteBase.SetDirection(newDirection);
            }
            else
                m_Target = null;
        }
    }
    //-------------------------------

    //-------------------------------
	// For detecting collisions and then picking a target by its layer
    void OnTriggerEnter( Collider collider )
    {
        // Only the first qualifying contact is locked. Later contacts are ignored until the target
        // is cleared.
        if (null == m_Target && enabled)
        {
            SpriteBase spriteBase = collider.gameObject.GetComponent<SpriteBase>();
            if (null != spriteBase && spriteBase.m_ColliderEnabled && spriteBase.m_CurrentlyInScreen && !spriteBase.m_BypassDamage && IsTargetLayer(ref spriteBase.m_LayerName))
            {
                m_Target = spriteBase;
                if (m_FaceOnTargetFound)
                {
                    Vector3 targetEuler = m_Projectile.m_SpriteBase.m_Transform.eulerAngles;
                    targetEuler.z = SharedCode.RadiansToDegrees( SharedCode.CalculateAngleFromVelocity3D(m_Target.m_CurrentTransform.position - m_Projectile.m_SpriteBase.m_Transform.position) );
                    m_Projectile.m_SpriteBase.m_Transform.eulerAngles = targetEuler;
                }
            }
        }
    }

    bool IsTargetLayer(ref string layerName)
    {
        for (int i = 0; i < m_TargetLayers.Length; i++)
        {
            // This is an exact, case-sensitive match against the sprite's own layer name.
            if (m_TargetLayers[i] == layerName)
                return true;
        }
        return false;
    }
}
