using UnityEngine;

/// <summary>
/// The screen's fade between scenes; AppGlobal keeps a single one.
/// </summary>
public class ScreenFade : MonoBehaviour
{
	public static ScreenFade mSelf;
	
	void Awake() {
		mSelf = this;
	}
}
