using UnityEngine;

/// <summary>
/// The level being played: its state, the scene time that every timer reads, and the player's
/// weapon sets.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public enum GameState
    {
        Playing,
        GameOver
    }

    /// <summary>
    /// The columns of PlayerInfo.m_WeaponModifiers: shots per warhead and speed enhancer levels.
    /// </summary>
    public enum WeaponModifierTypes
    {
        CannonStandardNumberOfShots,
        CannonWaveBladeNumberOfShots,
        CannonPhotonNumberOfShots,
        MissileStandardNumberOfShots,
        MissilePlasmaNumberOfShots,
        CannonSpeedEnhancerLvl,
        WaveBladeSpeedEnhancerLvl,
        PhotonCannonSpeedEnhancerLvl,
        GunnerSpeedEnhancerLvl,
        MissileSpeedEnhancerLvl,
        PlasmaMissileSpeedEnhancerLvl
    }

    /// <summary>
    /// What the level keeps while it is played; a new level starts a new one.
    /// </summary>
    public class SceneInfo
    {
        /// <summary>
        /// Seconds played; it stands still while the game is paused.
        /// </summary>
        public float m_Time;
        public int m_ShotsFired;
        public int m_Score;
    }

    /// <summary>
    /// The player's weapon sets, kept from level to level.
    /// </summary>
    public class PlayerInfo
    {
        public int[,] m_WeaponModifiers = new int[WeaponSets, System.Enum.GetValues(typeof(WeaponModifierTypes)).Length];
        public int m_CurrentWeaponSet;
    }

    public const int WeaponSets = 3;

    public static LevelManager mSelf;
    public static SceneInfo mSceneInfo = new SceneInfo();
    public static PlayerInfo mPlayerInfo = new PlayerInfo();

    public GameState m_GameState;
    public bool m_IsPrototypeLevel;
    [HideInInspector]
    public bool m_MissionComplete;

    void Awake()
    {
        mSelf = this;
        mSceneInfo = new SceneInfo();
    }

    void Update()
    {
        if (!PauseButton.mGamePaused)
            mSceneInfo.m_Time += Time.deltaTime;
    }

    public bool IsMissionComplete
    {
        get
        {
            return m_MissionComplete;
        }
    }

    public SharedCode.CheckPoint CreateCheckpoint()
    {
        return new SharedCode.CheckPoint();
    }
}
