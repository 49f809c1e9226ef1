/*
 * Debug overlay that unloads unused assets when it wakes. On every GUI pass it lists the count of
 * loaded objects in total and for textures, audio clips, meshes, materials, game objects and
 * components.
 */
using System;
using UnityEngine;

public class AssetDebugger : MonoBehaviour
{
	private void Awake()
	{
		Resources.UnloadUnusedAssets();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
		// FindObjectsOfTypeAll also counts assets and inactive objects, and all seven searches run
		// on every GUI event.
		GUILayout.Label("All " + Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object)).Length);
		GUILayout.Label("Textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length);
		GUILayout.Label("AudioClips " + Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length);
		GUILayout.Label("Meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
		GUILayout.Label("Materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length);
		GUILayout.Label("GameObjects " + Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length);
		GUILayout.Label("Components " + Resources.FindObjectsOfTypeAll(typeof(Component)).Length);
	}
}
