/// <summary>
/// One event of a mission: after its delay it launches units of an enemy type or ship groups, one
/// unit gap apart, or waits for dead enemies. A trigger marked as an end checkpoint closes its
/// block of a henchmen battle.
/// </summary>
public class SpawnTrigger
{
    public TriggerType m_TriggerType;
    public EnemyType m_EnemyType;
    public int m_UnitsToSpawn;
    public float m_UnitSpawnGap;
    public float m_SpawnDelay;
    public bool m_EndCheckpoint;

    /// <summary>
    /// The seconds its units take to launch, one gap apart.
    /// </summary>
    public float UnitExpectedDuration
    {
        get
        {
            return m_UnitsToSpawn * m_UnitSpawnGap;
        }
    }
}
