// Stand-in for the Unity engine (not Unity's code): sound is only recorded. A source knows its
// clip and whether it is playing; a clip has a name and a length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Clips started by PlayClipAtPoint, with where and how loud.</summary>
        public static readonly List<(AudioClip clip, Vector3 position, float volume)> mPlayedAtPoint = new List<(AudioClip, Vector3, float)>();

        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        [NonSerialized] bool m_Playing;
        [NonSerialized] double m_StartedAt;

        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || Time.mTime - m_StartedAt < clip.length); }
        }
        public void Play() { m_Playing = true; m_StartedAt = Time.mTime; }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { mPlayedAtPoint.Add((clip, position, volume)); }

        internal override void EngineEnable() { if (playOnAwake && clip != null && !m_Playing) Play(); }
    }
}
