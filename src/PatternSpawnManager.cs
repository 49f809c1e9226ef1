using UnityEngine;

/// <summary>
/// A pattern mission's final sequence; EnvironmentList creates it from its prefab.
/// </summary>
public class PatternSpawnManager : MonoBehaviour
{
}
