using UnityEngine;

/// <summary>
/// A weapon's button on the HUD. WeaponType names every warhead and speed enhancer.
/// </summary>
public class WeaponButton : MonoBehaviour
{
    public enum WeaponType
    {
        Warhead_Cannon_Standard,
        Warhead_Cannon_WaveBlade,
        Warhead_Cannon_Photon,
        Warhead_Missile_Standard,
        Warhead_Missile_Plasma,
        Enhancer_Cannon_Speed,
        Enhancer_WaveBlade_Speed,
        Enhancer_PhotonCannon_Speed,
        Enhancer_Gunner_Speed,
        Enhancer_Missile_Speed,
        Enhancer_PlasmaMissile_Speed,
        LastEnum
    }
}
