using UnityEngine;

/// <summary>
/// The HUD's pause button. Timers and movement read mGamePaused and stand still while it is set.
/// </summary>
public class PauseButton : MonoBehaviour
{
	public static bool mGamePaused;

	public static PauseButton mSelf;

	void Awake()
	{
		mSelf = this;
	}

	public void Toggle(bool paused)
	{
		mGamePaused = paused;
	}
}
