using UnityEngine;

/// <summary>
/// The boss of a boss battle; MissionSpawnManager creates it from its prefab.
/// </summary>
public class BossManager : MonoBehaviour
{
}
