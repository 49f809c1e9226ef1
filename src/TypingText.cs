using UnityEngine;

/// <summary>
/// Sets its TextMesh's text at once, or types it out one character at a time.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class TypingText : MonoBehaviour
{
	public float m_SecondsPerCharacter = 0.05f;

	private TextMesh m_TextMesh;

	private string m_Text = string.Empty;

	private float m_LastCharacter;

	void Awake()
	{
		m_TextMesh = GetComponent<TextMesh>();
	}

	public void SetText(string text)
	{
		SetText(text, false);
	}

	public void SetText(string text, bool typeOut)
	{
		m_Text = text;
		m_TextMesh.text = typeOut ? string.Empty : text;
		m_LastCharacter = Time.time;
	}

	void Update()
	{
		if (m_TextMesh.text.Length < m_Text.Length && m_LastCharacter + m_SecondsPerCharacter <= Time.time)
		{
			m_TextMesh.text = m_Text.Substring(0, m_TextMesh.text.Length + 1);
			m_LastCharacter = Time.time;
		}
	}
}
