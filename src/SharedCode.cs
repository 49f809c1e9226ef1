using UnityEngine;

/// <summary>
/// Code shared across the game: maths for sprites and weapons, the game's options, and the
/// add-ins, preferences, version and checkpoint helpers.
/// </summary>
public static class SharedCode
{
	#region Maths and game options

	public static float DegreesToRadians(float degrees)
	{
		return degrees * Mathf.Deg2Rad;
	}

	public static float RadiansToDegrees(float radians)
	{
		return radians * Mathf.Rad2Deg;
	}

	/// <summary>
	/// A unit velocity on the play plane; an angle of 0 points along +x.
	/// </summary>
	public static Vector3 CalculateVelocity3DFromAngle(float radians)
	{
		return new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f);
	}

	/// <summary>
	/// The angle of a velocity on the play plane, in radians from +x.
	/// </summary>
	public static float CalculateAngleFromVelocity3D(Vector3 velocity)
	{
		return Mathf.Atan2(velocity.y, velocity.x);
	}

	/// <summary>
	/// Turns the object's z rotation toward the target at degreesPerSecond over this frame.
	/// </summary>
	public static void RotateZTowardsObject(Transform obj, Transform target, float degreesPerSecond)
	{
		RotateZTowardsObject(obj, target, degreesPerSecond, Time.deltaTime);
	}

	/// <summary>
	/// Turns the object's z rotation toward the target at degreesPerSecond over the given seconds;
	/// 360 over 1 faces it at once.
	/// </summary>
	public static void RotateZTowardsObject(Transform obj, Transform target, float degreesPerSecond, float seconds)
	{
		Vector3 euler = obj.eulerAngles;
		float toTarget = RadiansToDegrees(CalculateAngleFromVelocity3D(target.position - obj.position));
		euler.z = Mathf.MoveTowardsAngle(euler.z, toTarget, degreesPerSecond * seconds);
		obj.eulerAngles = euler;
	}

	/// <summary>
	/// The player's sound options.
	/// </summary>
	public static class GameOptions
	{
		public static bool mSoundOn = true;
		public static float SoundVolume = 1f;
	}

	#endregion

	#region Add-ins, preferences, XML, version and checkpoints

	/// <summary>
	/// The state of a game in progress, taken when it is created.
	/// </summary>
	public class CheckPoint
	{
	}

	#endregion
}
