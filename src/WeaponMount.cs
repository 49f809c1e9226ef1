/*
 * Fires the player ship's projectiles from one mount point, choosing direction, spread pattern,
 * speed and rate of fire from the mount's type and the player's current weapon modifiers. Awake
 * registers the mount in a shared static table and fixes its projectile family.
 * ApplyModsToProjectiles must run before any shot, because it is the only place that sets
 * m_HasWarheads, the shot count and the velocities. After that, Update checks the fire timer each
 * frame and calls Fire, which picks a pattern by shot count and hands each shot to FireShot.
 * FireShot takes a free projectile from the pool on PlayerShip that matches this mount's family.
 */
using UnityEngine;

public class WeaponMount : MonoBehaviour
{
	/// <summary>
	/// Indexes into m_ShotVelocities, whose seven entries are filled by SetShotVelocities; the
	/// array size must match the number of values here.
	/// </summary>
	public enum ShotVelcoityIndex : int
	{
		OuterLeft = 0,
		Left = 1,
		Middle = 2,
		Right = 3,
		OuterRight = 4,
		Up = 5,
		Down = 6,
	}
	
	/// <summary>
	/// The numeric values are used as indexes into mWeaponMounts. Any new mount type must go before
	/// Length, which sizes that array.
	/// </summary>
	public enum WeaponMountType : int
	{
		Front = 0,
		TopSide = 1,
		BottomSide = 2,
		Rear = 3,
		
		GunnerTop = 4,
		GunnerBottom = 5,
		
		MissileTop = 6,
		MissileBottom = 7,
		MissileMiddle = 8,
		
		TopMiddle = 9,
		BottomMiddle = 10,
		
		MissileRear = 11,
		
		Length = 12
	}
	
	/// <summary>
	/// Holds one mount per type, indexed by WeaponMountType. If two mounts share a type, the one
	/// whose Awake runs last replaces the other.
	/// </summary>
	public static WeaponMount[] mWeaponMounts = new WeaponMount[(int)WeaponMountType.Length];
	
	/// <summary>
	/// Read in Awake to register the mount and choose its projectile family, so it must be set
	/// before Awake runs. Changing it later leaves the registry slot, m_ProjectileType and
	/// m_InitialSpawnTime as they were.
	/// </summary>
	public WeaponMountType m_WeaponMountType = WeaponMountType.Front;

	/// <summary>
	/// Added to the mount's world position without rotation, so it is a world-space offset and does
	/// not turn with the transform.
	/// </summary>
	public Vector3 m_SpawnOffset = new Vector3(0.0f, 0.0f, 0.0f);
	
	/// <summary>
	/// Base length of every shot velocity; ApplyModsToProjectiles places it on an axis according to
	/// the mount type.
	/// </summary>
	private float m_DefaultSpeed = 0.28f;
	
	/// <summary>
	/// Axis-aligned velocity for this mount before any speed enhancer; only ApplyModsToProjectiles
	/// writes it.
	/// </summary>
	private Vector3 m_baseVelocity;
	/// <summary>
	/// Base velocity after the speed enhancer is applied; SetShotVelocities and FireGunnerWeapon
	/// read it. It stays zero until ApplyModsToProjectiles runs.
	/// </summary>
	private Vector3 m_currentVelocity;
	
	/// <summary>
	/// Cached per-direction velocities so that Fire can index them without recomputing angles for
	/// each shot.
	/// </summary>
	private Vector3[] m_ShotVelocities = new Vector3[7];
		
	private Transform m_LocalTransform;

	/// <summary>
	/// Defaults to this mount's own transform in Awake; other code can replace it, and
	/// FireGunnerWeapon aims along its z rotation.
	/// </summary>
	[HideInInspector]public Transform m_GunnerTransform;
	
	/// <summary>
	/// Scene time of the last volley, or of the last reset; the next volley waits until scene time
	/// passes this plus m_CurrentSpawnTime.
	/// </summary>
	private float m_LastSpawn = 0.0f;
	
	/// <summary>
	/// Unmodified fire interval from InitialSpawnTime; each ApplyModsToProjectiles restarts from
	/// it, so enhancer reductions never stack.
	/// </summary>
	private float m_InitialSpawnTime = 0f;
	private float m_CurrentSpawnTime = 0f;
	
	// number of shots that will be fired at a time
	// set by ApplyModsToProjectiles()
	private int m_TotalNumberOfShots = 0;
	
	//the mount will only fire weapons if we have warheads for it
	[HideInInspector] public bool m_HasWarheads = false;
	
	/// <summary>
	/// Chosen warhead of the current weapon set. Fire reads it only to choose the Photon patterns
	/// for 3, 4 and 5 shots; it starts as LastEnum until ApplyModsToProjectiles assigns a warhead.
	/// </summary>
	WeaponButton.WeaponType m_WarheadType = WeaponButton.WeaponType.LastEnum;
	
	/// <summary>
	/// Selects which PlayerShip projectile pool FireShot and ResetAll use and which branch of
	/// ApplyModsToProjectiles applies.
	/// </summary>
	[HideInInspector]public UniversalProjectile.ProjectileType m_ProjectileType;
	
	/// <summary>
	/// Registers the mount and sets values that depend only on the mount type. These come from
	/// inspector fields, so they are ready here, before any Start or Update.
	/// </summary>
	private void Awake()
	{
		// A mount type outside 0 to Length-1 would throw here, because the value is used directly
		// as an array index.
		mWeaponMounts[(int)m_WeaponMountType] = this;
		
		m_LocalTransform = this.transform;
		m_GunnerTransform = this.transform;
		
		
		switch(m_WeaponMountType){
			case WeaponMountType.GunnerTop:
			case WeaponMountType.GunnerBottom:
				m_ProjectileType = UniversalProjectile.ProjectileType.Gunner;
				break;
				
			case WeaponMountType.MissileTop:
			case WeaponMountType.MissileBottom:
			case WeaponMountType.MissileMiddle:
			case WeaponMountType.MissileRear:
				m_ProjectileType = UniversalProjectile.ProjectileType.Missile;
				break;
			
			default:
				m_ProjectileType = UniversalProjectile.ProjectileType.Cannon;
				break;
		}
		
		// Both timers start equal; m_CurrentSpawnTime changes only when ApplyModsToProjectiles
		// applies a speed enhancer.
		m_InitialSpawnTime = this.InitialSpawnTime;
		m_CurrentSpawnTime = m_InitialSpawnTime;
	}
	
	/// <summary>
	/// Restarts the fire timer from the scene clock. This is deferred to Start so that
	/// LevelManager.mSceneInfo can be set up during other objects' Awake.
	/// </summary>
	private void Start()
	{
		Initialize();
	}

	/// <summary>
	/// Base seconds between volleys by family: missiles 2.0, gunners 0.12, every other mount 0.25.
	/// </summary>
	private float InitialSpawnTime
	{
		get
		{
			switch(m_WeaponMountType){
				case WeaponMountType.MissileTop:
				case WeaponMountType.MissileBottom:
				case WeaponMountType.MissileMiddle:
				case WeaponMountType.MissileRear:
					return 2.0f;
			
				case WeaponMountType.GunnerTop:
				case WeaponMountType.GunnerBottom:
					return 0.12f;
				
				default:
					return 0.25f;
			
			}	
		}
	}
	
	/// <summary>
	/// Makes the next volley wait one full interval from now instead of firing at once.
	/// </summary>
	public void Initialize()
	{
	 	m_LastSpawn = LevelManager.mSceneInfo.m_Time;
	}
	
	/// <summary>
	/// Kills every projectile in the PlayerShip pool that matches this mount's family. The pool is
	/// shared, so shots fired by other mounts of the same family are removed as well. It then
	/// restarts the fire timer.
	/// </summary>
	public void ResetAll()
	{
		switch(m_ProjectileType)
		{
			case UniversalProjectile.ProjectileType.Cannon:
				if(PlayerShip.mSelf.m_UniversalProjectiles_Cannon != null)
				{
					for(int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Cannon.Length; i++)
					{
		   				PlayerShip.mSelf.m_UniversalProjectiles_Cannon[i].m_Projectile.Kill();
		   			}
				}
				break;
			
			case UniversalProjectile.ProjectileType.Gunner:
				if(PlayerShip.mSelf.m_UniversalProjectiles_Gunner != null)
				{
					for(int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Gunner.Length; i++)
					{
		   				PlayerShip.mSelf.m_UniversalProjectiles_Gunner[i].m_Projectile.Kill();
		   			}
				}
				break;
			
			case UniversalProjectile.ProjectileType.Missile:
				if(PlayerShip.mSelf.m_UniversalProjectiles_Missile != null)
				{
					for(int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Missile.Length; i++)
					{
		   				PlayerShip.mSelf.m_UniversalProjectiles_Missile[i].m_Projectile.Kill();
		   			}
				}
				break;
		}
		
		 // Runs after the kills so that the next volley counts a full interval from the reset.
		 Initialize();
	}

	/// <summary>
	/// Aims along the gunner transform's z angle instead of the cached shot velocities, so the
	/// gunner can turn freely while keeping the enhanced speed.
	/// </summary>
	private void FireGunnerWeapon()
	{
		float angleInRadians = SharedCode.DegreesToRadians(m_GunnerTransform.eulerAngles.z);
		// Only the magnitude of m_currentVelocity is kept. At the base speed an angle of 90
		// degrees gives (0, 0.28, 0), and 180 degrees gives (-0.28, 0, 0).
		Vector3 vel = new Vector3(Mathf.Cos(angleInRadians), Mathf.Sin(angleInRadians), 0f) * m_currentVelocity.magnitude;
		
		FireShot(vel, m_SpawnOffset);
	}

	/// <summary>
	/// Builds one volley. Gunners always fire a single aimed shot. Every other mount looks up a
	/// fixed pattern by m_TotalNumberOfShots. A mount not named under the current count fires
	/// nothing, and a count outside 1 to 9 fires nothing from any mount.
	/// </summary>
	private void Fire()
	{
		
		//special case for the gunner
		if(m_WeaponMountType == WeaponMountType.GunnerBottom || m_WeaponMountType == WeaponMountType.GunnerTop)
		{
			FireGunnerWeapon();
			return;
		}
		
		// The shot count totals the whole weapon set, so each case splits it across mounts. For
		// example, at 6 Front fires 4, Rear 2, and MissileTop and MissileBottom 3 each; at 7
		// TopMiddle and BottomMiddle add one each.
		switch(m_TotalNumberOfShots)
		{
			case 1:
				if(m_WeaponMountType == WeaponMountType.Front)
				{
					
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
				}
				else if(m_WeaponMountType == WeaponMountType.MissileMiddle)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
				}
				break;
			
			// The pair is spread 0.15 above and below the mount offset, so both shots travel in
			// parallel with the same velocity.
			case 2:
				if(m_WeaponMountType == WeaponMountType.Front)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.15f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.15f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.MissileTop)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f, 0.025f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.MissileBottom)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f, -0.025f, 0.0f));
				}
				break;
			
			case 3:
				
				// Photon patterns at 3, 4 and 5 fire only from Front; every other mount stays
				// silent for those counts.
				if(m_WarheadType == WeaponButton.WeaponType.Warhead_Cannon_Photon)
				{
					if(m_WeaponMountType == WeaponMountType.Front)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.25f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.25f, 0.0f));
					}
				}
				else
				{
					if(m_WeaponMountType == WeaponMountType.Front)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.15f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.15f, 0.0f));
					}
					else if(m_WeaponMountType == WeaponMountType.Rear)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
					}
					else if(m_WeaponMountType == WeaponMountType.MissileMiddle)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
					}
					else if(m_WeaponMountType == WeaponMountType.MissileTop)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f, 0.025f, 0.0f));
					}
					else if(m_WeaponMountType == WeaponMountType.MissileBottom)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f, -0.025f, 0.0f));
					}
					else if(m_WeaponMountType == WeaponMountType.TopSide || m_WeaponMountType == WeaponMountType.BottomSide)
					{
						//don't fire this mount yet
					}
				}
				
				break;

			// A negative x offset starts the outer shots further back than the inner ones.
			case 4:
				
				if(m_WarheadType == WeaponButton.WeaponType.Warhead_Cannon_Photon)
				{
					if(m_WeaponMountType == WeaponMountType.Front)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f, -0.35f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.15f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.15f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f, 0.35f, 0.0f));
					}
				}
				else
				{
					if(m_WeaponMountType == WeaponMountType.Front)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f, -0.35f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.0f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f, 0.35f, 0.0f));
					}
					else if(m_WeaponMountType == WeaponMountType.Rear)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
					}
					else if(m_WeaponMountType == WeaponMountType.MissileTop)
					{
						// The top missile mount takes the upward-angled Right velocity and the
						// bottom mount takes the downward Left, so the pair fans out on both sides
						// of the ship's axis.
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f, 0.125f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f, 0.025f, 0.0f));
					}
					else if(m_WeaponMountType == WeaponMountType.MissileBottom)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f, -0.025f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f, -0.125f, 0.0f));
					}
				}
				
				break;
			
			case 5:
				
				if(m_WarheadType == WeaponButton.WeaponType.Warhead_Cannon_Photon)
				{
					if(m_WeaponMountType == WeaponMountType.Front)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f, -0.35f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.2f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.0f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.2f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.5f, 0.35f, 0.0f));
					}
				}
				else
				{
					if(m_WeaponMountType == WeaponMountType.Front)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f, -0.35f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.15f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.15f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f, 0.35f, 0.0f));
					}
					else if(m_WeaponMountType == WeaponMountType.Rear)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
					}
					else if(m_WeaponMountType == WeaponMountType.MissileMiddle)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
					}
					else if(m_WeaponMountType == WeaponMountType.MissileTop)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f, 0.125f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f, 0.025f, 0.0f));
					}
					else if(m_WeaponMountType == WeaponMountType.MissileBottom)
					{
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.15f, -0.025f, 0.0f));
						FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f, -0.125f, 0.0f));
					}
					else if(m_WeaponMountType == WeaponMountType.TopSide || m_WeaponMountType == WeaponMountType.BottomSide)
					{
						//don't fire this mount yet
					}
				}
				
				break;
			
			// From 6 shots the top and bottom missile mounts add the outer 18-degree directions,
			// giving a three-shot fan on each side.
			case 6:
				if(m_WeaponMountType == WeaponMountType.Front)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f, -0.35f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.15f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.15f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f, 0.35f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.Rear)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.15f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.15f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.MissileTop)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterRight], m_SpawnOffset + new Vector3(-0.35f, 0.2f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f, 0.125f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.025f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.MissileBottom)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.025f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f, -0.125f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterLeft], m_SpawnOffset + new Vector3(-0.35f, -0.2f, 0.0f));
				}
				
				break;
			
			case 7:
				if(m_WeaponMountType == WeaponMountType.Front)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f, -0.35f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.15f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.15f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.4f, 0.35f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.Rear)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.15f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.15f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.TopMiddle)
				{
					// Up and Down hold the same vector as Middle. For TopMiddle that vector
					// already points along +y, because ApplyModsToProjectiles gave this mount a
					// vertical base velocity.
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Up], m_SpawnOffset);
				}
				else if(m_WeaponMountType == WeaponMountType.BottomMiddle)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Down], m_SpawnOffset);
				}
				else if(m_WeaponMountType == WeaponMountType.MissileTop)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterRight], m_SpawnOffset + new Vector3(-0.35f, 0.2f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f, 0.125f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.025f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.MissileBottom)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.025f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f, -0.125f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterLeft], m_SpawnOffset + new Vector3(-0.35f, -0.2f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.MissileRear)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
				}
				else if(m_WeaponMountType == WeaponMountType.TopSide || m_WeaponMountType == WeaponMountType.BottomSide)
				{
					//don't fire this mount yet
				}
				
				break;
			
			// At 8 and 9 only the missile mounts have patterns, so cannon mounts do not fire at
			// these counts.
			case 8:
				if(m_WeaponMountType == WeaponMountType.MissileTop)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterRight], m_SpawnOffset + new Vector3(-0.35f, 0.2f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f, 0.125f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.025f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.MissileBottom)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.025f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f, -0.125f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterLeft], m_SpawnOffset + new Vector3(-0.35f, -0.2f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.MissileRear)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.25f, -0.15f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(-0.25f, 0.15f, 0.0f));
				}
				
				break;
			
			case 9:
				if(m_WeaponMountType == WeaponMountType.MissileTop)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterRight], m_SpawnOffset + new Vector3(-0.35f, 0.2f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f, 0.125f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, 0.025f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.MissileBottom)
				{
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset + new Vector3(0.0f, -0.025f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f, -0.125f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.OuterLeft], m_SpawnOffset + new Vector3(-0.35f, -0.2f, 0.0f));
				}
				else if(m_WeaponMountType == WeaponMountType.MissileRear)
				{
					// MissileRear has a base velocity along -x, so Right here is rotated past 180
					// degrees and slants downward, while Left slants upward.
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Right], m_SpawnOffset + new Vector3(-0.25f, -0.2f, 0.0f));
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Middle], m_SpawnOffset);
					FireShot(m_ShotVelocities[(int)ShotVelcoityIndex.Left], m_SpawnOffset + new Vector3(-0.25f, 0.2f, 0.0f));
				}
				
				break;
		}
	}
	
	/// <summary>
	/// Fires one projectile from the first free slot in the pool that matches this mount's family.
	/// If every slot is busy, the shot is dropped and nothing is counted.
	/// </summary>
	private void FireShot(Vector3 velocity, Vector3 spawnOffset)
	{
		switch(m_ProjectileType)
		{
			case UniversalProjectile.ProjectileType.Cannon:
				// This is a linear search from index 0, so the lowest free slot is always used
				// first.
				for(int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Cannon.Length; i++)
				{
					if(PlayerShip.mSelf.m_UniversalProjectiles_Cannon[i].m_Projectile.m_SpriteBase.m_Available )
					{
						
						PlayerShip.mSelf.m_UniversalProjectiles_Cannon[i].m_Projectile.Fire (m_LocalTransform.position + spawnOffset, velocity);
						// The shot counter rises only when a projectile is actually fired, not for
						// each shot Fire requests.
						LevelManager.mSceneInfo.m_ShotsFired++;
						break;
					}
				}
				
				break;
			
			case UniversalProjectile.ProjectileType.Gunner:
				for(int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Gunner.Length; i++)
				{
					if(PlayerShip.mSelf.m_UniversalProjectiles_Gunner[i].m_Projectile.m_SpriteBase.m_Available )
					{
						
						PlayerShip.mSelf.m_UniversalProjectiles_Gunner[i].m_Projectile.Fire (m_LocalTransform.position + spawnOffset, velocity);
						LevelManager.mSceneInfo.m_ShotsFired++;
						break;
					}
				}
				
				break;
			
			case UniversalProjectile.ProjectileType.Missile:
				for(int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Missile.Length; i++)
				{
					if(PlayerShip.mSelf.m_UniversalProjectiles_Missile[i].m_Projectile.m_SpriteBase.m_Available )
					{
						
						PlayerShip.mSelf.m_UniversalProjectiles_Missile[i].m_Projectile.Fire (m_LocalTransform.position + spawnOffset, velocity);
						LevelManager.mSceneInfo.m_ShotsFired++;
						break;
					}
				}
				
				break;
			
			
		}
	}

	/// <summary>
	/// Fires at most one volley per frame. The check uses a strict greater-than, so with a last
	/// spawn at 10.0 and an interval of 0.25 the volley fires on the first frame after 10.25.
	/// Gunner mounts fire whenever they are ready, even when the trigger is not held.
	/// </summary>
	private void Update()
	{
		if(PauseButton.mGamePaused || !m_HasWarheads)
			return;
		
		// are we ready to spawn using the rate of fire?
		if(LevelManager.mSceneInfo.m_Time > m_CurrentSpawnTime + m_LastSpawn) 
		{
			// are we actively pulling the trigger and shooting?
			if(PlayerShip.mSelf.m_IsPlayerFiring || (m_WeaponMountType == WeaponMountType.GunnerBottom || m_WeaponMountType == WeaponMountType.GunnerTop))
			{	
				// The sound plays once per volley, before Fire, even when the volley fires nothing
				// because the pattern skips this mount or the pool has no free slot.
				if(this.IsMissile)
				{
					PlayerShip.mSelf.PlayAudio_RocketLaunch();
				}
				else if(m_WeaponMountType == WeaponMountType.GunnerBottom || m_WeaponMountType == WeaponMountType.GunnerTop)
				{
					PlayerShip.mSelf.PlayAudio_Gunner();
				}
				else
				{
					PlayerShip.mSelf.PlayAudio_Cannon();
				}
				
				Fire();
				// The timer restarts from this frame's time, not from when the shot was due, so
				// the real interval is the set interval rounded up to whole frames.
				m_LastSpawn = LevelManager.mSceneInfo.m_Time;
			}
		}
	}
	
	/// <summary>
	/// Covers the same four mount types that Awake maps to the Missile family.
	/// </summary>
	public bool IsMissile
	{
		get
		{
			return (m_WeaponMountType == WeaponMountType.MissileBottom || m_WeaponMountType == WeaponMountType.MissileTop || m_WeaponMountType == WeaponMountType.MissileMiddle || m_WeaponMountType == WeaponMountType.MissileRear);
		}
	}
	
	/// <summary>
	/// Rebuilds the mount's firing state from the player's current weapon set. It sets the
	/// direction, whether the mount may fire, the shot count, the warhead, the speed and the
	/// interval. It then restarts the fire timer, so this call must come before the first volley
	/// and again after every change to the modifiers.
	/// </summary>
	public void ApplyModsToProjectiles()
	{
		// This starts false and is set to true below only when the pool of this mount's family
		// reports at least one projectile configured for the current modifiers.
		m_HasWarheads = false;
		
		// Front and missile mounts (except MissileRear) fire along +x, Rear and MissileRear along
		// -x, and the side and middle mounts along +y or -y, each at m_DefaultSpeed.
		switch(m_WeaponMountType){
				
			case WeaponMountType.Front:
			case WeaponMountType.GunnerTop:
			case WeaponMountType.GunnerBottom:
			case WeaponMountType.MissileTop:
			case WeaponMountType.MissileMiddle:
			case WeaponMountType.MissileBottom:
				m_baseVelocity = new Vector3(m_DefaultSpeed, 0.0f, 0.0f);
				break;
			
			
			case WeaponMountType.Rear:
			case WeaponMountType.MissileRear:
				m_baseVelocity = new Vector3(-m_DefaultSpeed, 0.0f, 0.0f);
				break;
			
				
			case WeaponMountType.TopSide:
				m_baseVelocity = new Vector3(0.0f, m_DefaultSpeed, 0.0f);
				break;
			
			case WeaponMountType.BottomSide:
				m_baseVelocity = new Vector3(0.0f, -m_DefaultSpeed, 0.0f);
				break;
			
			case WeaponMountType.TopMiddle:
				m_baseVelocity = new Vector3(0.0f, m_DefaultSpeed, 0.0f);
				break;
			
			case WeaponMountType.BottomMiddle:
				m_baseVelocity = new Vector3(0.0f, -m_DefaultSpeed, 0.0f);
				break;
		}
		
		// this is the speed at which the projectiles will be fired
		m_currentVelocity = m_baseVelocity;
		
		// default rate of fire
		m_CurrentSpawnTime = m_InitialSpawnTime;
		
		// These stay 0 when no enhancer branch matches, so the speed block below is skipped and
		// the base speed and interval are kept.
		float fireTimeDecrease = 0f;
		float speedMultiplier = 0f;
		float speedPower = 0f;
		
		
		// Warheads are checked in a fixed order: Standard, then WaveBlade, then Photon for
		// cannons, and Standard, then Plasma for missiles. The first warhead with a positive shot
		// count wins. If none has one, the shot count and warhead keep their earlier values.
		switch(m_ProjectileType)
		{	
			case UniversalProjectile.ProjectileType.Cannon:
			
				if(m_WeaponMountType == WeaponMountType.Front || m_WeaponMountType == WeaponMountType.Rear || 
				   m_WeaponMountType == WeaponMountType.BottomSide || m_WeaponMountType == WeaponMountType.TopSide ||
				   m_WeaponMountType == WeaponMountType.TopMiddle || m_WeaponMountType == WeaponMountType.BottomMiddle)
				{
					// SetAttributesForMods is called on every pooled projectile, not only until
					// the first positive result, so all projectiles in the pool get the current
					// modifiers.
					for(int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Cannon.Length; i++)
					{
						if(PlayerShip.mSelf.m_UniversalProjectiles_Cannon[i].SetAttributesForMods() > 0)
							m_HasWarheads = true;
					}
				
					// check to see if we have the standard projectile
					if(LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.CannonStandardNumberOfShots] > 0)
					{
						// This count drives the whole pattern choice in Fire.
						m_TotalNumberOfShots = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.CannonStandardNumberOfShots];
						
						speedPower = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.CannonSpeedEnhancerLvl];

						// This is scaled so that when the enhancer level equals the maximum
						// quantity, the interval drops by exactly 35 percent. With a base of 0.25,
						// a maximum of 5 and level 5, each level removes 0.0175 and the interval
						// ends at 0.1625.
						fireTimeDecrease = m_InitialSpawnTime * 0.35f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Cannon_Speed, true);
						
						speedMultiplier = 0.35f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Cannon_Speed, true);
						
						m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_Standard;
					}
					// check to see if we have the Blade Wave projectile
					else if(LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.CannonWaveBladeNumberOfShots] > 0)
					{
						m_TotalNumberOfShots = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.CannonWaveBladeNumberOfShots];
						
						speedPower = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.WaveBladeSpeedEnhancerLvl];

						fireTimeDecrease = m_InitialSpawnTime * 0.45f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_WaveBlade_Speed, true);
						
						speedMultiplier = 0.35f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_WaveBlade_Speed, true);
						
						m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_WaveBlade;
					}
					// check to see if we have the Photon projectile
					else if(LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.CannonPhotonNumberOfShots] > 0)
					{
						m_TotalNumberOfShots = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.CannonPhotonNumberOfShots];
						
						speedPower = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.PhotonCannonSpeedEnhancerLvl];

						fireTimeDecrease = m_InitialSpawnTime * 0.35f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_PhotonCannon_Speed, true);
						
						speedMultiplier = 0.5f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_PhotonCannon_Speed, true);
						
						m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_Photon;
					}
	
				}
				
				break;
			// The gunner path keeps the previous m_TotalNumberOfShots, because Fire does not read
			// the shot count for gunner mounts.
			case UniversalProjectile.ProjectileType.Gunner:
				
				if(m_WeaponMountType == WeaponMountType.GunnerBottom || m_WeaponMountType == WeaponMountType.GunnerTop)
				{
					for(int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Gunner.Length; i++)
					{
						if(PlayerShip.mSelf.m_UniversalProjectiles_Gunner[i].SetAttributesForMods() > 0)
							m_HasWarheads = true;
					}
				
					m_WarheadType = WeaponButton.WeaponType.Warhead_Cannon_Standard;
					
					// speedPower is still 0 here, so += gives the same result as the plain
					// assignment used in the other branches.
					speedPower += LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.GunnerSpeedEnhancerLvl];


					fireTimeDecrease = m_InitialSpawnTime * 0.4f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Gunner_Speed, true);
					
					speedMultiplier = 0.5f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Gunner_Speed, true);
					

				}
				
				break;
			case UniversalProjectile.ProjectileType.Missile:
				
				if(m_WeaponMountType == WeaponMountType.MissileMiddle || m_WeaponMountType == WeaponMountType.MissileTop || 
				   m_WeaponMountType == WeaponMountType.MissileBottom ||  m_WeaponMountType == WeaponMountType.MissileRear)
				{
					for(int i = 0; i < PlayerShip.mSelf.m_UniversalProjectiles_Missile.Length; i++)
					{
						if(PlayerShip.mSelf.m_UniversalProjectiles_Missile[i].SetAttributesForMods() > 0)
							m_HasWarheads = true;
					}
				
				
					
				// In the missile formulas, the level removes up to 50 percent of the 2.0 second
				// interval for Standard and up to 60 percent for Plasma. It adds up to 30 or 40
				// percent speed.
				if(LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.MissileStandardNumberOfShots] > 0)
					{
						m_TotalNumberOfShots = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.MissileStandardNumberOfShots];
						
						speedPower = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.MissileSpeedEnhancerLvl];

						fireTimeDecrease = m_InitialSpawnTime * 0.5f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Missile_Speed, true);
						
						speedMultiplier = 0.3f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_Missile_Speed, true);
						
						m_WarheadType = WeaponButton.WeaponType.Warhead_Missile_Standard;
					
					// check to see if we have the Plasma projectile
				} else if(LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.MissilePlasmaNumberOfShots] > 0)
					{
						m_TotalNumberOfShots = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.MissilePlasmaNumberOfShots];
						
						speedPower = LevelManager.mPlayerInfo.m_WeaponModifiers[(int)LevelManager.mPlayerInfo.m_CurrentWeaponSet,(int)LevelManager.WeaponModifierTypes.PlasmaMissileSpeedEnhancerLvl];

						fireTimeDecrease = m_InitialSpawnTime * 0.6f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_PlasmaMissile_Speed, true);
						
						speedMultiplier = 0.4f / UniversalProjectile.GetMaxQuantity(WeaponButton.WeaponType.Enhancer_PlasmaMissile_Speed, true);
						
						m_WarheadType = WeaponButton.WeaponType.Warhead_Missile_Plasma;
					}
				}
				
				break;
		}
		
		//shooting faster
		if(speedPower > 0f)
		{
			// Speed grows linearly with the enhancer level. For Standard cannon with a maximum of
			// 5 and level 5, the multiplier is 1 + 5 × 0.07 = 1.35, so the speed goes from 0.28 to
			// 0.378.
			m_currentVelocity *= 1f + (speedPower * speedMultiplier);
			// The interval starts again from m_InitialSpawnTime, so calling this method again does
			// not lower it further.
			m_CurrentSpawnTime = m_InitialSpawnTime - (speedPower * fireTimeDecrease);
		}
		
		
		// Must run after the velocity is scaled, because every cached direction copies the
		// magnitude of m_currentVelocity.
		SetShotVelocities();
		
		// Makes the new weapon wait one full interval before its first volley.
		m_LastSpawn = LevelManager.mSceneInfo.m_Time;
		
	}
	
	// defines all of the velocities that will be applied to any projectile
	// some projectiles will only use one speed, some may use several
	private void SetShotVelocities()
	{
		// Atan2 gives the mount's heading in radians: 0 for Front, π for Rear, and ±π/2 for the
		// vertical mounts. The spread directions are rotated from this heading.
		float mountAngle = Mathf.Atan2(m_currentVelocity.y, m_currentVelocity.x);
		
		float modifiedAngle = 0f;
		
		//middle
		m_ShotVelocities[(int)ShotVelcoityIndex.Middle] = m_currentVelocity;
		// Only the Middle, Up and Down entries share the unrotated velocity; the other four are
		// rotated copies of the same length.
		m_ShotVelocities[(int)ShotVelcoityIndex.Up] = m_currentVelocity;
		m_ShotVelocities[(int)ShotVelcoityIndex.Down] = m_currentVelocity;

		//Left
		modifiedAngle = Mathf.Clamp(mountAngle - Mathf.PI/20f, -2f * Mathf.PI, 2f * Mathf.PI);
		// Left turns the heading clockwise by π/20 (9 degrees); OuterLeft below turns it by π/10.
		// For Front at 0.28, Left is about (0.277, -0.044, 0).
		m_ShotVelocities[(int)ShotVelcoityIndex.Left] = new Vector3(Mathf.Cos(modifiedAngle) * m_currentVelocity.magnitude, Mathf.Sin(modifiedAngle) * m_currentVelocity.magnitude, 0.0f);

		//Left2
		modifiedAngle = Mathf.Clamp(mountAngle - Mathf.PI/10f, -2f * Mathf.PI, 2f * Mathf.PI);
		m_ShotVelocities[(int)ShotVelcoityIndex.OuterLeft] = new Vector3(Mathf.Cos(modifiedAngle) * m_currentVelocity.magnitude, Mathf.Sin(modifiedAngle) * m_currentVelocity.magnitude, 0.0f);

		//Right 
		modifiedAngle = Mathf.Clamp(mountAngle + Mathf.PI/20f, -2f * Mathf.PI, 2f * Mathf.PI);
		// Right and OuterRight turn counter-clockwise by the same angles. For Front at 0.28, Right
		// is about (0.277, 0.044, 0), and the 18-degree OuterRight is about (0.266, 0.087, 0).
		m_ShotVelocities[(int)ShotVelcoityIndex.Right] = new Vector3(Mathf.Cos(modifiedAngle) * m_currentVelocity.magnitude, Mathf.Sin(modifiedAngle) * m_currentVelocity.magnitude, 0.0f);

		//Right2
		modifiedAngle = Mathf.Clamp(mountAngle + Mathf.PI/10f, -2f * Mathf.PI, 2f * Mathf.PI);
		m_ShotVelocities[(int)ShotVelcoityIndex.OuterRight] = new Vector3(Mathf.Cos(modifiedAngle) * m_currentVelocity.magnitude, Mathf.Sin(modifiedAngle) * m_currentVelocity.magnitude, 0.0f);

		
		
	}
}
