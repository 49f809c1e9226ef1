/*
 * Holds game-wide static settings and helpers: screen scaling for IMGUI, version text, a stored
 * install ID and frame-rate sampling. Awake registers the instance and creates the web interface
 * and screen fade from their prefabs if none exist. Start computes the screen scale and
 * repositions the projectile managers. Update measures frames per second about once a second and
 * stores up to 100 samples for the average, low and high readings. Quitting during play writes a
 * checkpoint backup, and regaining focus deletes any backup.
 */
using System;
using UnityEngine;

public class AppGlobal : MonoBehaviour
{
	public static AppGlobal mSelf;

	public static Vector2 mCenterScreen;

	public static Vector2 mScale;

	private static bool mScaleSet = false;

	public static bool mTrialMode = false;

	public static string mVersion = "3.0.4";

	public static string mMaxVersion = string.Empty;

	public static string mAmazonUserID = string.Empty;

	/// <summary>
	/// Assigning a Vector3 to a Vector2 keeps only x and y.
	/// </summary>
	public static Vector2 mDevelopmentScreenSize = new Vector3(998f, 561f);

	/// <summary>
	/// This is the current screen size over the development size, computed once at static
	/// initialization. For example, a 1996x1122 screen gives (2, 2, 1).
	/// </summary>
	public static Vector3 mGUIOffsetScale = new Vector3(Screen.width / AppGlobal.mDevelopmentScreenSize.x, Screen.height / AppGlobal.mDevelopmentScreenSize.y, 1f);

	public static bool mIsHDVersion = false;

	public static bool mIsPaidVersion = false;

	public static AddInsOverlay.BillingMethod mBillingMethod = AddInsOverlay.BillingMethod.Android;

	private static Matrix4x4 mDefaultMatrix;

	public WebInterface m_WebInterfacePrefab;

	public ScreenFade m_ScreenFadePrefab;

	private float m_Fps;

	private int m_FrameCount;

	private float m_UpdateInterval = 1f;

	private float m_LastUpdate;

	private static int mInstallID = 0;

	private const string ppInstallID = "Install";

	public static void GUIMatrix_AdjustToScreen()
	{
		// Each call overwrites the saved matrix, so nested calls restore only the matrix saved by
		// the last one.
		AppGlobal.mDefaultMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, AppGlobal.mGUIOffsetScale);
	}

	public static void GUIMatrix_RestoreDefault()
	{
		GUI.matrix = AppGlobal.mDefaultMatrix;
	}

	public static bool IsVersionOutDated
	{
		get
		{
			// A positive SharedCode.CompareVersion result marks the running version as out of
			// date, which adds the update notice to VersionMessage.
			return SharedCode.CompareVersion(AppGlobal.mMaxVersion, AppGlobal.mVersion) > 0;
		}
	}

	public static string VersionMessage
	{
		get
		{
			if (AppGlobal.IsVersionOutDated)
			{
				return "ver " + AppGlobal.mVersion + "\nThere is a newer version of this game\n \"version " + AppGlobal.mMaxVersion + "\" available for download!";
			}
			return "ver " + AppGlobal.mVersion;
		}
	}

	private void Awake()
	{
		AppGlobal.mSelf = this;
		this.m_TimeSceneStarted = Time.time;
		if (WebInterface.mSelf == null && this.m_WebInterfacePrefab != null)
		{
			UnityEngine.Object.Instantiate<WebInterface>(this.m_WebInterfacePrefab);
		}
		if (ScreenFade.mSelf == null && this.m_ScreenFadePrefab != null)
		{
			UnityEngine.Object.Instantiate<ScreenFade>(this.m_ScreenFadePrefab);
		}
	}

	public static void InitInstallID()
	{
		if (AppGlobal.InstallID <= 0)
		{
			WebInterface.mSelf.StartCreateInstallID();
		}
	}

	public static int InstallID
	{
		get
		{
			// Zero or less counts as unset, so the getter reads PlayerPrefs again until it caches
			// a positive ID.
			if (AppGlobal.mInstallID <= 0)
			{
				AppGlobal.mInstallID = PlayerPrefs.GetInt(ppInstallID, 0);
			}
			return AppGlobal.mInstallID;
		}
		set
		{
			AppGlobal.mInstallID = value;
			// Values of zero or less are kept in memory but never saved.
			if (AppGlobal.mInstallID > 0)
			{
				PlayerPrefs.SetInt(ppInstallID, AppGlobal.mInstallID);
			}
		}
	}

	private void Start()
	{
		AppGlobal.InitScale();
	}

	private void Update()
	{
		this.m_FrameCount++;
		float time = Time.time;
		// The rate is frames since the last reading over the elapsed time. For example, 58 frames
		// over 1.02 seconds gives about 56.9.
		if (time > this.m_LastUpdate + this.m_UpdateInterval)
		{
			this.m_Fps = this.m_FrameCount / (time - this.m_LastUpdate);
			this.m_FrameCount = 0;
			this.m_LastUpdate = time;
		}
		// One sample is stored each second. The first comes after time 11, because
		// m_LastFPSValueRecorded starts at 10, and sampling stops when all 100 slots are full.
		if (this.m_FPSValueIndex < this.m_FpsValues.Length && this.m_LastFPSValueRecorded + this.m_FPSValueRecordInterval < time)
		{
			this.m_FpsValues[this.m_FPSValueIndex] = this.m_Fps;
			this.m_FPSValueIndex++;
			this.m_LastFPSValueRecorded = time;
		}
	}

	public float TimeInScene
	{
		get
		{
			return Time.time - this.m_TimeSceneStarted;
		}
	}

	public float AverageFPS
	{
		get
		{
			float sum = 0f;
			int count;
			// Only filled slots are averaged. With none filled, the result is 0.
			for (count = 0; count < this.m_FpsValues.Length && count < this.m_FPSValueIndex; count++)
			{
				sum += this.m_FpsValues[count];
			}
			if (count > 0)
			{
				return sum / count;
			}
			return 0f;
		}
	}

	public float LowFPS
	{
		get
		{
			float low = 0f;
			for (int i = 0; i < this.m_FpsValues.Length && i < this.m_FPSValueIndex; i++)
			{
				// Zero stands for no value yet, so the first sample always becomes the low.
				if (low == 0f || this.m_FpsValues[i] < low)
				{
					low = this.m_FpsValues[i];
				}
			}
			return low;
		}
	}

	public float HighFPS
	{
		get
		{
			float high = 0f;
			for (int i = 0; i < this.m_FpsValues.Length && i < this.m_FPSValueIndex; i++)
			{
				if (this.m_FpsValues[i] > high)
				{
					high = this.m_FpsValues[i];
				}
			}
			return high;
		}
	}

	private float[] m_FpsValues = new float[100];

	private float m_LastFPSValueRecorded = 10f;

	private float m_FPSValueRecordInterval = 1f;

	private int m_FPSValueIndex;

	private float m_TimeSceneStarted;

	private static void InitScale()
	{
		// Integer division rounds the center down on odd screen sizes.
		AppGlobal.mCenterScreen = new Vector2(Screen.width / 2, Screen.height / 2);
		// The scale is measured against an 800x480 layout, not the 998x561 size used by
		// mGUIOffsetScale. For example, 1600x960 gives (2, 2).
		AppGlobal.mScale = new Vector2(Screen.width / 800f, Screen.height / 480f);
		AppGlobal.mScaleSet = true;
		ProjectileManager.AdjustAllManagersOutsideScreen();
	}

	private void OnApplicationQuit()
	{
		// A checkpoint backup is written only if the level is in the Playing state.
		if (LevelManager.mSelf != null && LevelManager.mSelf.m_GameState == LevelManager.GameState.Playing)
		{
			SharedCode.CheckPoint checkPoint = LevelManager.mSelf.CreateCheckpoint();
			checkPoint.CreateBackup();
		}
	}

	private void OnApplicationFocus(bool focus)
	{
		if (focus && SharedCode.CheckPoint.BackupExists)
		{
			SharedCode.CheckPoint.DeleteBackup();
		}
	}

	public static void AdjustGUI()
	{
		// This lets AdjustGUI work even when it is called before Start has run InitScale.
		if (!AppGlobal.mScaleSet)
		{
			AppGlobal.InitScale();
		}
		GUIUtility.ScaleAroundPivot(AppGlobal.mScale, AppGlobal.mCenterScreen);
	}
}
