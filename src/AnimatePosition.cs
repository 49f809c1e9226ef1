/*
 * Slides the object back and forth along the direction of m_HoverSpeed over m_HoverDistance.
 * SetInitPosition records the current position as one end and derives the other end. Initialize
 * runs on each enable and snaps the object back to the start, moving forward. Update moves by the
 * velocity until the object is m_HoverDistance from the end it left, then snaps exactly onto the
 * other end and reverses.
 */
using UnityEngine;

public class AnimatePosition : MonoBehaviour
{
	public float m_HoverDistance;

	public Vector3 m_HoverSpeed;

	private bool m_Forward = true;

	private Vector3 m_InitPosition;

	private Vector3 m_SwitchPosition;

	private Transform m_Transform;

	private void Awake()
	{
		this.m_Transform = base.transform;
		this.SetInitPosition();
	}

	private void Start()
	{
		// OnEnable runs before Start, so Start records the start again after any placement made in
		// between.
		this.SetInitPosition();
	}

	public void SetInitPosition()
	{
		this.m_InitPosition = this.m_Transform.position;
		this.m_SwitchPosition = this.m_InitPosition + this.m_HoverSpeed.normalized * this.m_HoverDistance;
	}

	public void Initialize()
	{
		this.m_Forward = true;
		this.m_Transform.position = this.m_InitPosition;
		this.m_SwitchPosition = this.m_InitPosition + this.m_HoverSpeed.normalized * this.m_HoverDistance;
	}

	private void OnEnable()
	{
		this.Initialize();
	}

	private void Update()
	{
		if (this.m_Forward)
		{
			// Snapping at each turn keeps overshoot from building up. For example, speed (2,0,0)
			// and distance 1 runs from x=0 to x=1 and back.
			if (Vector3.Distance(this.m_Transform.position, this.m_InitPosition) < this.m_HoverDistance)
			{
				this.m_Transform.Translate(this.m_HoverSpeed * Time.deltaTime, Space.World);
			}
			else
			{
				this.m_Forward = false;
				this.m_Transform.position = this.m_SwitchPosition;
			}
		}
		else if (Vector3.Distance(this.m_Transform.position, this.m_SwitchPosition) < this.m_HoverDistance)
		{
			this.m_Transform.Translate(this.m_HoverSpeed * -Time.deltaTime, Space.World);
		}
		else
		{
			this.m_Forward = true;
			this.m_Transform.position = this.m_InitPosition;
		}
	}
}
