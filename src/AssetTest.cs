/*
 * On start, replaces the renderer's materials with one material loaded from the Test resource.
 */
using UnityEngine;

public class AssetTest : MonoBehaviour
{
	private void Start()
	{
		base.GetComponent<Renderer>().materials = new Material[]
		{
			Resources.Load("Test") as Material
		};
	}

	private void Update()
	{
	}
}
