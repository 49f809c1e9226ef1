using System;
using UnityEngine;

/// <summary>
/// An inspector range of whole numbers; RandomInt picks one from min up to and including max.
/// </summary>
[Serializable]
public class MinMax
{
    public int m_Min;
    public int m_Max;

    public int RandomInt
    {
        get
        {
            return UnityEngine.Random.Range(m_Min, m_Max + 1);
        }
    }
}
