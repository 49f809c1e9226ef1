/// <summary>
/// How a mission plays: a sequence of triggers, a henchmen battle of shuffled triggers between
/// checkpoints, or a boss battle.
/// </summary>
public enum MissionType
{
    Sequence,
    HenchmenBattle,
    BossBattle
}
