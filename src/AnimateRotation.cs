/*
 * Spins the object about its local axes at m_rotationSpeed degrees per second, scaled by the
 * shared SpriteBase.mMovementSpeedOffset. Each enable resets the rotation to its starting value
 * and chooses the speed again. m_Alternate reverses it on a coin flip, and m_Randomize replaces
 * each axis with a random value between minus and plus that axis.
 */
using System;
using UnityEngine;

public class AnimateRotation : MonoBehaviour
{
	public Vector3 m_rotationSpeed;

	private Vector3 m_InitialRotationSpeed;

	public bool m_Alternate;

	public bool m_Randomize;

	[HideInInspector]
	public bool m_BypassRotation;

	private Quaternion m_DefaultRotation;

	private Transform m_Transform;

	private SpriteBase m_SpriteBase;

	private void Awake()
	{
		this.m_Transform = base.transform;
		this.m_DefaultRotation = this.m_Transform.localRotation;
		this.m_InitialRotationSpeed = this.m_rotationSpeed;
		this.m_SpriteBase = base.GetComponent<SpriteBase>();
	}

	private void Start()
	{
	}

	private void Update()
	{
		// Rotation stops while the game is paused, while bypassed, and for a sprite that has not
		// yet entered the screen.
		if (PauseButton.mGamePaused)
		{
			return;
		}
		if (this.m_BypassRotation || (this.m_SpriteBase != null && !this.m_SpriteBase.m_HasEnteredScreen))
		{
			return;
		}
		this.m_Transform.localRotation *= Quaternion.Euler(this.m_rotationSpeed * SpriteBase.mMovementSpeedOffset * Time.deltaTime);
	}

	private void OnEnable()
	{
		this.m_Transform.localRotation = this.m_DefaultRotation;
		// Each enable starts from the inspector speed, which m_Alternate may flip and m_Randomize
		// may scale.
		this.m_rotationSpeed = this.m_InitialRotationSpeed;
		if (this.m_Alternate)
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				this.m_rotationSpeed = -this.m_InitialRotationSpeed;
			}
		}
		if (this.m_Randomize)
		{
			// The range is symmetric, so an earlier flip does not change its spread. For example,
			// a z speed of 90 picks a value between -90 and 90.
			this.m_rotationSpeed = new Vector3(UnityEngine.Random.Range(-this.m_rotationSpeed.x, this.m_rotationSpeed.x), UnityEngine.Random.Range(-this.m_rotationSpeed.y, this.m_rotationSpeed.y), UnityEngine.Random.Range(-this.m_rotationSpeed.z, this.m_rotationSpeed.z));
		}
	}
}
