using UnityEngine;

/// <summary>
/// The notice shown while the server checks a purchase's receipt. It is hidden until Show, and
/// WebInterface hides it again when the server answers.
/// </summary>
public class StoreKitValidationDialog : MonoBehaviour
{
	public static StoreKitValidationDialog mSelf;
	
	void Awake() {
		mSelf = this;
		gameObject.SetActive(false);
	}
	
	public static void Show() {
		if (mSelf != null)
			mSelf.gameObject.SetActive(true);
	}
	
	public static void Hide() {
		if (mSelf != null)
			mSelf.gameObject.SetActive(false);
	}
}
