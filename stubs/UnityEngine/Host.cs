// Stand-in for the Unity engine's player loop (not Unity's code). The host (the example or a test)
// builds its scene from GameObjects in code, feeds input, and runs frames here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Seconds of Time.time each frame adds.</summary>
        public static float FrameStep = 1f / 60f;

        /// <summary>Exceptions the project's code threw; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Lines the GUI drew in the last frame.</summary>
        public static IReadOnlyList<string> GuiLines { get { return GUI.mLines; } }

        /// <summary>Drops the whole scene and starts time, input and preferences again.</summary>
        public static void Reset()
        {
            Scene.Clear();
            Physics.mContacts.Clear();
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            PlayerPrefs.DeleteAll();
            AudioSource.mPlayedAtPoint.Clear();
            Exceptions.Clear();
            Application.isEditor = false;
        }

        /// <summary>A GameObject kept out of the running scene, to be instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name) { m_IsPrefab = true };
        }

        /// <summary>One frame: input, Start, physics, Update, invokes and coroutines, particles, OnGUI, destroys.</summary>
        public static void Frame()
        {
            Time.Advance(FrameStep);
            Input.BeginFrame();
            Scene.CallStarts();
            Physics.Step(FrameStep);
            Scene.CallAll("Update");
            Scene.StepInvokes();
            Scene.StepCoroutines();
            ParticleEmitter.StepAll(FrameStep);
            GUI.Reset();
            Scene.CallAll("OnGUI");
            Scene.ProcessDestroys();
            Input.EndFrame();
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Frame(); }

        public static void MouseMove(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }
        public static void MouseDown(float x, float y) { MouseMove(x, y); Input.mPending.Add("down"); }
        public static void MouseUp(float x, float y) { MouseMove(x, y); Input.mPending.Add("up"); }
        public static void KeyDown(KeyCode key) { Input.mPending.Add(key); }
        public static void Type(string text) { Input.mPendingString += text; }

        /// <summary>The player leaves: OnApplicationQuit on every running behaviour.</summary>
        public static void Quit() { Scene.Broadcast("OnApplicationQuit", null); }
        public static void Focus(bool focus) { Scene.Broadcast("OnApplicationFocus", focus); }
    }

    public static class Time
    {
        internal static double mTime;
        public static float time { get { return (float)mTime; } }
        public static float deltaTime { get; private set; }
        public static float realtimeSinceStartup { get { return (float)mTime; } }
        public static int frameCount { get; private set; }
        internal static void Advance(float step) { mTime += step; deltaTime = step; frameCount++; }
        internal static void Reset() { mTime = 0; deltaTime = 0; frameCount = 0; }
    }

    public enum KeyCode { Alpha1, Alpha2, Alpha3, Alpha4, H, L, M }

    public static class Input
    {
        internal static readonly List<object> mPending = new List<object>();
        internal static string mPendingString = string.Empty;
        static readonly List<object> mThisFrame = new List<object>();

        public static Vector3 mousePosition { get; internal set; }
        public static string inputString { get; private set; } = string.Empty;
        public static bool GetMouseButtonDown(int button) { return button == 0 && mThisFrame.Contains("down"); }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mThisFrame.Contains("up"); }
        public static bool GetKeyDown(KeyCode key) { return mThisFrame.Contains(key); }

        internal static void BeginFrame()
        {
            mThisFrame.AddRange(mPending); mPending.Clear();
            inputString = mPendingString; mPendingString = string.Empty;
        }
        internal static void EndFrame() { mThisFrame.Clear(); inputString = string.Empty; }
        internal static void Reset() { EndFrame(); mPending.Clear(); mPendingString = string.Empty; mousePosition = Vector3.zero; }
    }

    public static class Screen
    {
        public static int width = 998;
        public static int height = 561;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Application
    {
        /// <summary>The host chooses.</summary>
        public static bool isEditor;
        public static bool isPlaying { get { return true; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Host.Exceptions.Add(e); Console.Error.WriteLine(e); }
    }

    public enum TouchScreenKeyboardType { ASCIICapable }

    /// <summary>The device's on-screen keyboard; the host types into it and closes it.</summary>
    public class TouchScreenKeyboard
    {
        public static bool hideInput;
        public static TouchScreenKeyboard mLastOpened;
        public string text;
        public bool active = true;
        public bool done;
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
        {
            return mLastOpened = new TouchScreenKeyboard { text = text };
        }
    }
}
