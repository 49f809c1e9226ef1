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
	/// The store's bookkeeping: the event log uploaded when the store closes, the purchase
	/// attempts, and the add-ins owned, which only AddInsWindowItem.HandlePurchase adds to.
	/// </summary>
	public static class AddIns
	{
		/// <summary>Each add-in's owned count is kept in preferences under this prefix and its name.</summary>
		public const string mPurchasedKeyPrefix = "AddIn_";
		public static bool ErrorsOccurred;
		private static System.Text.StringBuilder mEventLog = new System.Text.StringBuilder();
		private static System.Collections.Generic.Dictionary<AddInsWindow.AddInType, int> mCancellations = new System.Collections.Generic.Dictionary<AddInsWindow.AddInType, int>();

		public static void LogEvent(string eventName, string details)
		{
			mEventLog.Append(Time.realtimeSinceStartup.ToString("0.00")).Append(' ').Append(eventName).Append(": ").Append(details).Append('\n');
		}

		/// <summary>
		/// Hands over the log kept since the last call, headed by whether errors occurred, and
		/// starts a new one; empty when nothing was logged.
		/// </summary>
		public static string GetEventLog()
		{
			if (mEventLog.Length == 0)
				return string.Empty;
			string log = "ErrorsOccurred: " + ErrorsOccurred + "\n" + mEventLog;
			mEventLog.Length = 0;
			ErrorsOccurred = false;
			return log;
		}

		public static void ClearAttempts()
		{
			mCancellations.Clear();
		}

		/// <summary>Logs a cancelled purchase with how many times this type was attempted since the attempts were cleared.</summary>
		public static void LogPurchaseCancellation(AddInsWindow.AddInType type)
		{
			int attempts;
			mCancellations.TryGetValue(type, out attempts);
			mCancellations[type] = ++attempts;
			LogEvent("Purchase cancelled", type + " attempts: " + attempts);
		}

		public static int GetPurchasedAddins(AddInsWindow.AddInType type)
		{
			return PlayerPrefs.GetInt(mPurchasedKeyPrefix + AddInsWindowItem.GetTypeName(type), 0);
		}

		/// <summary>Nothing is owned any more (the editor's Clear button).</summary>
		public static void ResetAllValues()
		{
			foreach (AddInsWindow.AddInType type in System.Enum.GetValues(typeof(AddInsWindow.AddInType)))
				PlayerPrefs.DeleteKey(mPurchasedKeyPrefix + AddInsWindowItem.GetTypeName(type));
		}
	}

	public static string Prefs_ReadXml(string key, string defaultXml)
	{
		return Prefs_ReadXml(key, defaultXml, true);
	}

	/// <summary>
	/// The XML kept under key, or defaultXml when there is none; writeDefault then keeps the
	/// default under key too.
	/// </summary>
	public static string Prefs_ReadXml(string key, string defaultXml, bool writeDefault)
	{
		if (PlayerPrefs.HasKey(key))
			return PlayerPrefs.GetString(key, defaultXml);
		if (writeDefault)
			Prefs_WriteString(key, defaultXml);
		return defaultXml;
	}

	public static void Prefs_WriteString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	/// <summary>
	/// The attribute's text, empty when it is missing. Text is escaped before it is set, so the
	/// escapes are undone here; &amp;amp; goes last, so text that held "&amp;lt;" comes back as it was.
	/// </summary>
	public static string GetAttributeValue(System.Xml.XmlNode node, string name)
	{
		System.Xml.XmlAttribute attribute = node.Attributes[name];
		if (attribute == null)
			return string.Empty;
		return attribute.Value.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
	}

	/// <summary>The attribute as a number; 0 when it is missing or not one.</summary>
	public static int GetAttributeValue_Int(System.Xml.XmlNode node, string name)
	{
		int value;
		int.TryParse(GetAttributeValue(node, name), out value);
		return value;
	}

	public static void SetAttributeValue(System.Xml.XmlNode node, string name, string value)
	{
		((System.Xml.XmlElement)node).SetAttribute(name, value);
	}

	/// <summary>Logs how many textures, materials and meshes are loaded, to follow what a cleanup frees.</summary>
	public static void LogLoadedResources()
	{
		Debug.Log("Loaded resources: textures " + Resources.FindObjectsOfTypeAll(typeof(Texture)).Length + ", materials " + Resources.FindObjectsOfTypeAll(typeof(Material)).Length + ", meshes " + Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length);
	}

	/// <summary>
	/// Compares dotted versions number by number, a missing or unreadable part counting as 0:
	/// positive when a is newer than b, negative when it is older, 0 when they are the same.
	/// </summary>
	public static int CompareVersion(string a, string b)
	{
		string[] partsA = a.Split('.'), partsB = b.Split('.');
		for (int i = 0; i < partsA.Length || i < partsB.Length; i++)
		{
			int x = 0, y = 0;
			if (i < partsA.Length)
				int.TryParse(partsA[i], out x);
			if (i < partsB.Length)
				int.TryParse(partsB[i], out y);
			if (x != y)
				return x.CompareTo(y);
		}
		return 0;
	}

	/// <summary>
	/// The state of a game in progress, taken when it is created. Its backup is kept in
	/// preferences when the player quits mid-game, and dropped once the app has focus again.
	/// </summary>
	public class CheckPoint
	{
		private const string ppBackup = "CheckPoint";
		public float m_Time;
		public int m_ShotsFired, m_Score, m_CurrentWeaponSet;
		public int[,] m_WeaponModifiers;

		public CheckPoint()
		{
			m_Time = LevelManager.mSceneInfo.m_Time;
			m_ShotsFired = LevelManager.mSceneInfo.m_ShotsFired;
			m_Score = LevelManager.mSceneInfo.m_Score;
			m_CurrentWeaponSet = LevelManager.mPlayerInfo.m_CurrentWeaponSet;
			m_WeaponModifiers = (int[,])LevelManager.mPlayerInfo.m_WeaponModifiers.Clone();
		}

		/// <summary>The weapon modifiers are kept row by row, one weapon set after another.</summary>
		public void CreateBackup()
		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
			System.Xml.XmlNode node = doc.AppendChild(doc.CreateElement("CheckPoint"));
			SetAttributeValue(node, "time", m_Time.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttributeValue(node, "shotsfired", m_ShotsFired.ToString());
			SetAttributeValue(node, "score", m_Score.ToString());
			SetAttributeValue(node, "weaponset", m_CurrentWeaponSet.ToString());
			SetAttributeValue(node, "weaponmodifiers", string.Join(",", System.Linq.Enumerable.Cast<int>(m_WeaponModifiers)));
			Prefs_WriteString(ppBackup, doc.OuterXml);
		}

		public static bool BackupExists
		{
			get { return PlayerPrefs.HasKey(ppBackup); }
		}

		public static void DeleteBackup()
		{
			PlayerPrefs.DeleteKey(ppBackup);
		}
	}

	#endregion
}
