using UnityEngine;

/// <summary>
/// A caption that shows an event's text in a colour for a few seconds.
/// </summary>
public class EventCaption : MonoBehaviour
{
	public static EventCaption mSelf;
	public TextMesh m_Caption;
	public float m_ShowSeconds = 2f;
	
	void Awake() {
		mSelf = this;
	}
	
	public void Show(string text, Color color) {
		m_Caption.text = text;
		m_Caption.GetComponent<Renderer>().material.color = color;
		m_Caption.gameObject.SetActive(true);
		CancelInvoke();
		Invoke("Hide", m_ShowSeconds);
	}
	
	void Hide() {
		m_Caption.gameObject.SetActive(false);
	}
}
