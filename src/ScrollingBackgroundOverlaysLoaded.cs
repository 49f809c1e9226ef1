/*
 * Builds a mission-specific layered space backdrop from three sets of renderers: one opaque base
 * renderer, an array of rotating renderers, and one transparent renderer that stacks several
 * materials. Each Set*Layers method switches on MissionSpawnManager.mCurrentMission and fetches
 * materials through ResourcePathList.GetMaterial. A renderer either gets what was chosen or has
 * its GameObject deactivated when nothing was chosen. SetAllLayers runs once per instance, from
 * Awake in a built player and from Start in the editor. It gathers the star, nebula and
 * quality-dependent scatter materials into one list, assigns that list, then unloads unused assets
 * and logs what is still loaded.
 */
using UnityEngine;

public class ScrollingBackgroundOverlaysLoaded : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so with several instances the one that awakened last is held; nothing in this
    /// class clears it.
    /// </summary>
    public static ScrollingBackgroundOverlaysLoaded mSelf = null;
    
    /// <summary>
    /// Opaque base layer; receives the single material chosen by SetBGLayers, or is deactivated
    /// when that method ends with null.
    /// </summary>
    public MeshRenderer m_BackgroundRenderer;
    /// <summary>
    /// Receives the whole list built in SetAllLayers as its sharedMaterials array, in the order the
    /// list was filled: star layer, nebula entries, then scatters.
    /// </summary>
    public MeshRenderer m_TransparentBackgroundRenderer;
    /// <summary>
    /// Every element gets the same material from SetRotatingLayers, or every element's GameObject
    /// is deactivated; an empty array makes both loops do nothing.
    /// </summary>
    public MeshRenderer[] m_RotatingBackgroundRenderers;

    /// <summary>
    /// Start has the matching Application.isEditor test, so SetAllLayers runs exactly once: here in
    /// a player, there in the editor.
    /// </summary>
    void Awake()
    {
        mSelf = this;

        if (!Application.isEditor)
        {
            SetAllLayers();
        }

    }

    /// <summary>
    /// The base and rotating layers each go to their own renderer, but the star, nebula and scatter
    /// steps all append to one list. Their call order fixes the order of the final material array.
    /// </summary>
    void SetAllLayers()
    {
        SetBGLayers();
        SetRotatingLayers();

        // Shared accumulator; SetStarLayers and SetNebulaLayers append to it, and they never clear
        // it.
        var layersList = new System.Collections.Generic.List<Material>();

        // The star entry, if any, goes first and the nebula entries after it, so a reordering here
        // changes the material order on the transparent renderer.
        SetStarLayers(layersList);
        SetNebulaLayers(layersList);

        // grab the quality setting
        var qualityLevel = (QualityLevel)PlayerPrefs.GetInt( "QualityLevel", (int)QualityLevel.Simple );
        // qualityLevel above falls back to QualityLevel.Simple when the key has never been saved.
        // The >= tests below compare the enum's underlying integers, so they depend on the
        // declared order of QualityLevel values.
        Material material = null;

        // Add star scatter layers in simple mode and up
        if(qualityLevel >= QualityLevel.Simple )
        {
            // Below Simple no scatters are added; at Simple two; at Fantastic and above all four,
            // since the inner test sits inside this one. For example, Mission2 at Fantastic yields
            // one star-step entry, no nebula entries and four scatters, so five materials.
            material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Stars_BaseStarsThinnedx1_mat);
            layersList.Add(material);

            material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Stars_BaseStarsThinnedx2_mat);
            layersList.Add(material);
            
            // Add another two star scatters in fantastic mode
            if(qualityLevel >= QualityLevel.Fantastic )
            {
                // Reached only when the outer Simple test already passed, so Fantastic adds the x3
                // and x4 scatters on top of x1 and x2.
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Stars_BaseStarsThinnedx3_mat);
                layersList.Add(material);

                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Stars_BaseStarsThinnedx4_mat);
                layersList.Add(material);
            }

        }
        
        // if there exist materials, make sure the renderer is enabled
        material = null;
        // The list is empty only when the mission added no star or nebula entries and quality is
        // below Simple. In that case the transparent renderer's object is turned off instead of
        // being given an empty array.
        if( layersList.Count > 0 )
        {
            // Replaces the renderer's whole material array with a copy of the list;
            // sharedMaterials assigns the assets themselves, not per-renderer instances.
            m_TransparentBackgroundRenderer.sharedMaterials = layersList.ToArray();
        }
        else
        {
            m_TransparentBackgroundRenderer.gameObject.SetActive( false );
        }

        // Called after every renderer has its final materials, so materials that no renderer
        // references any more can be released. The returned AsyncOperation is not awaited, so the
        // log below may run before unloading finishes.
        Resources.UnloadUnusedAssets();
        SharedCode.LogLoadedResources();
            
     }

    /// <summary>
    /// Picks exactly one opaque base material. Mission1 is the only case that leaves it null and so
    /// deactivates the base renderer. Mission2, and any mission value without a case of its own,
    /// falls to the default Opaque_BaseStars material.
    /// </summary>
    public void SetBGLayers()
    {

        Material material = null;
        
        switch (MissionSpawnManager.mCurrentMission)
        {
            // An explicit case that keeps material null; without it Mission1 would reach the
            // default and get the base-stars material.
            case MissionMap.Missions.Mission1:
                break;
            case MissionMap.Missions.Mission3:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission3_BlueStarfield_mat);
                break;
            case MissionMap.Missions.Mission4:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission4_BlueAndGreenStarField_mat);
                break;
            case MissionMap.Missions.Mission5:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission5_BrightYellowStarfield_mat);
                break;
            case MissionMap.Missions.Mission6:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission6_StarsAndPlanet_mat);
                break;
            // Missions 7 through 11 share one asset, and so do 12 and 13 below; Mission33 further
            // down reuses the Mission26 asset.
            case MissionMap.Missions.Mission7:
            case MissionMap.Missions.Mission8:
            case MissionMap.Missions.Mission9:
            case MissionMap.Missions.Mission10:
            case MissionMap.Missions.Mission11:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission7_YellowStars_mat);
                break;
            case MissionMap.Missions.Mission12:
            case MissionMap.Missions.Mission13:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission13_OrangeStars_mat);
                break;
            case MissionMap.Missions.Mission14:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission14_OrangeStars_mat);
                break;
            case MissionMap.Missions.Mission15:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission15_WhiteStars_mat);
                break;
            case MissionMap.Missions.Mission16:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission16_BrightGreenStarfield_mat);
                break;
            case MissionMap.Missions.Mission17:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission17_GreenStars_mat);
                break;
            case MissionMap.Missions.Mission18:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission18_ThickStars_mat);
                break;
            case MissionMap.Missions.Mission19:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission19_ThickStarsDistant_mat);
                break;
            case MissionMap.Missions.Mission20:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission20_ThinStars_mat);
                break;
            case MissionMap.Missions.Mission21:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission21_ThinStars_mat);
                break;
            case MissionMap.Missions.Mission23:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission23_ThinStars_mat);
                break;
            case MissionMap.Missions.Mission24:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission24_Bluestars_mat);
                break;
            case MissionMap.Missions.Mission25:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission25_BluePurpleStarsGradient_mat);
                break;
            case MissionMap.Missions.Mission26:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission26_ThinStars_mat);
                break;
            case MissionMap.Missions.Mission27:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission27_BrightStars_mat);
                break;
            case MissionMap.Missions.Mission28:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission28_BrightPurpleStars_mat);
                break;
            case MissionMap.Missions.Mission29:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission29_PurpleStars_mat);
                break;
            case MissionMap.Missions.Mission30:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission30_DarkBlueIndoor_mat);
                break;
            case MissionMap.Missions.Mission31:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission31_FusciaGalaxy_mat);
                break;
            case MissionMap.Missions.Mission32:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission32_PartialFusciaGalaxy_mat);
                break;
            case MissionMap.Missions.Mission33:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission26_ThinStars_mat);
                break;
            case MissionMap.Missions.Mission34:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission34_ThinStars_mat);
                break;
            case MissionMap.Missions.Mission35:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission35_ThinStars_mat);
                break;
            case MissionMap.Missions.Mission36:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission36_ThinStars_mat);
                break;
            case MissionMap.Missions.Mission37:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission37_ThinStars_mat);
                break;
            case MissionMap.Missions.Mission38:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission38_Stars_mat);
                break;
            case MissionMap.Missions.Mission39:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission39_Stars_mat);
                break;
            case MissionMap.Missions.Mission40:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission40_stars_mat);
                break;
            case MissionMap.Missions.Mission41:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission41_Stars_mat);
                break;
            case MissionMap.Missions.Mission42:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission42_Stars_mat);
                break;
            case MissionMap.Missions.Mission43:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission43_Stars_mat);
                break;
            case MissionMap.Missions.Mission44:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission44_Stars_mat);
                break;
            case MissionMap.Missions.Mission45:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission45_Stars_mat);
                break;
            case MissionMap.Missions.Mission46:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission46_Stars_mat);
                break;
            case MissionMap.Missions.Mission47:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission47_Stars_mat);
                break;
            case MissionMap.Missions.Mission48:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_Mission48_Stars_mat);
                break;
                    
            // Covers every mission value not listed above, including Mission2.
            default:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Opaque_BaseStars_mat);
                break;
        }

        // A null here, from Mission1 or from a lookup that yields null, deactivates the renderer.
        // Nothing in this class reactivates it.
        if (material != null)
        {
            m_BackgroundRenderer.sharedMaterial = material;
        }
        else
        {
            m_BackgroundRenderer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Appends at most one material to the caller's list. Missions without a case, and Mission1
    /// through its explicit empty case, add nothing. The chosen asset can be a nebula, asteroid,
    /// star or mass material, whatever the method's name says.
    /// </summary>
    public void SetStarLayers( System.Collections.Generic.List<Material> materials )
    {

        Material material = null;
        
        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission1:
                break;
            case MissionMap.Missions.Mission2:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission2_LightAndDarkBlueNebula_mat);
                break;
            case MissionMap.Missions.Mission3:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission3_Asteroidfield_mat);
                break;
            case MissionMap.Missions.Mission9:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission9_GradientYellowAndRedNebula_mat);
                break;
            case MissionMap.Missions.Mission11:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Masses_Mission11_LargeYellowStar_mat);
                break;
            case MissionMap.Missions.Mission15:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission15_OrangeAndGreenGradientNebula_mat);
                break;
            case MissionMap.Missions.Mission20:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Masses_Mission20_LargeYellowStar_mat);
                break;
            case MissionMap.Missions.Mission21:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission21_OrangeNebulaGradient_mat);
                break;
            case MissionMap.Missions.Mission27:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission27_VerticalPurpleNebula_mat);
                break;
            case MissionMap.Missions.Mission29:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission29_FluffyPurpleNebula_mat);
                break;
            case MissionMap.Missions.Mission32:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Masses_Mission32_LargeWhiteStar_mat);
                break;
            case MissionMap.Missions.Mission40:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Masses_Mission40_YellowStar_mat);
                break;
        }

        // The null check keeps this method from putting null entries into the shared list.
        if (material != null)
        {
            materials.Add( material );
        }
    }

    /// <summary>
    /// Appends zero to three materials. In cases that call materials.Add directly, those entries go
    /// in first, and material is appended last after the null check. For example, Mission35 adds
    /// its nebula, then its asteroid field, then the scattered asteroids. Together with two
    /// scatters at Simple, that gives the transparent renderer five materials.
    /// </summary>
    public void SetNebulaLayers( System.Collections.Generic.List<Material> materials )
    {

        Material material = null;
        
        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission1:
            case MissionMap.Missions.Mission2:
                break;
            case MissionMap.Missions.Mission3:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_ScatteredAsteroids_mat);
                break;
            case MissionMap.Missions.Mission7:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission7_GradientYellowAndOrangeNebula_mat);
                break;
            case MissionMap.Missions.Mission8:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission8_GradientYellowAndOrangeNebula_mat);
                break;
            case MissionMap.Missions.Mission9:
                // The direct Add here and in the cases like it skips the null check that material
                // gets at the end of the method.
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission9_AsteroidField_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_ScatteredAsteroids_mat);
                break;
            case MissionMap.Missions.Mission10:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission10_GradientYellowAndGreenNebula_mat);
                break;
            // Several cases borrow another mission's asset: Mission12 uses Mission23's gradient,
            // Mission13 Mission7's nebula, Mission27 Mission9's asteroid field and Mission33
            // Mission39's.
            case MissionMap.Missions.Mission12:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission23_YellowOrangeGradient_mat);
                break;
            case MissionMap.Missions.Mission13:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission7_GradientYellowAndOrangeNebula_mat);
                break;
            case MissionMap.Missions.Mission14:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission14_OrangeAndRedGradient_mat);
                break;
            case MissionMap.Missions.Mission15:
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission15_AsteroidField_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_ScatteredAsteroids_mat);
                break;
            case MissionMap.Missions.Mission18:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission18_YellowNebula_mat);
                break;
            case MissionMap.Missions.Mission19:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission19_YellowOrangeGradientNebula_mat);
                break;
            case MissionMap.Missions.Mission21:
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission21_AsteroidField_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_ScatteredAsteroids_mat);
                break;
            case MissionMap.Missions.Mission23:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission23_YellowOrangeGradient_mat);
                break;
            case MissionMap.Missions.Mission24:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission24_BlueAndPurpleNebula_mat);
                break;
            case MissionMap.Missions.Mission25:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission25_PurpleAndWhiteNebulaGradient_mat);
                break;
            case MissionMap.Missions.Mission26:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission26_GlossyBlueNebula_mat);
                break;
            case MissionMap.Missions.Mission27:
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission9_AsteroidField_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_ScatteredAsteroids_mat);
                break;
            case MissionMap.Missions.Mission28:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission28_FluffyPurpleNebula_mat);
                break;
            // Missions 31 and 32 share the stringy nebula.
            case MissionMap.Missions.Mission31:
            case MissionMap.Missions.Mission32:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission31_StringyNebula_mat);
                break;
            case MissionMap.Missions.Mission33:
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission39_AsteroidField_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_ScatteredAsteroids_mat);
                break;
            case MissionMap.Missions.Mission34:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission34_LightBlueNebula_mat);
                break;
            case MissionMap.Missions.Mission35:
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission35_LightBlueNebula_mat));
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission35_AsteroidField_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_ScatteredAsteroids_mat);
                break;
            case MissionMap.Missions.Mission36:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission36_YellowNebula_mat);
                break;
            case MissionMap.Missions.Mission37:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission37_YellowNebula_mat);
                break;
            case MissionMap.Missions.Mission38:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission38_BlueNebula_mat);
                break;
            case MissionMap.Missions.Mission39:
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission39_WhiteAndBlueNebula_mat));
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission39_AsteroidField_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_ScatteredAsteroids_mat);
                break;
            case MissionMap.Missions.Mission40:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission40_YellowNebula_mat);
                break;
            case MissionMap.Missions.Mission41:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission41_YellowNebula_mat);
                break;
            case MissionMap.Missions.Mission42:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission42_YellowNebula_mat);
                break;
            case MissionMap.Missions.Mission43:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission43_YellowNebula_mat);
                break;
            case MissionMap.Missions.Mission45:
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission45_AsteroidField_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_ScatteredAsteroids_mat);
                break;
            case MissionMap.Missions.Mission46:
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission46_GrayAndTealNebula_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission46_AsteroidField_mat);
                break;
            // Mission47 reuses Mission42's nebula, and Mission48 reuses Mission47's asteroid
            // field.
            case MissionMap.Missions.Mission47:
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission42_YellowNebula_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission47_AsteroidField_mat);
                break;
            case MissionMap.Missions.Mission48:
                materials.Add(ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Nebulae_Mission48_YellowAndRedNebula_mat));
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission47_AsteroidField_mat);
                break;
            
        }

        if (material != null)
        {
            materials.Add( material );
        }
    }

    /// <summary>
    /// Only Mission2 and Mission17 choose a material; every other mission deactivates all rotating
    /// renderers. A null m_RotatingBackgroundRenderers array would throw in either loop.
    /// </summary>
    public void SetRotatingLayers()
    {
        
        Material material = null;
        
        switch (MissionSpawnManager.mCurrentMission)
        {
            case MissionMap.Missions.Mission2:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Additive_Masses_Mission2_SpiralUniverse_mat);
                break;
            case MissionMap.Missions.Mission17:
                material = ResourcePathList.GetMaterial(ResourcePathList.ResourceIndex.Transparent_Stars_Mission17_SpiralNebula_mat);
                break;
        }
        
        if (material != null)
        {
            // All rotating renderers share the one asset, since sharedMaterial does not create a
            // per-renderer copy.
            for (int i = 0; i < m_RotatingBackgroundRenderers.Length; ++i)
            {
                m_RotatingBackgroundRenderers[i].sharedMaterial = material;
            }
        }
        else
        {
            for (int i = 0; i < m_RotatingBackgroundRenderers.Length; ++i)
            {
                m_RotatingBackgroundRenderers[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Editor counterpart of the test in Awake; together they guarantee a single SetAllLayers call
    /// per instance.
    /// </summary>
    void Start()
    {
        if (Application.isEditor)
        {
            SetAllLayers();
        }
    }

    void Update()
    {

    }
}
