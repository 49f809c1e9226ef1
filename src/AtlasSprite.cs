/*
 * Gives a mesh sprite its mesh from a texture atlas, looked up by sprite name. Each atlas has an
 * XML data file whose Sprite elements map a Name attribute to a Mesh asset path. Static
 * dictionaries, shared by all instances, cache both the parsed files and the loaded meshes. Awake
 * takes the atlas name from the shared material's main texture and loads its data. SetAtlas
 * switches the material and atlas, and ApplyMesh loads the sprite's mesh from Resources on the
 * first request.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class AtlasSprite : MonoBehaviour
{
	public static string mAssetFolder = "Resources/Atlases";

	/// <summary>
	/// The key is the atlas name and sprite name joined with no separator.
	/// </summary>
	private static Dictionary<string, Mesh> mLoadedMeshes = new Dictionary<string, Mesh>();

	private static Dictionary<string, XmlDocument> mDocDataFiles = new Dictionary<string, XmlDocument>();

	private Material m_Material;

	private MeshRenderer m_MeshRenderer;

	private MeshFilter m_MeshFilter;

	public string m_SpriteName;

	private string m_AtlasName;

	private void Awake()
	{
		this.m_MeshRenderer = base.GetComponent<MeshRenderer>();
		this.m_MeshFilter = base.GetComponent<MeshFilter>();
		this.m_Material = this.m_MeshRenderer.sharedMaterial;
		this.m_AtlasName = this.m_Material.mainTexture.name;
		AtlasSprite.GetDoc(this.m_AtlasName);
	}

	private static XmlDocument GetDoc(string atlasName)
	{
		XmlDocument xmlDocument = null;
		if (!AtlasSprite.mDocDataFiles.TryGetValue(atlasName, out xmlDocument))
		{
			xmlDocument = AtlasSprite.GetAtlasDataFileForName(atlasName);
			// The document is cached even when its file failed to load, so a missing file is read
			// only once and then returns an empty document.
			AtlasSprite.mDocDataFiles.Add(atlasName, xmlDocument);
		}
		return xmlDocument;
	}

	public void SetAtlas(string atlasName)
	{
		Material material = AtlasSprite.GetAtlasMaterialForName(atlasName);
		if (material != null)
		{
			if (this.m_MeshRenderer == null)
			{
				this.m_MeshRenderer = base.GetComponent<MeshRenderer>();
			}
			this.m_MeshRenderer.sharedMaterial = material;
			// The data file is fetched again only when the new material's texture names a
			// different atlas.
			if (this.m_AtlasName != this.m_MeshRenderer.sharedMaterial.mainTexture.name)
			{
				this.m_AtlasName = this.m_MeshRenderer.sharedMaterial.mainTexture.name;
				AtlasSprite.GetDoc(this.m_AtlasName);
			}
		}
	}

	public void ApplyMesh(string spriteName)
	{
		this.m_SpriteName = spriteName;
		this.ApplyMesh();
	}

	public void ApplyMesh()
	{
		if (this.m_MeshRenderer == null)
		{
			this.m_MeshRenderer = base.GetComponent<MeshRenderer>();
		}
		if (this.m_MeshFilter == null)
		{
			this.m_MeshFilter = base.GetComponent<MeshFilter>();
		}
		if (string.IsNullOrEmpty(this.m_AtlasName))
		{
			// This fallback uses the material's name, while Awake and SetAtlas use the texture's
			// name, so the data path depends on which of the two set the name.
			this.m_AtlasName = this.m_MeshRenderer.sharedMaterial.name;
		}
		Mesh mesh = null;
		string key = this.m_AtlasName + this.m_SpriteName;
		if (AtlasSprite.mLoadedMeshes.TryGetValue(key, out mesh))
		{
			this.m_MeshFilter.sharedMesh = mesh;
		}
		else
		{
			XmlDocument doc = AtlasSprite.GetDoc(this.m_AtlasName);
			if (doc != null && doc.DocumentElement != null)
			{
				if (doc.DocumentElement.SelectSingleNode("Sprite[@Name='" + this.m_SpriteName + "']") != null)
				{
					string path = doc.DocumentElement.SelectSingleNode("Sprite[@Name='" + this.m_SpriteName + "']").Attributes["Mesh"].Value;
					// This turns the stored asset path into a Resources path. For example,
					// Assets\Resources\Atlases\Ships\Ship1.asset becomes Atlases/Ships/Ship1. The
					// path must contain a dot, or Substring throws.
					path = path.Substring(0, path.LastIndexOf("."));
					path = path.Replace("\\", "/");
					path = path.Replace("Assets/Resources/", string.Empty);
					mesh = Resources.Load(path) as Mesh;
					if (mesh != null)
					{
						this.m_MeshFilter.sharedMesh = mesh;
						// Only meshes that load are cached, so a failed load is retried and logged
						// on every call.
						AtlasSprite.mLoadedMeshes.Add(key, mesh);
					}
					else
					{
						UnityEngine.Debug.LogError("Failed to load mesh '" + path + "'");
					}
				}
				else
				{
					UnityEngine.Debug.LogError("Could not find m_SpriteName '" + this.m_SpriteName + "'");
				}
			}
			else
			{
				UnityEngine.Debug.LogError("Failed to load data for '" + this.m_AtlasName + "'");
			}
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public static XmlDocument GetAtlasDataFileForName(string atlasName)
	{
		XmlDocument xmlDocument = new XmlDocument();
		// A null resolver keeps the parser from fetching external DTDs or entities.
		xmlDocument.XmlResolver = null;
		string path = AtlasSprite.mAssetFolder + "/" + atlasName + "/" + atlasName + "_Data";
		path = path.Replace("\\", "/");
		// With the default folder and an atlas named Ships, this gives Atlases/Ships/Ships_Data.
		// Every occurrence of Resources/ is removed, including any inside the atlas name.
		path = path.Replace("Resources/", string.Empty);
		TextAsset textAsset = Resources.Load(path) as TextAsset;
		if (textAsset != null)
		{
			xmlDocument.LoadXml(textAsset.text);
		}
		else
		{
			UnityEngine.Debug.LogError("xmlFile '" + path + "' is null");
		}
		return xmlDocument;
	}

	public static Material GetAtlasMaterialForName(string atlasName)
	{
		string path = AtlasSprite.mAssetFolder + "/" + atlasName + "/" + atlasName;
		path = path.Replace("\\", "/");
		path = path.Replace("Resources/", string.Empty);
		// The result is null when no Material is at that path, and SetAtlas then keeps the current
		// material.
		return Resources.Load(path) as Material;
	}
}
