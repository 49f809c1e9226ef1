using System;
using UnityEngine;

/// <summary>
/// An inspector range of seconds or distances; RandomF picks a value between min and max.
/// </summary>
[Serializable]
public class MinMaxF
{
    public float m_Min;
    public float m_Max;

    public float RandomF
    {
        get
        {
            return UnityEngine.Random.Range(m_Min, m_Max);
        }
    }
}
