/*
 * Bobs the object up and down in world space, between its start height and that height plus
 * m_HoverDistance, at m_HoverSpeed units per second.
 */
using UnityEngine;

public class AnimateHover : MonoBehaviour
{
	public float m_HoverDistance;

	public float m_HoverSpeed;

	private bool m_Rising = true;

	private Vector3 m_InitPosition;

	private Transform m_Transform;

	private void Awake()
	{
		this.m_Transform = base.transform;
		this.Initialize();
	}

	public void Initialize()
	{
		// Calling this again makes the current position the new lower bound.
		this.m_InitPosition = this.m_Transform.position;
	}

	private void Update()
	{
		if (this.m_Rising)
		{
			// The check runs before the move, so the object can pass the top by one frame's step
			// before it turns.
			if (this.m_Transform.position.y < this.m_InitPosition.y + this.m_HoverDistance)
			{
				this.m_Transform.Translate(new Vector3(0f, this.m_HoverSpeed * Time.deltaTime, 0f), Space.World);
			}
			else
			{
				this.m_Rising = false;
			}
		}
		else if (this.m_Transform.position.y > this.m_InitPosition.y)
		{
			this.m_Transform.Translate(new Vector3(0f, -this.m_HoverSpeed * Time.deltaTime, 0f), Space.World);
		}
		else
		{
			this.m_Rising = true;
		}
	}
}
