/*
 * Draws a damaging beam with a LineRenderer and raycasts along it each frame while it fires. Every
 * instance adds itself to the static mLaserBeams list with a rising m_Identity, and removes itself
 * on destroy. A beam is idle, invoking or firing. InvokeFire waits out a fuse and then calls Fire,
 * and Fire stops itself after its duration. FireConstant runs until StopConstantFire, Reset,
 * InvokeFire or disabling clears m_Firing. While firing, Update aims by forward or manual
 * direction, damages the SpriteBase it hits at most once per m_HitGap, and animates width,
 * texture, sound and particles.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(LineRenderer))]
public class LaserBeam : MonoBehaviour
{
    public enum DirectionType
    {
        Forward,
        Manual
    }

    private static int mNextIdentity = 1;

    public LaserBeam.DirectionType m_DirectionType;

    public int m_Damage = 25;
    public float m_ScrollSpeed = 0.5f;
    public float m_PulseSpeed = 1.5f;
    public float m_NoiseSize = 1f;
    public float m_MaxBeamWidth = 0.5f;
    public float m_MinBeamWidth = 0.2f;
    public float m_MaxBeamDistance = 100;
    public float m_HitGap = 0.1f;
    public AudioClip m_HitSound;

    public ParticleEmitter m_FireEmitterPrefab;
	private ParticleEmitter m_FireEmitter;
	public Vector3 m_FireEmitterOffset;
	public float m_FireEmitterMagnitude = 1.0f;

    public ParticleSpawnManager.Emitters m_HitEmitter;
    
    public bool m_Debug;

    private float m_InitialVolume;
    [HideInInspector]
    public int m_Identity;

    public static List<LaserBeam> mLaserBeams = new List<LaserBeam>();

    private AudioSource m_AudioSource;
    public bool m_UseCachedForward;
    private float aniDir = 1.0f;
    private float aniTime = 0.0f;
	
	//---------------------------------
	public float m_HitDepth;
	public string[] m_HitLayers;
	private float m_TimeFired;
	private float m_FireDuration;
    private float m_LastHit;
	private int m_HitLayerMask;
	private bool m_Firing;
	private bool m_Invoking;
	private float m_InvokeFuse;
	private float m_InvokeStarted;
	private LineRenderer m_LineRenderer;
	private RaycastHit m_hitInfo;
	[HideInInspector]
	public Transform m_Transform;
	private Vector3 m_InitialForward;
	private Vector3 m_ManualDirection;
	private Renderer m_Renderer;
	private MeshRenderer debugArrow;
	private Material m_RendererMaterial;
	//---------------------------------
	
	private float m_InitMaxSize;
	private Vector3 m_InitRndVelocity;
	
	[HideInInspector]
	public bool m_ApplyPoints;
	[HideInInspector]
	public SpriteBase m_LastContactedTarget;

	//--------------------------------
	// Awake
	void Awake()
	{
		mLaserBeams.Add(this);
		m_Identity = mNextIdentity;
		mNextIdentity++;
	    m_hitInfo = new RaycastHit();
	    m_Renderer = GetComponent<Renderer>();
	    // Reading Renderer.material gives this beam its own material instance, so the texture
	    // offset and scale changes in Update affect only this beam.
	    m_RendererMaterial = m_Renderer.material;
	    
		m_Transform = transform;
		m_LineRenderer = GetComponent<LineRenderer>();
		debugArrow = GetComponentInChildren<MeshRenderer>();
		
	    // This cached forward is used when m_UseCachedForward is set, and InitializeForward
	    // refreshes it later.
	    m_InitialForward = m_Transform.forward;
	    m_ManualDirection = m_InitialForward;
 
		if (null != m_FireEmitterPrefab)
		{
			m_FireEmitter = (ParticleEmitter)Object.Instantiate(m_FireEmitterPrefab);
			m_FireEmitter.transform.parent = m_Transform;
			m_FireEmitter.transform.localPosition = m_FireEmitterOffset;
			m_FireEmitter.emit = false;
			
			m_InitMaxSize = m_FireEmitter.maxSize;
			m_InitRndVelocity = m_FireEmitter.rndVelocity;
		}
		
		m_AudioSource = GetComponent<AudioSource>();
		m_AudioSource.Stop();
		// The starting volume is kept as m_InitialVolume and is multiplied by the game's sound
		// volume each time playback starts.
		m_AudioSource.volume = m_InitialVolume = 0.1f;
		m_AudioSource.pitch = 0.7f;
		ComputeHitLayerMask();
	}
	//--------------------------------

    void OnDestroy()
    {
        mLaserBeams.Remove(this);
    }
			
	//-------------------------------
	public void  ComputeHitLayerMask (){
		if (m_HitLayers != null && m_HitLayers.Length > 0) {
			for (int i = 0; i < m_HitLayers.Length; i++) {
				// Bits are only ever ORed in, so calling this again adds layers but never removes
				// ones set before.
				m_HitLayerMask |= 1 << LayerMask.NameToLayer (m_HitLayers [i]);
			}
		}
	}
	//--------------------------------
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawRay(transform.position, transform.forward);
	}

	//-------------------------------
	// OnEnable
	void OnEnable()
	{
		if( null != debugArrow ){
			debugArrow.gameObject.SetActive(false);
		}
        // Reset runs here after Awake has cached the line renderer and audio source. So every
        // re-enable starts with the beam hidden and its timers cleared.
        Reset();
	}
		
	public bool IsInvokingOrFiring{
		get{
			return m_Invoking | m_Firing;
		}
	}
	
	public bool IsFiring{
		get{
			return m_Firing;
		}
	}
	//-------------------------------
	
	public void InitializeForward()
	{
	    m_InitialForward = m_Transform.forward;
	}

    void PlayAudio_HitClip()
    {
        if (null != m_HitSound && SharedCode.GameOptions.mSoundOn)
        AudioSource.PlayClipAtPoint(m_HitSound, m_Transform.position, SharedCode.GameOptions.SoundVolume * 0.25f);
    }

	//--------------------------------
	// Start
	void Start()
	{
		Initialize();

		if (m_Debug)
			TestFire();
	}
	//--------------------------------
	
	// Initialize all properties
	public void Initialize()
	{
        m_LastHit = 0;
	    aniTime = 0;
		m_InvokeFuse = 0.0f;
		m_InvokeStarted = 0.0f;
		m_Invoking = false;
		m_Firing = false;
		
		if( null != m_FireEmitter )
		{
			if( m_FireEmitterMagnitude != 0.0f )
			{
				// These are scaled from the values cached in Awake, so repeated calls do not
				// compound. A magnitude of 1 doubles both random velocity and maximum size.
				m_FireEmitter.rndVelocity = m_InitRndVelocity * (1.0f + m_FireEmitterMagnitude);
				m_FireEmitter.maxSize = m_InitMaxSize * (1.0f + m_FireEmitterMagnitude);
			}
		}
		
		m_AudioSource.Stop();
	}
	
	public void Reset()
	{
        // Unity's overloaded equality makes this true for a destroyed component, so calls on a
        // destroyed beam do nothing.
        if( this == null ){ return; }
		Initialize();
		m_LineRenderer.enabled = false;
		m_LineRenderer.SetPosition(0, Vector3.zero);
		m_LineRenderer.SetPosition(1, Vector3.zero);
		
		m_LastContactedTarget = null;
	}
    
    void OnDisable()
    {
        m_LastContactedTarget = null;
        m_Firing = false;
    }
	
	public void StopConstantFire()
	{
		m_Firing = false;
	}
	
	public void SetDirection( Vector3 direction )
	{
		m_ManualDirection = direction.normalized;
	}
	
	//--------------------------------
	// Fires the real laser beam
	public void Fire(float duration)
	{
        // Update stops the beam once the fire time plus this duration has passed. For example,
        // fired at time 10 with duration 2, it stops on the first frame after 12.
        m_FireDuration = duration;
        m_TimeFired = LevelManager.mSceneInfo.m_Time;
		m_Firing = true;
		m_LineRenderer.enabled = true;
		if (SharedCode.GameOptions.mSoundOn && m_AudioSource.enabled)
        {
            m_AudioSource.volume = (m_InitialVolume * SharedCode.GameOptions.SoundVolume);
            m_AudioSource.Play();
        }
	}
	
	//--------------------------------
	// Fires the real laser beam
	public void FireConstant()
	{
		// A zero duration skips the timeout check in Update, so the beam fires until something
		// clears m_Firing.
		m_FireDuration = 0.0f;
		m_TimeFired = LevelManager.mSceneInfo.m_Time;
		m_Firing = true;
		m_LineRenderer.enabled = true;
        if (SharedCode.GameOptions.mSoundOn && m_AudioSource.enabled)
        {
		    m_AudioSource.volume = (m_InitialVolume * SharedCode.GameOptions.SoundVolume);
		    m_AudioSource.Play();
        }
	}
	
	//--------------------------------
	public void InvokeFire( float fuseLength, float duration )
	{
		m_InvokeFuse = fuseLength;
		m_FireDuration = duration;
		
		// Invoke?
		m_Invoking = true;
		// Clearing m_Firing sends the next Update down the idle branch, which hides any visible
		// line, stops audio and watches the fuse.
		m_Firing = false;
		
		// Make sure the sound is stopped
		m_AudioSource.Stop();
		
		// Set invoke start time
		m_InvokeStarted = LevelManager.mSceneInfo.m_Time;
	}
	
	private void FireInvoked()
	{
		m_InvokeFuse = 0.0f;
		m_InvokeStarted = 0.0f;
		m_Invoking = false;
		
		m_Firing = false;
		
		// Actual Fire the laserbeam!
		Fire(m_FireDuration);
	}
	//--------------------------------

	//--------------------------------
	private void TestFire()
	{
		FireConstant();
	}
	//--------------------------------
	
	//--------------------------------
	// Update
	void Update()
	{
        // While paused, the beam is hidden and its audio paused. Once unpaused, the firing branch
        // re-enables the line and starts the audio again if it is not playing.
        if (PauseButton.mGamePaused)
        {
            m_LineRenderer.enabled = false;
            m_AudioSource.Pause();
            return;
        }
		// Because | binds tighter than && in C#, this reads as: m_Firing, and either the state is
		// Playing or the level is a prototype level.
		if (m_Firing && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing | LevelManager.mSelf.m_IsPrototypeLevel)
		{
			if (!m_AudioSource.isPlaying && SharedCode.GameOptions.mSoundOn)
            {
                m_AudioSource.volume = (m_InitialVolume * SharedCode.GameOptions.SoundVolume);
                m_AudioSource.Play();
            }
			
			if( m_FireDuration > 0.0f )
			{
				if( m_FireDuration + m_TimeFired < LevelManager.mSceneInfo.m_Time )
				{
					m_Firing = false;
					// Stop any audio just in case
					m_AudioSource.Stop();
				}
			}
						
			Vector3 currentPosition = m_Transform.position;
			// The ray starts at the beam position flattened onto z = 0, and its direction has z
			// removed, keeping the raycast in the gameplay plane.
			Vector3 direction3D = currentPosition;
			
			direction3D.z = 0.0f;
			Vector3 direction = Vector3.zero;
			
	        switch( m_DirectionType )
	        {
				case DirectionType.Forward:
					if (m_UseCachedForward)
					{
						direction = m_InitialForward;					
					}
					else
					{
						direction = m_Transform.forward;					
					}
					break;
					
				case DirectionType.Manual:
					direction = m_ManualDirection;
					break;
			}
			
			direction.z = 0;
						
			if (null != m_FireEmitter)
			{
	            m_FireEmitter.Emit(10);
	        }
			
			Vector2 aniOffset =  m_RendererMaterial.mainTextureOffset;
	        aniOffset.x +=  Time.deltaTime * aniDir * m_ScrollSpeed;
	        m_RendererMaterial.mainTextureOffset = aniOffset;
	        m_RendererMaterial.SetTextureOffset ("_NoiseTex", new Vector2( -Time.time * aniDir * m_ScrollSpeed,0));
	        
	        float pingPong = Mathf.PingPong (Time.time * m_PulseSpeed, 1);   
	        // PingPong swings between 0 and 1. The floor of m_MinBeamWidth and the scaling by
	        // m_MaxBeamWidth then give, with defaults 0.2 and 0.5, a width pulsing between 0.1 and
	        // 0.5.
	        pingPong = Mathf.Max (m_MinBeamWidth, pingPong) * m_MaxBeamWidth;
	        
	        m_LineRenderer.SetWidth (pingPong, pingPong);
	        m_LineRenderer.SetPosition(0, currentPosition);
	        
	        if (Physics.Raycast(direction3D, direction, out m_hitInfo, m_MaxBeamDistance, m_HitLayerMask))
			{
				// The drawn end point is pushed m_HitDepth past the surface along the beam.
				Vector3 hitPosition = m_hitInfo.point + (direction * m_HitDepth);
	
	            SpriteBase hitSpriteBase = m_hitInfo.transform.GetComponent<SpriteBase>();
                m_LastContactedTarget = hitSpriteBase;
                if (null != hitSpriteBase && hitSpriteBase.m_LayerName == "Player" && hitSpriteBase.IsPlayerShieldEnabled && PlayerShip.mSelf.m_ShieldComponent.m_ShieldType == ForceField.ShieldType.Reflection)
                {
                    // When a player shield of reflection type is hit, this beam and the hit point
                    // are queued on it. The damage handling below still runs as well.
                    PlayerShip.mSelf.m_ShieldComponent.QueueReflectedLaserBeam(this, hitPosition);
                }
    			// Damage is skipped for inactive targets. On the Player layer it is also skipped
    			// when the player ship is missing or dead. In those cases the beam is drawn to
    			// full length.
    			if( null != hitSpriteBase && hitSpriteBase.gameObject.active && ( hitSpriteBase.m_LayerName != "Player" || (null != PlayerShip.mSelf && PlayerShip.mSelf.m_IsAlive) ) )
    			{   
                    if( hitSpriteBase.m_HasEnteredScreen )
                    {				
                        // This throttles damage. With m_HitGap 0.1 and a last hit at 3.0, the next
                        // damage can land only after 3.1.
                        if( m_LastHit + m_HitGap < LevelManager.mSceneInfo.m_Time )
                        {
                            PlayAudio_HitClip();
                            
                            // ApplyDamage returning true is treated as a kill: the target
                            // detonates and, if m_ApplyPoints is set, awards its points.
                            if( hitSpriteBase.m_ColliderEnabled && hitSpriteBase.ApplyDamage(m_Damage) ){
                                hitSpriteBase.Detonate();
                                if( m_ApplyPoints ){
                                    hitSpriteBase.ApplyPoints();
                                }
                            }
                            
                            m_LastHit = LevelManager.mSceneInfo.m_Time;
                        }
					
    					ParticleSpawnManager.SpawnEmitter(m_HitEmitter, 5, hitPosition);
    					m_LineRenderer.SetPosition(1, hitPosition);

                    }else{
                        m_LineRenderer.SetPosition(1, m_Transform.position + m_MaxBeamDistance * direction);
                    }
				}else{
					m_LineRenderer.SetPosition(1, m_Transform.position + m_MaxBeamDistance * direction);
				}
				
	            Vector2 aniScale =  m_RendererMaterial.mainTextureScale;
		        // Texture repeats scale with distance, one tile per 10 units, so a hit 40 units
		        // away gives an x scale of 4.
		        aniScale.x = .1f * m_hitInfo.distance;
				m_RendererMaterial.mainTextureScale = aniScale;
		        m_RendererMaterial.SetTextureScale ("_NoiseTex", new Vector2( .1f * m_MaxBeamDistance * m_NoiseSize, m_NoiseSize));
	        } 
	        else
			{
                m_LastContactedTarget = null;
                Vector3 noHitPosition = m_Transform.position + (direction * m_MaxBeamDistance);
				m_LineRenderer.SetPosition(1, noHitPosition);
                
                // Particles at the beam's far end appear only when that point lies inside the
                // screen bounds.
                if (CameraHelper.mScreenBounds3D.Contains(noHitPosition))
                {
                    ParticleSpawnManager.SpawnEmitter(m_HitEmitter, 2, noHitPosition);
                }
				
	            Vector2 aniScale =  m_RendererMaterial.mainTextureScale;
		        aniScale.x = .1f * m_MaxBeamDistance;
				m_RendererMaterial.mainTextureScale = aniScale;
		        m_RendererMaterial.SetTextureScale ("_NoiseTex", new Vector2(.1f * m_MaxBeamDistance * m_NoiseSize,m_NoiseSize));
	        }
			
            if (!m_LineRenderer.enabled)
            {
                m_LineRenderer.enabled = true;
            }
	    } 
		else
		{
            m_LastContactedTarget = null;
			if (m_LineRenderer.enabled)
			{
				//Stop Laser Beam
				m_LineRenderer.enabled = false;
				m_LineRenderer.SetPosition(0, Vector3.zero);
				m_LineRenderer.SetPosition(1, Vector3.zero);
				
                // Clearing m_LastHit lets the first hit of the next shot deal damage immediately.
                m_LastHit = 0;
				
				m_AudioSource.Stop();
			}
			
			// The emitter stops while the beam is not firing. Below, an invoked shot fires once
			// m_InvokeFuse + m_InvokeStarted has passed. For example, a fuse of 1.5 started at 4.0
			// fires on the first idle frame after 5.5.
			if( null != m_FireEmitter )
			{
				m_FireEmitter.emit = false;
			}
			
			// Is it time to fire?
			if( m_Invoking && m_InvokeFuse + m_InvokeStarted < LevelManager.mSceneInfo.m_Time )
			{
				// LET'S GO TO WAR!
				FireInvoked();
			}
		}
	}
}
