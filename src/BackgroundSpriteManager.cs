using UnityEngine;

/// <summary>
/// A set of background sprites (asteroids, comets) behind the play plane; EnvironmentList creates
/// it from its prefab.
/// </summary>
public class BackgroundSpriteManager : MonoBehaviour
{
}
