using System;
using UnityEngine;

/// <summary>
/// An inspector range of vectors; RandomVector3 picks each axis between min and max.
/// </summary>
[Serializable]
public class MinMaxVector3
{
    public Vector3 m_Min;
    public Vector3 m_Max;

    public Vector3 RandomVector3
    {
        get
        {
            return new Vector3(UnityEngine.Random.Range(m_Min.x, m_Max.x), UnityEngine.Random.Range(m_Min.y, m_Max.y), UnityEngine.Random.Range(m_Min.z, m_Max.z));
        }
    }
}
