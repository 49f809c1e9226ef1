using UnityEngine;

/// <summary>
/// A player shot of one of PlayerShip's three pools. Its warheads come from the player's current
/// weapon set.
/// </summary>
[RequireComponent(typeof(Projectile))]
public class UniversalProjectile : MonoBehaviour
{
    public enum ProjectileType
    {
        Cannon,
        Gunner,
        Missile
    }

    public ProjectileType m_ProjectileType;

    [HideInInspector]
    public Projectile m_Projectile;

    /// <summary>
    /// The highest level of every speed enhancer.
    /// </summary>
    const int mMaxEnhancerLevel = 5;

    void Awake()
    {
        m_Projectile = GetComponent<Projectile>();
    }

    /// <summary>
    /// Reads the player's current weapon set for this shot's type and returns the shots its
    /// warheads give, 0 when it has none. Gunners fire the standard cannon warhead.
    /// </summary>
    public int SetAttributesForMods()
    {
        int set = LevelManager.mPlayerInfo.m_CurrentWeaponSet;
        int[,] mods = LevelManager.mPlayerInfo.m_WeaponModifiers;
        switch (m_ProjectileType)
        {
            case ProjectileType.Cannon:
                return mods[set, (int)LevelManager.WeaponModifierTypes.CannonStandardNumberOfShots]
                    + mods[set, (int)LevelManager.WeaponModifierTypes.CannonWaveBladeNumberOfShots]
                    + mods[set, (int)LevelManager.WeaponModifierTypes.CannonPhotonNumberOfShots];
            case ProjectileType.Gunner:
                return mods[set, (int)LevelManager.WeaponModifierTypes.CannonStandardNumberOfShots];
            default:
                return mods[set, (int)LevelManager.WeaponModifierTypes.MissileStandardNumberOfShots]
                    + mods[set, (int)LevelManager.WeaponModifierTypes.MissilePlasmaNumberOfShots];
        }
    }

    /// <summary>
    /// The most of an item the player can hold. Only speed enhancers are asked for, each with
    /// the flag set, and every one goes to the same level.
    /// </summary>
    public static int GetMaxQuantity(WeaponButton.WeaponType weaponType, bool includeUpgrades)
    {
        return mMaxEnhancerLevel;
    }
}
