using UnityEngine;

/// <summary>
/// Holds the materials that colour the scrolling HUD labels, one for each MaterialColor.
/// </summary>
public class ScrollingTextManager : MonoBehaviour
{
	public enum MaterialColor
	{
		White
	}

	public static ScrollingTextManager mSelf;

	/// <summary>
	/// Indexed by MaterialColor.
	/// </summary>
	public Material[] m_Materials;

	void Awake()
	{
		mSelf = this;
	}

	public static Material GetMaterialForColor(MaterialColor color)
	{
		return mSelf.m_Materials[(int)color];
	}
}
