using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene on the engine stand-in, and fails if the project's code
/// threw inside a message, which the engine only logs.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected SceneTest() { Host.Reset(); }

    public virtual void Dispose() { Assert.Empty(Host.Exceptions); }

    /// <summary>A scene object whose fields are set before its Awake, as the inspector would.</summary>
    protected static T Make<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.SetActive(false);
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>A prefab's component, kept out of the scene.</summary>
    protected static T MakePrefab<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
    {
        var go = parent == null ? Host.Prefab(name) : new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        return c;
    }
}

/// <summary>
/// A scene with a camera looking at the play plane (x -10.27..10.27, y -5.77..5.77) and a level
/// whose scene time runs, the game's speed and difficulty at their defaults.
/// </summary>
public abstract class PlayPlaneTest : SceneTest
{
    protected readonly LevelManager m_Level;

    protected PlayPlaneTest()
    {
        PauseButton.mGamePaused = false;
        MissionSpawnManager.DifficultyMultiplier = 1;
        SpriteBase.mMovementSpeedOffset = 1;
        Make<CameraHelper>("Camera", c => { c.gameObject.tag = "MainCamera"; c.transform.position = new Vector3(0, 0, -10); });
        m_Level = Make<LevelManager>("Level");
    }
}
