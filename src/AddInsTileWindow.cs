using UnityEngine;

/// <summary>
/// The store's tiles, one for each add-in type in the order of AddInsWindow.AddInType. Initialize
/// shows the add-ins on sale, each with how many are owned.
/// </summary>
public class AddInsTileWindow : MonoBehaviour
{
	public static AddInsTileWindow mSelf;
	public TextMesh[] m_Tiles;
	
	void Awake() {
		mSelf = this;
	}
	
	public void Initialize() {
		for (int alpha = 0; alpha < m_Tiles.Length; alpha++) {
			AddInsWindow.AddInType type = (AddInsWindow.AddInType)alpha;
			m_Tiles[alpha].gameObject.SetActive(!AddInsWindow.IsTypeHidden(type));
			m_Tiles[alpha].text = AddInsWindowItem.GetTypeName(type) + "\nOwned: " + SharedCode.AddIns.GetPurchasedAddins(type);
		}
	}
}
