/// <summary>
/// The kinds of enemy a spawn trigger launches; each has its own EnemyManager prefab.
/// </summary>
public enum EnemyType
{
    Fighter,
    WaypointCrateDropper
}
