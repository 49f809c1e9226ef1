using UnityEngine;

/// <summary>
/// Plays the game's sound effects, when sound is on.
/// </summary>
public class MusicController : MonoBehaviour
{
	public static MusicController mSelf;
	
	/// <summary>
	/// Each clip's index in m_EffectClips.
	/// </summary>
	public enum EffectClip
	{
		AddInPurchaseFailed
	}
	public AudioClip[] m_EffectClips;
	
	void Awake() {
		mSelf = this;
	}
	
	public static void PlayEffect(EffectClip clip, float volume) {
		if (mSelf != null && SharedCode.GameOptions.mSoundOn)
			AudioSource.PlayClipAtPoint(mSelf.m_EffectClips[(int)clip], mSelf.transform.position, volume);
	}
}
