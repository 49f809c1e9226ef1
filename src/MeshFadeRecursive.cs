using UnityEngine;

/// <summary>
/// Fades the materials of every renderer below it (its own too) in or out over a time, and tells
/// when the fade is done.
/// </summary>
public class MeshFadeRecursive : MonoBehaviour
{
	public enum FadeState
	{
		FadeIn,
		FadeOut
	}

	public delegate void OnFadeComplete_EventHandler(MeshFadeRecursive.FadeState fadeState);

	public event OnFadeComplete_EventHandler OnFadeComplete;

	private FadeState m_FadeState;

	private bool m_Fading;

	private float m_StartTime;

	private float m_Duration;

	private Renderer[] m_Renderers;

	public void StartFadeIn(float seconds)
	{
		StartFade(FadeState.FadeIn, seconds);
	}

	public void StartFadeOut(float seconds)
	{
		StartFade(FadeState.FadeOut, seconds);
	}

	void StartFade(FadeState fadeState, float seconds)
	{
		m_FadeState = fadeState;
		m_StartTime = Time.time;
		m_Duration = seconds;
		m_Renderers = GetComponentsInChildren<Renderer>();
		m_Fading = true;
		SetAlpha(fadeState == FadeState.FadeIn ? 0f : 1f);
	}

	void Update()
	{
		if (!m_Fading)
		{
			return;
		}
		float t = Mathf.Clamp01((Time.time - m_StartTime) / m_Duration);
		SetAlpha(m_FadeState == FadeState.FadeIn ? t : 1f - t);
		if (t >= 1f)
		{
			m_Fading = false;
			if (OnFadeComplete != null)
			{
				OnFadeComplete(m_FadeState);
			}
		}
	}

	void SetAlpha(float alpha)
	{
		// Only the alpha changes, so a colour set on a renderer's material is kept.
		foreach (Renderer r in m_Renderers)
		{
			Color color = r.material.color;
			color.a = alpha;
			r.material.color = color;
		}
	}
}
