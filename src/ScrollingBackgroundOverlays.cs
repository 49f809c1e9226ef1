/*
 * Picks background materials for the current mission, puts them on three groups of mesh renderers,
 * and then unloads the textures of materials that no renderer uses. SetAllLayers runs once: from
 * Awake in a build, or from Start in the editor. It fills the opaque background first, then the
 * rotating renderers, then collects star and nebula materials into one list for the transparent
 * renderer. Each Set method reads MissionSpawnManager.mCurrentMission and either assigns a
 * material or deactivates the renderer's GameObject. ClearUnusedMaterials must run after all
 * assignments, because it judges "used" by what the renderers now hold.
 */
using UnityEngine;

public class ScrollingBackgroundOverlays : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake to the most recently awakened instance; no other assignment is shown here.
	/// </summary>
	public static ScrollingBackgroundOverlays mSelf;
		
	public MeshRenderer m_BackgroundRenderer;
	public MeshRenderer m_TransparentBackgroundRenderer;
	/// <summary>
	/// All of these renderers get the same material, or all are deactivated together.
	/// </summary>
	public MeshRenderer[] m_RotatingBackgroundRenderers;
		
	//Black mesh behind galaxy
	public Material[] m_ScrollingOpaqueBGMaterials;

	//White mesh in front of galaxy
	public Material[] m_ScrollingStarMaterials;
	/// <summary>
	/// Also feeds the rotating renderers: SetRotatingLayers takes index 10 from this array.
	/// </summary>
	public Material[] m_ScrollingNebulaMaterials;

	/// <summary>
	/// mSelf is set here before any layer setup, in both the editor and a build. In a build, the
	/// layers are also set up here.
	/// </summary>
	void Awake()
	{
		mSelf = this;
		if (!Application.isEditor)
		{
			SetAllLayers();
		}

	}

	void SetAllLayers()
	{
		SetBGLayers();
		SetRotatingLayers();
		// This one list is shared by the star and nebula steps, so its order becomes the
		// transparent renderer's material slot order. For Mission15 it ends as star[5], nebula[8],
		// nebula[9].
		System.Collections.Generic.List<Material> materialList = new System.Collections.Generic.List<Material>();
		SetStarLayers(materialList);
		SetNebulaLayers(materialList);
		
		// The list is empty when neither step adds a material, as for Mission1. In that case the
		// transparent object is switched off instead of given an empty material array.
		if(materialList.Count > 0)
		{
			m_TransparentBackgroundRenderer.sharedMaterials = materialList.ToArray();
		}
		else
		{
			m_TransparentBackgroundRenderer.gameObject.SetActive(false);
		}
		// Called once before and once after the cleanup below, so its two outputs bracket the
		// unloading.
		SharedCode.LogLoadedResources();
		// These three calls must follow every assignment above; otherwise materials about to be
		// used would count as unused and lose their textures.
		ClearUnusedMaterials(ref m_ScrollingOpaqueBGMaterials);
		ClearUnusedMaterials(ref m_ScrollingStarMaterials);
		ClearUnusedMaterials(ref m_ScrollingNebulaMaterials);



		// Runs after the three arrays have been cleared, so the component fields no longer keep
		// those materials referenced. Unity performs this unload asynchronously, and the returned
		// operation is not waited on here.
		Resources.UnloadUnusedAssets();
		SharedCode.LogLoadedResources();
	}

	/// <summary>
	/// Treats a material as used if it equals one held by any renderer, or if both have the same
	/// non-null mainTexture. The texture test matters because reading renderer.materials gives the
	/// renderer its own material instances, which are not Equal to the asset in the array but share
	/// its texture. Renderers deactivated earlier are still searched.
	/// </summary>
	void ClearUnusedMaterials(ref Material[] materialList)
	{
		for(int i = 0; i < materialList.Length; ++i)
		{
			bool matchFound = false;
			// The search order is the background renderer, then the transparent renderer, then
			// each rotating renderer. It stops at the first match.
			foreach(Material usedMaterial in m_BackgroundRenderer.materials)
			{
				if(materialList[i].Equals(usedMaterial) || (materialList[i].mainTexture != null && usedMaterial.mainTexture != null && materialList[i].mainTexture.Equals(usedMaterial.mainTexture)))
				{
					matchFound = true;
					break;
				}
			}

			if(!matchFound)
			{
				foreach(Material usedMaterial in m_TransparentBackgroundRenderer.materials)
				{
					if(materialList[i].Equals(usedMaterial) || (materialList[i].mainTexture != null && usedMaterial.mainTexture != null && materialList[i].mainTexture.Equals(usedMaterial.mainTexture)))
					{
						matchFound = true;
						break;
					}
				}
			}

			if(!matchFound)
			{
				foreach(MeshRenderer meshRenderer in m_RotatingBackgroundRenderers)
				{
					// The outer foreach has no break, so this check skips the remaining renderers
					// once a match is found.
					if(!matchFound)
					{
						foreach(Material usedMaterial in meshRenderer.materials)
						{
							if(materialList[i].Equals(usedMaterial) || (materialList[i].mainTexture != null && usedMaterial.mainTexture != null && materialList[i].mainTexture.Equals(usedMaterial.mainTexture)))
							{
								matchFound = true;
								break;
							}
						}
					}
				}
			}
			
			if(!matchFound)
			{
				Texture texture = materialList[i].mainTexture;
				// An unmatched entry is nulled in place, and the array keeps its length.
				materialList[i] = null;
				// Can't call this on a material, only a texture / mesh.
				if(texture != null)
				{
					Resources.UnloadAsset(texture);
				}
			}
		}
		// Because the parameter is passed by ref, this sets the caller's field itself to null.
		// After SetAllLayers, all three material arrays are null, so the public Set methods need
		// them refilled before any further call.
		materialList = null;
	}



	/// <summary>
	/// Mission1 leaves the material null, so the background object is deactivated. Any mission
	/// without a case takes index 0. Mission7 to Mission11 share index 6, and Mission12 and
	/// Mission13 share index 7. From Mission23 on, each index is two less than the mission number,
	/// for example Mission23 → 16. Mission48 reads index 41, so the array needs at least 42
	/// entries.
	/// </summary>
	public void SetBGLayers()
	{
		Material materialToUse = null;
		switch(MissionSpawnManager.mCurrentMission)
		{
			default:
				materialToUse = m_ScrollingOpaqueBGMaterials[0];
				break;
			case MissionMap.Missions.Mission1:
				break;
			case MissionMap.Missions.Mission2:
				materialToUse = m_ScrollingOpaqueBGMaterials[1];
				break;
			case MissionMap.Missions.Mission3:
				materialToUse = m_ScrollingOpaqueBGMaterials[2];
				break;
			case MissionMap.Missions.Mission4:
				materialToUse = m_ScrollingOpaqueBGMaterials[3];
				break;
			case MissionMap.Missions.Mission5:
				materialToUse = m_ScrollingOpaqueBGMaterials[4];
				break;
			case MissionMap.Missions.Mission6:
				materialToUse = m_ScrollingOpaqueBGMaterials[5];
				break;
			case MissionMap.Missions.Mission7:
			case MissionMap.Missions.Mission8:
			case MissionMap.Missions.Mission9:
			case MissionMap.Missions.Mission10:
			case MissionMap.Missions.Mission11:
				materialToUse = m_ScrollingOpaqueBGMaterials[6];
				break;
			case MissionMap.Missions.Mission12:
			case MissionMap.Missions.Mission13:
				materialToUse = m_ScrollingOpaqueBGMaterials[7];
				break;
			case MissionMap.Missions.Mission14:
				materialToUse = m_ScrollingOpaqueBGMaterials[8];
				break;
			case MissionMap.Missions.Mission15:
				materialToUse = m_ScrollingOpaqueBGMaterials[9];
				break;
			case MissionMap.Missions.Mission16:
				materialToUse = m_ScrollingOpaqueBGMaterials[10];
				break;
			case MissionMap.Missions.Mission17:
				materialToUse = m_ScrollingOpaqueBGMaterials[11];
				break;
			case MissionMap.Missions.Mission18:
				materialToUse = m_ScrollingOpaqueBGMaterials[12];
				break;
			case MissionMap.Missions.Mission19:
				materialToUse = m_ScrollingOpaqueBGMaterials[13];
				break;
			case MissionMap.Missions.Mission20:
				materialToUse = m_ScrollingOpaqueBGMaterials[14];
				break;
			case MissionMap.Missions.Mission21:
				materialToUse = m_ScrollingOpaqueBGMaterials[15];
				break;
			case MissionMap.Missions.Mission23:
				materialToUse = m_ScrollingOpaqueBGMaterials[16];
				break;
			case MissionMap.Missions.Mission24:
				materialToUse = m_ScrollingOpaqueBGMaterials[17];
				break;
			case MissionMap.Missions.Mission25:
				materialToUse = m_ScrollingOpaqueBGMaterials[18];
				break;
			case MissionMap.Missions.Mission26:
				materialToUse = m_ScrollingOpaqueBGMaterials[19];
				break;
			case MissionMap.Missions.Mission27:
				materialToUse = m_ScrollingOpaqueBGMaterials[20];
				break;
			case MissionMap.Missions.Mission28:
				materialToUse = m_ScrollingOpaqueBGMaterials[21];
				break;
			case MissionMap.Missions.Mission29:
				materialToUse = m_ScrollingOpaqueBGMaterials[22];
				break;
			case MissionMap.Missions.Mission30:
				materialToUse = m_ScrollingOpaqueBGMaterials[23];
				break;
			case MissionMap.Missions.Mission31:
				materialToUse = m_ScrollingOpaqueBGMaterials[24];
				break;
			case MissionMap.Missions.Mission32:
				materialToUse = m_ScrollingOpaqueBGMaterials[25];
				break;
			case MissionMap.Missions.Mission33:
				materialToUse = m_ScrollingOpaqueBGMaterials[26];
				break;
			case MissionMap.Missions.Mission34:
				materialToUse = m_ScrollingOpaqueBGMaterials[27];
				break;
			case MissionMap.Missions.Mission35:
				materialToUse = m_ScrollingOpaqueBGMaterials[28];
				break;
			case MissionMap.Missions.Mission36:
				materialToUse = m_ScrollingOpaqueBGMaterials[29];
				break;
			case MissionMap.Missions.Mission37:
				materialToUse = m_ScrollingOpaqueBGMaterials[30];
				break;
			case MissionMap.Missions.Mission38:
				materialToUse = m_ScrollingOpaqueBGMaterials[31];
				break;
			case MissionMap.Missions.Mission39:
				materialToUse = m_ScrollingOpaqueBGMaterials[32];
				break;
			case MissionMap.Missions.Mission40:
				materialToUse = m_ScrollingOpaqueBGMaterials[33];
				break;
			case MissionMap.Missions.Mission41:
				materialToUse = m_ScrollingOpaqueBGMaterials[34];
				break;
			case MissionMap.Missions.Mission42:
				materialToUse = m_ScrollingOpaqueBGMaterials[35];
				break;
			case MissionMap.Missions.Mission43:
				materialToUse = m_ScrollingOpaqueBGMaterials[36];
				break;
			case MissionMap.Missions.Mission44:
				materialToUse = m_ScrollingOpaqueBGMaterials[37];
				break;
			case MissionMap.Missions.Mission45:
				materialToUse = m_ScrollingOpaqueBGMaterials[38];
				break;
			case MissionMap.Missions.Mission46:
				materialToUse = m_ScrollingOpaqueBGMaterials[39];
				break;
			case MissionMap.Missions.Mission47:
				materialToUse = m_ScrollingOpaqueBGMaterials[40];
				break;
			case MissionMap.Missions.Mission48:
				materialToUse = m_ScrollingOpaqueBGMaterials[41];
				break;
		}
		// Assigns the asset through sharedMaterial, so no per-renderer copy is made at this point.
		if(materialToUse != null)
		{
			m_BackgroundRenderer.sharedMaterial = materialToUse;
		}
		else
		{
			m_BackgroundRenderer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Adds at most one star material to the shared list. Indices do not follow mission order: for
	/// example, Mission3 → 3 and Mission11 → 1. Any mission without a case, and Mission1, adds
	/// nothing. Mission40 reads index 11, so the array needs at least 12 entries.
	/// </summary>
	public void SetStarLayers(System.Collections.Generic.List<Material> materials)
	{
		Material materialToUse = null;
		switch(MissionSpawnManager.mCurrentMission)
		{
			default:
			case MissionMap.Missions.Mission1:
				break;
			case MissionMap.Missions.Mission2:
				materialToUse = m_ScrollingStarMaterials[0];
				break;
			case MissionMap.Missions.Mission3:
				materialToUse = m_ScrollingStarMaterials[3];
				break;
			case MissionMap.Missions.Mission9:
				materialToUse = m_ScrollingStarMaterials[4];
				break;
			case MissionMap.Missions.Mission11:
				materialToUse = m_ScrollingStarMaterials[1];
				break;
			case MissionMap.Missions.Mission15:
				materialToUse = m_ScrollingStarMaterials[5];
				break;
			case MissionMap.Missions.Mission20:
				materialToUse = m_ScrollingStarMaterials[6];
				break;
			case MissionMap.Missions.Mission21:
				materialToUse = m_ScrollingStarMaterials[7];
				break;
			case MissionMap.Missions.Mission27:
				materialToUse = m_ScrollingStarMaterials[8];
				break;
			case MissionMap.Missions.Mission29:
				materialToUse = m_ScrollingStarMaterials[9];
				break;
			case MissionMap.Missions.Mission32:
				materialToUse = m_ScrollingStarMaterials[10];
				break;
			case MissionMap.Missions.Mission40:
				materialToUse = m_ScrollingStarMaterials[11];
				break;
	}
		// Only a non-null choice is appended, so missions with no star layer leave the list
		// unchanged.
		if(materialToUse != null)
		{
			materials.Add(materialToUse);
		}
	}

	/// <summary>
	/// Some missions push one or two extra layers straight into the list before the main one is
	/// appended at the end. For example, Mission35 yields [22], [23], [9], with index 9 scrolling
	/// at 0.09. Mission48 reads index 38, so the array needs at least 39 entries.
	/// </summary>
	public void SetNebulaLayers(System.Collections.Generic.List<Material> materials)
	{
		Material materialToUse = null;
		switch(MissionSpawnManager.mCurrentMission)
		{
			default:
			case MissionMap.Missions.Mission1:
				break;

			case MissionMap.Missions.Mission3:
				materialToUse = m_ScrollingNebulaMaterials[9];
				// SetFloat changes the material asset that the array refers to, so the speed
				// applies wherever that material is used. The cases that use index 9 set speeds
				// from 0.06 to 0.12.
				materialToUse.SetFloat("_offsetSpeedX", 0.06f);
				break;

			case MissionMap.Missions.Mission7:
				materialToUse = m_ScrollingNebulaMaterials[1];
				break;

			case MissionMap.Missions.Mission8:
				materialToUse = m_ScrollingNebulaMaterials[2];
				break;
			
			case MissionMap.Missions.Mission9:
				// Mission9 and Mission27 both add index 3 under index 9 at speed 0.06.
				materials.Add(m_ScrollingNebulaMaterials[3]);
				materialToUse = m_ScrollingNebulaMaterials[9];
				materialToUse.SetFloat("_offsetSpeedX", 0.06f);
				break;
			
			case MissionMap.Missions.Mission10:
				materialToUse = m_ScrollingNebulaMaterials[4];
				break;

			case MissionMap.Missions.Mission12:
				materialToUse = m_ScrollingNebulaMaterials[5];
				break;
			
			case MissionMap.Missions.Mission13:
				materialToUse = m_ScrollingNebulaMaterials[6];
				break;
			
			case MissionMap.Missions.Mission14:
				materialToUse = m_ScrollingNebulaMaterials[7];
				break;

			case MissionMap.Missions.Mission15:
				// Mission15 adds index 8 under index 9 at speed 0.06. Because the star step runs
				// first, star[5] sits in the slot before these two.
				materials.Add(m_ScrollingNebulaMaterials[8]);
				materialToUse = m_ScrollingNebulaMaterials[9];
				materialToUse.SetFloat("_offsetSpeedX", 0.06f);
				break;

			case MissionMap.Missions.Mission18:
				materialToUse = m_ScrollingNebulaMaterials[11];
				break;
			
			case MissionMap.Missions.Mission19:
				materialToUse = m_ScrollingNebulaMaterials[12];
				break;

			case MissionMap.Missions.Mission21:
				// Mission21 adds index 13 under index 9 at speed 0.06.
				materials.Add(m_ScrollingNebulaMaterials[13]);
				materialToUse = m_ScrollingNebulaMaterials[9];
				materialToUse.SetFloat("_offsetSpeedX", 0.06f);
				break;

			case MissionMap.Missions.Mission23:
				materialToUse = m_ScrollingNebulaMaterials[14];
				break;
			
			case MissionMap.Missions.Mission24:
				materialToUse = m_ScrollingNebulaMaterials[15];
				break;
			
			case MissionMap.Missions.Mission25:
				materialToUse = m_ScrollingNebulaMaterials[16];
				break;
			
			case MissionMap.Missions.Mission26:
				materialToUse = m_ScrollingNebulaMaterials[17];
				break;

			case MissionMap.Missions.Mission27:
				materials.Add(m_ScrollingNebulaMaterials[3]);
				materialToUse = m_ScrollingNebulaMaterials[9];
				materialToUse.SetFloat("_offsetSpeedX", 0.06f);
				break;
			
			case MissionMap.Missions.Mission28:
				materialToUse = m_ScrollingNebulaMaterials[19];
				break;

			case MissionMap.Missions.Mission31:
			// Mission31 and Mission32 fall through to share index 20.
			case MissionMap.Missions.Mission32:
				materialToUse = m_ScrollingNebulaMaterials[20];
				break;

			case MissionMap.Missions.Mission33:
				// Index 28 is also the second extra layer for Mission39.
				materials.Add(m_ScrollingNebulaMaterials[28]);
				materialToUse = m_ScrollingNebulaMaterials[9];
				materialToUse.SetFloat("_offsetSpeedX", 0.07f);
				break;
			case MissionMap.Missions.Mission34:
				materialToUse = m_ScrollingNebulaMaterials[21];
				break;

			case MissionMap.Missions.Mission35:
				// Mission35 is one of the two cases that add two extra layers. The other is
				// Mission39, which adds 27 and 28 and scrolls index 9 at 0.12.
				materials.Add(m_ScrollingNebulaMaterials[22]);
				materials.Add(m_ScrollingNebulaMaterials[23]);
				materialToUse = m_ScrollingNebulaMaterials[9];
				materialToUse.SetFloat("_offsetSpeedX", 0.09f);
				break;

			case MissionMap.Missions.Mission36:
				materialToUse = m_ScrollingNebulaMaterials[24];
				break;
			case MissionMap.Missions.Mission37:
				materialToUse = m_ScrollingNebulaMaterials[25];
				break;
			case MissionMap.Missions.Mission38:
				materialToUse = m_ScrollingNebulaMaterials[26];
				break;

			case MissionMap.Missions.Mission39:
				materials.Add(m_ScrollingNebulaMaterials[27]);
				materials.Add(m_ScrollingNebulaMaterials[28]);
				materialToUse = m_ScrollingNebulaMaterials[9];
				materialToUse.SetFloat("_offsetSpeedX", 0.12f);
				break;
			case MissionMap.Missions.Mission40:
				materialToUse = m_ScrollingNebulaMaterials[29];
				break;
			case MissionMap.Missions.Mission41:
				materialToUse = m_ScrollingNebulaMaterials[30];
				break;
			case MissionMap.Missions.Mission42:
				materialToUse = m_ScrollingNebulaMaterials[31];
				break;
			case MissionMap.Missions.Mission43:
				materialToUse = m_ScrollingNebulaMaterials[32];
				break;

			case MissionMap.Missions.Mission45:
				// Mission45 puts index 33 under index 9 scrolling at 0.12.
				materials.Add(m_ScrollingNebulaMaterials[33]);
				materialToUse = m_ScrollingNebulaMaterials[9];
				materialToUse.SetFloat("_offsetSpeedX", 0.12f);
				break;

			case MissionMap.Missions.Mission46:
				materials.Add(m_ScrollingNebulaMaterials[34]);
				materialToUse = m_ScrollingNebulaMaterials[35];
				break;
			case MissionMap.Missions.Mission47:
				// Index 31 is also the only nebula layer for Mission42.
				materials.Add(m_ScrollingNebulaMaterials[31]);
				materialToUse = m_ScrollingNebulaMaterials[36];
				break;
			case MissionMap.Missions.Mission48:
				// Mission47 and Mission48 share main layer 36 and differ only in the extra layer:
				// 31 for Mission47, 38 for Mission48.
				materials.Add(m_ScrollingNebulaMaterials[38]);
				materialToUse = m_ScrollingNebulaMaterials[36];
				break;
		}
		if(materialToUse != null)
		{
			materials.Add(materialToUse);
		}
	}

	/// <summary>
	/// Only Mission17 gives the rotating renderers a material, nebula index 10. Every other mission
	/// deactivates all of them.
	/// </summary>
	public void SetRotatingLayers()
	{
		Material materialToUse = null;
		switch(MissionSpawnManager.mCurrentMission)
		{
			case MissionMap.Missions.Mission17:
				materialToUse = m_ScrollingNebulaMaterials[10];
				break;
			default:
				break;
		}
		if(materialToUse != null)
		{
			for(int i=0;i<m_RotatingBackgroundRenderers.Length;i++)
			{
				m_RotatingBackgroundRenderers[i].sharedMaterial = materialToUse;
			}
		}
		else
		{
			for(int i=0;i<m_RotatingBackgroundRenderers.Length;i++)
			{
				m_RotatingBackgroundRenderers[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// In the editor, layer setup happens here instead of in Awake. Until Start runs, the renderers
	/// still hold the materials set in the scene.
	/// </summary>
	void Start () {
		if(Application.isEditor)
		{
			SetAllLayers();
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
}
