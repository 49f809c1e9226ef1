/// <summary>
/// What a spawn trigger does once its delay has passed: launch units of its enemy type (in a
/// column or from around the screen), launch ship groups, or wait until every enemy is dead.
/// </summary>
public enum TriggerType
{
    Units,
    UnitsAroundScreen,
    ShipGroup,
    waitForDeadEnemies
}
