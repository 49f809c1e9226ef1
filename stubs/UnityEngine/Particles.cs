// Stand-in for the Unity engine (not Unity's code): legacy particles. An emitter keeps its
// particles (position, velocity, size, energy) and ages them each frame; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Particle
    {
        public Vector3 position, velocity;
        public float size, energy, rotation, angularVelocity;
        public Color color;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public float minSize = 0.1f, maxSize = 0.1f;
        public float minEnergy = 3f, maxEnergy = 3f;
        public float minEmission = 50f, maxEmission = 50f;
        public Vector3 worldVelocity, localVelocity, rndVelocity;
        [NonSerialized] readonly List<Particle> m_Particles = new List<Particle>();
        [NonSerialized] internal bool m_HasEmitted;
        [NonSerialized] float m_Carry;

        public int particleCount { get { return m_Particles.Count; } }
        public Particle[] particles { get { return m_Particles.ToArray(); } }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                var rnd = new Vector3(Random.Range(-rndVelocity.x, rndVelocity.x), Random.Range(-rndVelocity.y, rndVelocity.y), Random.Range(-rndVelocity.z, rndVelocity.z));
                Emit(transform.position, worldVelocity + transform.rotation * localVelocity + rnd, Random.Range(minSize, maxSize), Random.Range(minEnergy, maxEnergy), Color.white, 0, 0);
            }
        }

        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
        {
            m_HasEmitted = true;
            m_Particles.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, color = color, rotation = rotation, angularVelocity = angularVelocity });
        }

        public void ClearParticles() { m_Particles.Clear(); }

        /// <summary>Ages every live emitter's particles, and emits for those left emitting.</summary>
        internal static void StepAll(float dt)
        {
            foreach (var go in Scene.mGameObjects.ToArray())
            {
                if (!go.InScene || !go.activeInHierarchy) continue;
                var emitter = go.GetComponent<ParticleEmitter>();
                if (emitter == null) continue;
                for (int i = emitter.m_Particles.Count - 1; i >= 0; i--)
                {
                    Particle p = emitter.m_Particles[i];
                    p.energy -= dt;
                    p.position += p.velocity * dt;
                    if (p.energy <= 0) emitter.m_Particles.RemoveAt(i); else emitter.m_Particles[i] = p;
                }
                if (emitter.emit)
                {
                    emitter.m_Carry += Random.Range(emitter.minEmission, emitter.maxEmission) * dt;
                    int count = (int)emitter.m_Carry;
                    emitter.m_Carry -= count;
                    emitter.Emit(count);
                }
                var animator = go.GetComponent<ParticleAnimator>();
                if (animator != null && animator.autodestruct && emitter.m_HasEmitted && emitter.particleCount == 0) Object.Destroy(go);
            }
        }
    }

    /// <summary>
    /// Only autodestruct is kept here, and it is read from outside by the emitter step; Unity's
    /// legacy ParticleAnimator also animates color, grows size and applies force and damping, none
    /// of which happens in this stub.
    /// </summary>
    public class ParticleAnimator : Component
    {
        public bool autodestruct;
    }
}
