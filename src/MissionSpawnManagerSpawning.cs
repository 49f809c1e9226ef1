using UnityEngine;

public partial class MissionSpawnManager : MonoBehaviour
{
    // The difficulty that enemy speed, weapon delays and homing turn speed scale by.
    public static float DifficultyMultiplier = 1f;
}
