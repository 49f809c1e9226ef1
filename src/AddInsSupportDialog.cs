using UnityEngine;

/// <summary>
/// The store's support dialog, hidden until Show.
/// </summary>
public class AddInsSupportDialog : MonoBehaviour
{
	public static AddInsSupportDialog mSelf;
	
	void Awake() {
		mSelf = this;
		gameObject.SetActive(false);
	}
	
	public void Show() {
		gameObject.SetActive(true);
	}
}
