using UnityEngine;

/// <summary>
/// Code shared across the game: maths for sprites and weapons, the game's options, and the
/// add-ins, preferences, version and checkpoint helpers.
/// </summary>
public static class SharedCode
{
	#region Maths and game options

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
