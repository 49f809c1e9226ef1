using UnityEngine;

/// <summary>
/// Keeps one particle emitter for each kind of effect and emits its particles where asked.
/// </summary>
public class ParticleSpawnManager : MonoBehaviour
{
    public enum Emitters
    {
        LaserHit
    }

    public static ParticleSpawnManager mSelf;

    /// <summary>
    /// Indexed by Emitters.
    /// </summary>
    public ParticleEmitter[] m_Emitters;

    void Awake()
    {
        mSelf = this;
    }

    public static void SpawnEmitter(Emitters emitter, int count, Vector3 position)
    {
        ParticleEmitter particleEmitter = mSelf.m_Emitters[(int)emitter];
        particleEmitter.transform.position = position;
        particleEmitter.Emit(count);
    }
}
