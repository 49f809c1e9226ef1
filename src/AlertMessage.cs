/*
 * Shows a title-and-message alert that fades in, fills in its text and fades out after a set time.
 * Show stores the text, tints both text renderers, activates the object and starts a fade-in. When
 * the fade-in completes, the handler sets the title, starts its blink and types the message.
 * Update starts a fade-out once the duration has passed, and the handler hides the object when the
 * fade-out completes. Start hides the object, so it begins inactive.
 */
using UnityEngine;

public class AlertMessage : MonoBehaviour
{
	public static AlertMessage mSelf;

	private MeshFadeRecursive m_MeshFadeRecursive;

	public AnimateVisibility m_TitleAnimation;

	public TextMesh m_TitleText;

	public TypingText m_MessageText;

	private string m_Title;

	private string m_Message;

	private float m_StartTime;

	private float m_DisplayDuration;

	private void Awake()
	{
		// The last instance to wake becomes the shared one.
		AlertMessage.mSelf = this;
		this.m_MeshFadeRecursive = base.GetComponent<MeshFadeRecursive>();
		this.m_MeshFadeRecursive.OnFadeComplete += new MeshFadeRecursive.OnFadeComplete_EventHandler(this.m_MeshFadeRecursive_OnFadeComplete);
	}

	private void m_MeshFadeRecursive_OnFadeComplete(MeshFadeRecursive.FadeState fadeState)
	{
		if (fadeState == MeshFadeRecursive.FadeState.FadeIn)
		{
			this.m_TitleText.text = this.m_Title;
			this.m_TitleAnimation.Initialize();
			this.m_TitleAnimation.m_VisibleDuration = 0.5f;
			this.m_TitleAnimation.m_HiddenDuration = 0.25f;
			this.m_MessageText.SetText(this.m_Message, true);
		}
		else if (fadeState == MeshFadeRecursive.FadeState.FadeOut)
		{
			this.Hide();
		}
	}

	private void Start()
	{
		this.Hide();
	}

	private void Update()
	{
		// A duration of zero or less never starts a fade-out. For example, Show at time 10 with
		// duration 3 starts the fade on the first frame after 13.
		if (this.m_DisplayDuration > 0f && this.m_StartTime + this.m_DisplayDuration < Time.time)
		{
			// Zeroing the duration keeps the fade-out from starting again on later frames.
			this.m_DisplayDuration = 0f;
			this.m_MeshFadeRecursive.StartFadeOut(0.75f);
		}
	}

	public void Show(string title, string message, Color color, float duration)
	{
		this.m_StartTime = Time.time;
		this.m_DisplayDuration = duration;
		base.gameObject.SetActive(true);
		this.ResetText();
		this.m_TitleText.GetComponent<Renderer>().material.color = color;
		this.m_MessageText.GetComponent<Renderer>().material.color = color;
		this.m_Title = title;
		this.m_Message = message;
		this.m_MeshFadeRecursive.StartFadeIn(2f);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}

	public void ResetText()
	{
		this.m_TitleText.text = string.Empty;
		this.m_MessageText.SetText(string.Empty);
	}

	public void Toggle(bool show)
	{
		this.m_TitleText.gameObject.SetActive(show);
		this.m_MessageText.gameObject.SetActive(show);
	}
}
