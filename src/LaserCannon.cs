/*
 * Damages by contact. Fire ignores its duration and only activates the object. While it is active,
 * any collider with a SpriteBase that stays in its trigger is detonated on every physics step.
 * Kill deactivates the cannon and detaches it.
 */
using UnityEngine;

public class LaserCannon : MonoBehaviour
{
	[HideInInspector]
	public Transform m_Transform;
	
	[HideInInspector]
	public WeaponMount.WeaponMountType m_WeaponMountType;
	
	//-------------------------------
	// Awake
	void Awake()
	{
		m_Transform = this.transform;
    }
	//-------------------------------
	
	//-------------------------------
	// Start
	void Start()
	{
	}
	//-------------------------------
	
	//-------------------------------
	// Update
	void Update()
	{
	}
	//-------------------------------

	//-------------------------------
	void OnTriggerStay(Collider other)
	{
		SpriteBase sb = other.transform.GetComponent<SpriteBase>();
		if( null != sb )
		{
			sb.Detonate();
		}
	}
	//-------------------------------

	public void Fire(float duration)
	{
		this.gameObject.SetActive(true);
	}
	
	//-------------------------------
	// Deactivates the cannon and detaches it from its parent
	public void Kill()
	{
		this.gameObject.SetActive(false);
		m_Transform.parent = null;
	}
	//-------------------------------
}
