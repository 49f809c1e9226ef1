/*
 * Moves the object at a constant world velocity, m_Velocity, and returns it to its recorded start
 * position each time it is enabled.
 */
using UnityEngine;

public class AnimateTranslation : MonoBehaviour
{
	public Vector3 m_Velocity;

	private Vector3 m_InitPosition;

	private Transform m_Transform;

	private void Awake()
	{
		this.m_Transform = base.transform;
		this.SetInitPosition();
	}

	private void Start()
	{
		// A position set between Awake and Start becomes the point it resets to.
		this.SetInitPosition();
	}

	public void SetInitPosition()
	{
		this.m_InitPosition = this.m_Transform.position;
	}

	public void Initialize()
	{
		this.m_Transform.position = this.m_InitPosition;
	}

	private void OnEnable()
	{
		this.Initialize();
	}

	private void Update()
	{
		this.m_Transform.Translate(this.m_Velocity * Time.deltaTime, Space.World);
	}
}
