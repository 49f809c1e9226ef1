/*
 * Blinks the object's mesh renderer and its child mesh renderers, showing them for
 * m_VisibleDuration seconds and hiding them for m_HiddenDuration seconds. An m_LastSwitch of zero
 * marks a restart: Initialize sets it, and the next Update turns the renderers on and starts
 * timing the visible phase.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class AnimateVisibility : MonoBehaviour
{
	public float m_VisibleDuration = 1f;

	public float m_HiddenDuration = 1f;

	private float m_LastSwitch;

	private float m_WaitDuration;

	[HideInInspector]
	public MeshRenderer m_MeshRenderer;

	private MeshRenderer[] m_ChildMeshRenderers;

	private bool m_Enabled;

	private void Awake()
	{
		this.m_MeshRenderer = base.GetComponent<MeshRenderer>();
		// GetComponentsInChildren includes this object's own renderer, so that renderer is set
		// through both fields.
		this.m_ChildMeshRenderers = base.GetComponentsInChildren<MeshRenderer>();
	}

	public void Initialize()
	{
		this.m_LastSwitch = 0f;
		this.ToggleRenderers(true);
	}

	public void ToggleRenderers(bool enabled)
	{
		if (this.m_MeshRenderer != null)
		{
			this.m_MeshRenderer.enabled = enabled;
		}
		if (this.m_ChildMeshRenderers != null)
		{
			for (int i = 0; i < this.m_ChildMeshRenderers.Length; i++)
			{
				this.m_ChildMeshRenderers[i].enabled = enabled;
			}
		}
		this.m_Enabled = enabled;
	}

	private void Update()
	{
		if (this.m_LastSwitch == 0f)
		{
			this.ToggleRenderers(true);
			this.m_LastSwitch = Time.time;
			this.m_WaitDuration = this.m_VisibleDuration;
		}
		else if (this.m_LastSwitch + this.m_WaitDuration < Time.time)
		{
			// The next state is the opposite of the last one set. For example, 0.5 seconds visible
			// and 0.25 hidden gives a cycle of about 0.75 seconds.
			bool visible = !this.m_Enabled;
			this.ToggleRenderers(visible);
			if (visible)
			{
				this.m_WaitDuration = this.m_VisibleDuration;
			}
			else
			{
				this.m_WaitDuration = this.m_HiddenDuration;
			}
			this.m_LastSwitch = Time.time;
		}
	}
}
