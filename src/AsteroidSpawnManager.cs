/*
 * Spawns asteroids in bursts through a ProjectileManager set to manual spawning. Start places the
 * spawner just past the right screen edge, schedules the first burst and disables the object if
 * the current mission is below m_MinimumMission. Each burst schedules a random number of
 * SpawnAsteroid calls spaced by random gaps, and each call launches one asteroid with a random
 * velocity.
 */
using UnityEngine;

public class AsteroidSpawnManager : MonoBehaviour
{
	private ProjectileManager m_Asteroids;

	public MinMax m_AsteroidsPerBurst;

	public MinMaxF m_BurstGap;

	public MinMaxF m_UnitGap;

	public MinMaxVector3 m_Velocity;

	private float m_NextBurst;

	public MissionMap.Missions m_MinimumMission;

	private Transform m_Transform;

	private void Awake()
	{
		this.m_Asteroids = base.GetComponent<ProjectileManager>();
		this.m_Asteroids.m_ManageSpawnType = ProjectileManager.ManageSpawnType.Manual;
		this.m_Transform = base.transform;
	}

	public void AdjustOutsideScreen()
	{
		Vector3 position = this.m_Transform.position;
		position.x = CameraHelper.mScreenBounds3D.m_Right + 0.1f;
		this.m_Transform.position = position;
	}

	private void Start()
	{
		this.AdjustOutsideScreen();
		this.m_NextBurst = LevelManager.mSceneInfo.m_Time + this.m_BurstGap.RandomF;
		if (this.m_MinimumMission > MissionSpawnManager.mCurrentMission)
		{
			base.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
		// A next-burst time of zero, as set by ResetAll, gets a fresh schedule instead of firing
		// at once.
		if (this.m_NextBurst <= 0f)
		{
			this.m_NextBurst = LevelManager.mSceneInfo.m_Time + this.m_BurstGap.RandomF;
		}
		else if (this.m_NextBurst <= LevelManager.mSceneInfo.m_Time)
		{
			int asteroidCount = this.m_AsteroidsPerBurst.RandomInt;
			float delay = 0f;
			for (int i = 0; i < asteroidCount; i++)
			{
				// The delays add up: gaps of 0.3 and 0.5 spawn three asteroids at 0, 0.3 and 0.8
				// seconds. Invoke runs on Unity time, while bursts follow LevelManager's scene
				// time.
				base.Invoke("SpawnAsteroid", delay);
				delay += this.m_UnitGap.RandomF;
			}
			this.m_NextBurst = LevelManager.mSceneInfo.m_Time + this.m_BurstGap.RandomF;
		}
	}

	private void SpawnAsteroid()
	{
		this.m_Asteroids.ForceSpawn(this.m_Velocity.RandomVector3, this.m_Asteroids.GetLaunchPosition(1f));
	}

	public void ResetAll()
	{
		this.m_NextBurst = 0f;
		base.CancelInvoke();
		this.m_Asteroids.ResetAll();
	}
}
