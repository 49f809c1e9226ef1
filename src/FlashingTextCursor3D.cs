using UnityEngine;

/// <summary>
/// A text cursor that blinks while the component is enabled and stays hidden while it is not.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class FlashingTextCursor3D : MonoBehaviour
{
	public float m_SecondsPerSwitch = 0.5f;

	private MeshRenderer m_MeshRenderer;

	private float m_LastSwitch;

	void Awake()
	{
		m_MeshRenderer = GetComponent<MeshRenderer>();
	}

	void OnEnable()
	{
		m_MeshRenderer.enabled = true;
		m_LastSwitch = Time.time;
	}

	void OnDisable()
	{
		m_MeshRenderer.enabled = false;
	}

	void Update()
	{
		if (m_LastSwitch + m_SecondsPerSwitch < Time.time)
		{
			m_MeshRenderer.enabled = !m_MeshRenderer.enabled;
			m_LastSwitch = Time.time;
		}
	}
}
